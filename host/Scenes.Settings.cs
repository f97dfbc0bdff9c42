// The settings part: the main screen's settings, credits, language and how-to-play buttons, the
// review and reward popups, the ad banner popup and the story cut scene.
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void Settings()
	{
		Scene("MainScreen", () => {
			SettingsButton(null, "SettingHit", "Settings", typeof(SettingHit));
			SettingsButton(null, "TutorialButton", "How to play", typeof(TutorialButton));
			Obj("DebugDialog", null, typeof(DebugDialog));
		});
		Prefab("Popup_Setting_Prefab", root => {
			SettingsButton(root, "btnBGM", "Music", typeof(btnBGM));
			SettingsButton(root, "btnFX", "Sound", typeof(btnFX));
			SettingsButton(root, "LanguageButton", "Language", typeof(LanguageButton));
			SettingsButton(root, "CreditButton", "Credits", typeof(CreditButton));
			Closer(root);
		});
		Prefab("Popup_Credit_Prefab", root => SettingsButton(root, "CloseButtonCredit", "Close", typeof(CloseButtonCredit)));
		Prefab("Popup_Tutorial_Prefab", root => {
			Child(root, "Step1Events", typeof(dfPanel), typeof(Step1Events));
			Child(root, "Step2Events", typeof(dfPanel), typeof(Step2Events)).GetComponent<dfPanel>().IsVisible = false;
			var step3 = Child(root, "Step3Events", typeof(dfPanel), typeof(Step3Events));
			step3.GetComponent<dfPanel>().IsVisible = false;
			SettingsButton(step3, "btnLetPlayEvents", "Let's play", typeof(btnLetPlayEvents));
		});
		Prefab("Popup_Review_Prefab", root => {
			Child(root, "DetailTextReviewEvents", typeof(dfLabel), typeof(DetailTextReviewEvents));
			SettingsButton(root, "Write_Button", "Write", typeof(Write_Button));
			// Its review slot is empty in the prefab: Awake finds the end screen by tag.
			var empty = new GameObject("review");
			UnityEngine.Object.DestroyImmediate(empty);
			SettingsButton(root, "CloseReviewButton", "Close", typeof(CloseReviewButton)).GetComponent<CloseReviewButton>().review = empty;
		});
		// CloseReviewButton finds the end screen that scheduled the review by this tag.
		Prefab("Popup_GameOver_Saga_Prefab", root => {
			foreach (var win in root.GetComponentsInChildren<WinSagaEvent>(true)) win.gameObject.tag = "PopupReview";
		});
		Prefab("Popup_GemReward_Prefab", root => {
			Child(root, "ContainerRewardEvents", typeof(dfPanel), typeof(ContainerRewardEvents));
			Closer(root);
		});
		Prefab("Popup_Advertise_Prefab", root => {
			Child(root, "LoadAdsImage", typeof(dfWebSprite), typeof(LoadAdsImage));
			Closer(root);
		});
		Scene("CutScene", () => {
			Camera();
			Obj("CutScene", null, typeof(CutScene));
			SettingsButton(null, "SkipButtonEvents", "Skip", typeof(SkipButtonEvents));
		});
	}

	/// <summary>A button with its text and handler, at the top of the scene when parent is null.</summary>
	static GameObject SettingsButton(GameObject parent, string name, string text, Type script)
	{
		var go = parent == null ? Obj(name, null, typeof(dfButton), script) : Child(parent, name, typeof(dfButton), script);
		go.GetComponent<dfButton>().Text = text;
		return go;
	}

	/// <summary>A button whose tween plays on its Click (the tween's start event).</summary>
	static GameObject ClickTween(GameObject button)
	{
		button.AddComponent<dfTweenVector3>().StartEvent = "Click";
		return button;
	}

	/// <summary>A popup's close button, named after its close script, whose tween's end destroys the popup (its go).</summary>
	static void Closer(GameObject root)
	{
		ClickTween(SettingsButton(root, "CloseButton", "Close", typeof(CloseButton))).GetComponent<CloseButton>().go = root;
	}
}
