/*
 * Shows the popup Fruit's number string, read from the parent FruitDetailDialog in Start.
 */
using UnityEngine;

public class NumberLabel : MonoBehaviour {
	
	private dfLabel _label;
	private Fruit fruit;
	
	public void Start() {
		_label = GetComponent<dfLabel>();
		
		
		
		fruit = gameObject.transform.parent.GetComponent<FruitDetailDialog> ().fruit;
		
		_label.Text = fruit.number;
		
	}
}
