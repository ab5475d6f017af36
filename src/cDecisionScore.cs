/*
 * Pairs a float score with a dictionary of named options, both stored exactly as passed in.
 */
using UnityEngine;
using System.Collections.Generic;

public class cDecisionScore
{
	public float score;
	public Dictionary<string, object> options;

	public cDecisionScore (float score, Dictionary<string, object> options){
		this.score = score;
		this.options = options;
	}
}
