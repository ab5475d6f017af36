/*
 * A seeded linear congruential generator: Next advances the shared seed and every other method
 * draws through it, so for one seed the call order fixes every result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cRand
{
	public int seed  = 123456789;
	public int mul = 1103515245; 
	public int add = 12345;
	
	public cRand(int seed) {
		this.seed = seed;
	}
	
	
	public int Next () {
		seed = mul*seed + add;
		if (seed > 0) return seed;
		return -seed;
	}
	
	public int getSeed() {
		return seed;
	}
	
	public void setSeed(int seed) {
		this.seed = seed;
	}
	
	
	public int Int(int max) {
		// A max of zero throws DivideByZeroException.
		return this.Next()%max;
	}
	
	public float Float() {
		// Only fourteen outcomes, 0/14 to 13/14, so 1 is never returned; Int(14)=7 gives 0.5.
		return (this.Int(14))/14f;
	}

	public int list(List<int> list) {
		return list[this.Int(list.Count)];
	}

	public string list(List<string> list) {
		return list[this.Int(list.Count)];
	}

	public float minMax(float min, float max) {
		return min + this.Float()*(max-min);
	}
	
	// n>= 2
	public float bellCurve(int n) {
		float sum = 0;
		for (int i=0; i<n; i++) {
			sum += this.Float();
		}
		return sum/n-0.5f;
	}
	
	// for throwins, goalkicks, etc
	public v3d randXY(float scale) {
		float angle = this.Float()*Mathf.PI*2;
		return new v3d(Mathf.Cos(angle)*scale, Mathf.Sin(angle)*scale, 0);
	}

}
