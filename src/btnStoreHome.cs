using UnityEngine;

/// <summary>
/// Reinitialises the item list, then loads the main screen asynchronously.
/// </summary>
public class btnStoreHome : MonoBehaviour {

    // Defines what happens when the button is clicked.
    public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
    {
        GamePlay.initItemList ();
        Application.LoadLevelAsync ("MainScreen");
    }
}
