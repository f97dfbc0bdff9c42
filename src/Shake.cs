/*
 * Jitters the object around the local position it had in Awake. setShake starts a delay, then for
 * moveTime seconds each frame offsets x and y by one random amount up to 0.1, and then the object
 * snaps back.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
	private float moveTime;
	private float delay;

	private Vector3 tileShake;
	private Vector3 tilePosition;
	private Vector3 tileContainer;
	
	private void Awake() {
		tilePosition = transform.localPosition;
	}

	private void Update() {
		if(delay > 0) {
			delay -= Time.deltaTime;
		}
		else if(moveTime > 0) {
			moveTime -= Time.deltaTime;
			
			float r = Random.Range(0f,0.1f);
			// (-1) raised to 0 or 1 gives a sign of 1 or -1.
			int xDirect = (int)Mathf.Pow(-1, Random.Range(0, 2));
			int yDirect = (int)Mathf.Pow(-1, Random.Range(0, 2));
			tileShake = new Vector3(tilePosition.x + r * xDirect, tilePosition.y + r * yDirect, 0);
			transform.localPosition = tileShake;
		}
		else if(!transform.localPosition.Equals(tilePosition)) {
			transform.localPosition = tilePosition;
		}
	}
	
	public void setShake(float moveTime, float delay) {
		this.delay = delay;
		this.moveTime = moveTime;
	}
}
