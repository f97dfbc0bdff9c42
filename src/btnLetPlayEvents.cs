/*
 * Clicking destroys the whole hierarchy under this object's root.
 */
using UnityEngine;

public class btnLetPlayEvents : MonoBehaviour
{
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{
		Destroy(transform.root.gameObject);
	}

}
