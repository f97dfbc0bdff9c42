/*
 * Hides the attached slider in saga mode and shows it otherwise, set once in Awake.
 */
using UnityEngine;

public class titleEvents : MonoBehaviour {

	private dfSlider _slider;
	
	public void Awake() {
		_slider = GetComponent<dfSlider>();
		if(GamePlay.mode==CommonConfig.SAGA_MODE)
			_slider.IsVisible = false;
		else
			_slider.IsVisible = true;
		}
}
