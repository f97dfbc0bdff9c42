/*
 * Declares an OnControlAdded handler whose body does nothing.
 */
using UnityEngine;

public class ScrollPanelEvents : MonoBehaviour {

	
	public void OnControlAdded(dfControl container, dfControl child) {
	
	}
}
