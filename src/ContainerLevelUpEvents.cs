/*
 * Shows a level-up panel. Awake caches the panel and every child float tween. Start launches a
 * coroutine that, after a zero-second wait, makes the panel visible and plays each tween. The
 * three setters copy the given strings unchanged into the level, level bonus and gem bonus labels.
 */
using UnityEngine;
using System.Collections;

public class ContainerLevelUpEvents : MonoBehaviour {

	private dfPanel _panel;
    private dfTweenFloat[] scaleUpTweenList;
    public dfLabel levelLabel;
    public dfLabel gemBonusLabel;
    public dfLabel levelBonusLabel;

	public void Awake () {
		this._panel = GetComponent<dfPanel> ();
		this.scaleUpTweenList = GetComponentsInChildren<dfTweenFloat> ();
	}

	public void Start () {
		StartCoroutine(ScaleUp());
	}
	
	private IEnumerator ScaleUp(){
        yield return new WaitForSeconds(0f);

		this._panel.IsVisible = true;
        foreach (var scaleUpTween in scaleUpTweenList)
        {
			scaleUpTween.Play();
		}
	}

    public void setLevel(string level) {
        this.levelLabel.Text = level; 
    }

    public void setLevelBonus(string levelBonus) {
        this.levelBonusLabel.Text = levelBonus; 
    }

    public void setGemBonus(string gem) {
        this.gemBonusLabel.Text = gem; 
    }
}
