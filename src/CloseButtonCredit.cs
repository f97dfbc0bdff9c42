using UnityEngine;

/// <summary>
/// Closes the credit popup by destroying its root.
/// </summary>
public class CloseButtonCredit : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        Destroy(transform.root.gameObject);
    }
}
