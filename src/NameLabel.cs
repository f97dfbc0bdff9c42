/*
 * Shows the title of the parent FruitCell's Fruit; the label is cleared and then set in Start.
 */
using UnityEngine;

public class NameLabel : MonoBehaviour {
	
	private dfLabel _label;
	private Fruit fruit;
	
	public void Start() {
		_label = GetComponent<dfLabel>();
		_label.Text = string.Empty;
		
		
		
		fruit = gameObject.transform.parent.GetComponent<FruitCell> ().fruit;
		
		_label.Text = fruit.title;
		
	}
}
