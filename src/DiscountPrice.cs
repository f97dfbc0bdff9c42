using UnityEngine;

public class DiscountPrice : MonoBehaviour {

    private dfLabel _label;

	// Use this for initialization
	public void Start () 
	{
        // The label is only looked up here and not used further in this class.
        _label = GetComponent<dfLabel>();
	}
}
