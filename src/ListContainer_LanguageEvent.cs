/*
 * On Start, binds the static language list to this scroll panel, then hides the loading indicator;
 * the list must already be built.
 */
using UnityEngine;

public class ListContainer_LanguageEvent : MonoBehaviour 
{
	private dfScrollPanel _scrollPanel;
	
	public void Start()
	{
		_scrollPanel = GetComponent<dfScrollPanel>();
		addMessageObject ();
	}
	
	public void addMessageObject()
	{
		_scrollPanel.Virtualize (ListLanguage.listLanguage);
		LoadingManager.HideLoading ();
	}
	
	public void OnControlAdded (dfControl container, dfControl child)
	{
	}
}
