/*
 * Shows the popup Fruit's title, read from the parent FruitDetailDialog in Start.
 */
using UnityEngine;

public class NameLabelDialog : MonoBehaviour {
	
	private dfLabel _label;
	private Fruit fruit;
	
	public void Start() {
		_label = GetComponent<dfLabel>();
		_label.Text = string.Empty;
		
		
		
		fruit = gameObject.transform.parent.GetComponent<FruitDetailDialog> ().fruit;
		
		_label.Text = fruit.title;
		
	}
}
