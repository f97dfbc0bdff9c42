// The launch part: the language choice and bundle download (DownloadAsset), the main screen's login
// and mode panels with the player's name and id (MainScreen), and the loading overlay.
using UnityEngine;

public static partial class Scenes
{
	static partial void Launch()
	{
		Scene(Boot, () => Obj("CompanyScript", null, typeof(CompanyScript)));

		Scene("DownloadAsset", () => {
			Camera();
			LanguagePopup(Obj("Popup_Language_Prefab", null));
		});
		Prefab("Popup_Language_Prefab", LanguagePopup);
		Prefab("BundleManager", root => root.AddComponent<BundleManager>());

		Scene("MainScreen", () => {
			Camera();
			var login = Obj("LoginGroup", null, typeof(dfPanel), typeof(LoginGroupEvents));
			Child(login, "btnFacebookLogin", typeof(dfButton), typeof(btnFacebookLogin)).GetComponent<dfButton>().Text = "Facebook";
			Child(login, "btnGuestLogin", typeof(dfButton), typeof(btnGuestLogin)).GetComponent<dfButton>().Text = "Guest";
			Obj("ModeGroup", null, typeof(dfPanel), typeof(ModeGroupEvents));
			Obj("PlayerIdLabel", null, typeof(dfLabel), typeof(PlayerIdLabel));
			var profile = Obj("FacebookProfile", null, typeof(dfPanel), typeof(FacebookProfile));
			Child(profile, "Username", typeof(dfLabel), typeof(Username));
			Child(profile, "Avatar", typeof(dfWebSprite), typeof(GetSpriteImage));
		});
		Prefab("Token", root => root.AddComponent<FBToken>());

		Prefab("Loading_Manager_Prefab", root => {
			Child(root, "BlackBG", typeof(dfSlicedSprite), typeof(BlackBG));
			Child(root, "LoadingIcon", typeof(Animator));
		});
	}

	/// <summary>The language list: one tile (name, flag, button) that the list clones per language, and the close button.</summary>
	static void LanguagePopup(GameObject root)
	{
		root.AddComponent<dfPanel>();
		root.AddComponent<ListLanguage>();
		var list = Child(root, "ListContainer", typeof(dfScrollPanel), typeof(ListContainer_LanguageEvent));
		var tile = Child(list, "LanguagePanel", typeof(dfPanel), typeof(LanguagePanelEvent)).GetComponent<LanguagePanelEvent>();
		tile.languageLabel1 = Child(tile.gameObject, "Name", typeof(dfLabel)).GetComponent<dfLabel>();
		tile.language_texture = Child(tile.gameObject, "Flag", typeof(dfSlicedSprite)).GetComponent<dfSlicedSprite>();
		tile.languageButton = Child(tile.gameObject, "LanguageButtonEvent", typeof(dfButton), typeof(LanguageButtonEvent)).GetComponent<dfButton>();
		// Outside the download scene the close button's tween closes the popup.
		var close = ClickTween(Child(root, "btnCloseCheck", typeof(dfButton), typeof(btnCloseCheck), typeof(CloseButton)));
		close.GetComponent<dfButton>().Text = "Close";
		close.GetComponent<CloseButton>().go = root;
	}
}
