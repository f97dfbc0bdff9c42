/*
 * When clicked, destroys the root GameObject of this button's whole hierarchy.
 */
using UnityEngine;

public class CloseUnLockIslandButton : MonoBehaviour
{

	public CloseUnLockIslandButton ()
	{
	}

	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{

		Destroy (transform.root.gameObject);
	}
}
