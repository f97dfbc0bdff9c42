/*
 * Forwards a written rank to the Rank child cached in Awake.
 */
using UnityEngine;

public class PreviousRank : MonoBehaviour {

	private Rank rank;

	// Use this for initialization
	void Awake () {
		rank = GetComponentInChildren<Rank> ();
	}
	
	public int Rank{
		set{ rank.Value = value; }
	}
}
