/*
 * Panel with no value of its own. setVisible toggles the panel together with the renderer of every
 * child TextMesh.
 */
using UnityEngine;

public class EqualScorePanel: MonoBehaviour {
	private dfPanel _panel;
	public EqualScorePanel() {}

	public void Awake () {
		_panel = GetComponent<dfPanel>();
	}
	public void setVisible(bool visible) {
		_panel.IsVisible = visible;
		TextMesh[] textList = gameObject.GetComponentsInChildren<TextMesh>();
		foreach (TextMesh textMesh in textList) {
			textMesh.renderer.enabled = visible;
		}
	}
}
