using UnityEngine;

/// <summary>
/// The tutorial popup's progress: step2 and step3 are set as the player reaches them.
/// </summary>
public class TutorialControl : MonoBehaviour
{
	public static bool step2 = false;
	public static bool step3 = false;
}
