/*
 * On click, asks the parent's FruitListDialog to remove its dialog.
 */
using UnityEngine;

public class CloseButtonFruitList : MonoBehaviour {

    public void Start() {
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
         transform.parent.GetComponent<FruitListDialog>().RemoveDialog();
    }
}
