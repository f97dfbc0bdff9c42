/*
 * Holds the data for one achievement entry, filled from the server list. number and gem are kept
 * as strings; hasUnlock and getReward drive the locked look and the tutorial gating in the cell
 * and popup.
 */
using UnityEngine;

public class Fruit {
	public string achievement_id;
	public string title;
	public string description;
	public string image;
	public bool hasUnlock;
	public string number;
	public string gem;
	public bool getReward;
	public Fruit (string achievement_id, string title, string description, string image, bool hasUnlock, string number, string gem, bool getReward) {
		this.achievement_id = achievement_id;
		this.title = title;
		this.description = description;
		this.image = image;
		this.hasUnlock = hasUnlock;
		this.number = number;
		this.gem = gem;
		this.getReward = getReward;
	}
}
