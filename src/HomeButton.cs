/*
 * Clicking starts an asynchronous load of the MainScreen scene.
 */
using UnityEngine;

public class HomeButton : MonoBehaviour
{

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        Application.LoadLevelAsync("MainScreen");
    }
   
}
