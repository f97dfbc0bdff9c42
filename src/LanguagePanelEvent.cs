/*
 * Tile for the virtualized language list: when the scroll panel binds it to a LanguageInfo, it
 * shows the name and sprite and hands the code to its button's click handler.
 */
using UnityEngine;

public class LanguagePanelEvent : MonoBehaviour,IDFVirtualScrollingTile
{
	private dfPanel _panel;
	public dfSlicedSprite language_texture;
	private int index;
	public dfLabel languageLabel1;
	public dfButton languageButton;
	private LanguageButtonEvent language;
	public LanguageInfo itemLanguage;
	
	private void Awake()
	{
		_panel = GetComponent<dfPanel>();
		// Overrides any inspector value with the first dfSlicedSprite found on this object or its
		// children.
		language_texture = GetComponentInChildren<dfSlicedSprite> ();
		language = languageButton.GetComponent<LanguageButtonEvent>();
	}
	
	public void OnScrollPanelItemVirtualize(object item) {
		itemLanguage = (LanguageInfo)item;
		languageLabel1.Text = itemLanguage.language_name;
		language_texture.SpriteName = itemLanguage.image_name.ToString();
		language.SetCodeLanguage (itemLanguage.language_code);
	}

	public dfPanel GetDfPanel ()
	{
		return _panel;
	}

	public int VirtualScrollItemIndex {
		get {
			return index;
		}
		set {
			index = value;
		}
	}
}
