using UnityEngine;

/// <summary>
/// Forwards the wheel sprite's tween end to its SpinWheelContainer.
/// </summary>
public class WheelSpriteEvents: MonoBehaviour {
	private SpinWheelContainer wheelContainer;

	// Use this for initialization
	// Called after prefab created
	public void Awake() {
		// Looked up once, so the sprite must be a child of a SpinWheelContainer when created.
		wheelContainer = GetComponentInParent<SpinWheelContainer>();
	}

	public void OnTweenComplete() {
		wheelContainer.spinComplete();
	}
}
