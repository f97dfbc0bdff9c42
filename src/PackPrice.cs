/*
 * Keeps a reference to this object's dfLabel, fetched in Start.
 */
using UnityEngine;

public class PackPrice : MonoBehaviour {
	private dfLabel _label;
	public void Start() {
		_label = GetComponent<dfLabel>();
	}
}
