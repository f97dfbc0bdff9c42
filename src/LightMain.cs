/*
 * Enables this object's Animator when StartAnimation is called.
 */
using UnityEngine;

public class LightMain : MonoBehaviour {
	private Animator rotate;

	private void Start()
	{
		rotate = GetComponent<Animator>();

	}

	public void StartAnimation()
	{
		rotate.enabled = true;
	}
}
