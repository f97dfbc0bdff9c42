/*
 * When clicked, opens a fixed external web page through Application.OpenURL.
 */
using UnityEngine;

public class EndGameButton : MonoBehaviour
{

	public EndGameButton ()
	{
	}

	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{	
		Application.OpenURL ("https://www.social.example/pages/sample-game");
	}
}
