using UnityEngine;

/// <summary>
/// 自动播放按钮
/// </summary>
public class AutoPlayButton : MonoBehaviour {
	/// <summary>
	/// Does nothing even in test mode.
	/// </summary>
	void OnGUI(){
		if(Config.TEST_MODE){
		}
	}
}
