/*
 * Closes the whole popup by destroying the root of this hierarchy on click.
 */
using UnityEngine;

public class closeSpinButton : MonoBehaviour {
    
    public void Start()
    {

    }
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        Destroy(transform.root.gameObject);
    }
}
