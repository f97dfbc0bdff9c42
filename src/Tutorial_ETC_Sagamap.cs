using UnityEngine;

/// <summary>
/// The fruit list tutorial on the saga map. tutorialFruitListType picks which hand shows: 0 none,
/// 2 after the next stage button.
/// </summary>
public class Tutorial_ETC_Sagamap
{
	public static int tutorialFruitListType = 0;

	public static void DisableList(dfButton[] buttons)
	{
		SetEnabled(buttons, false);
	}

	public static void EnableList(dfButton[] buttons)
	{
		SetEnabled(buttons, true);
	}

	static void SetEnabled(dfButton[] buttons, bool enabled)
	{
		if (buttons != null)
		{
			foreach (dfButton button in buttons)
			{
				if (button != null)
				{
					button.IsEnabled = enabled;
				}
			}
		}
	}

	public static void SetShowHand(GameObject hand)
	{
		if (hand != null)
		{
			hand.SetActive(true);
		}
	}

	public static void SetHideHand(GameObject hand)
	{
		if (hand != null)
		{
			hand.SetActive(false);
		}
	}
}
