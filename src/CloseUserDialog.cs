/*
 * On click, closes the profile dialog by calling RemoveDialog on the parent object's
 * UserProfileDialogEvents.
 */
using UnityEngine;

public class CloseUserDialog : MonoBehaviour
{	
	public void Start ()
	{
	}

	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{
		UserProfileDialogEvents userProfile = transform.parent.GetComponent<UserProfileDialogEvents>();
		userProfile.RemoveDialog();
	}			
}
