/*
 * Clicking closes the whole popup by destroying the root of this object's hierarchy.
 */
using UnityEngine;

public class CloseSendHeartBackButton : MonoBehaviour {
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        Destroy(transform.root.gameObject);
    }
}
