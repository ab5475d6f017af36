/*
 * Holds an additive offset and a multiplier; reset and remove both restore scale 1 and add 0.
 */
using UnityEngine;

public class cCard {
	public float add;
	public float scale = 1;

	public void reset() {
		scale = 1;
		add = 0;
	}

	public void setScale(float scale) {
		this.scale = scale;
	}

	public void setAdd(float add) {
		this.add = add;
	}

	public void remove() {
		scale = 1;
		add = 0;
	}
}
