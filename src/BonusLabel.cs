/*
 * Shows a bonus in its own label. For example, 12345 becomes "BONUS +12,345" in a culture that
 * groups digits with commas.
 */
using UnityEngine;


public class BonusLabel : MonoBehaviour {
	
	private dfLabel _label;
	
	public BonusLabel () {}
	


	public void Awake () {
		_label = GetComponent<dfLabel>();
	}
	
	public int Bonus
	{
		set {
			_label.Text = "BONUS +" + value.ToString ("n0");
		}
	}
}
