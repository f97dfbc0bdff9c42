using UnityEngine;

/// <summary>
/// The map's spin button (the object named "SpinButton"): shows the ticket count; a click opens the
/// wheel, as LetSpinButton's does.
/// </summary>
public class SpinButtonOnMapSagaEvents : LetSpinButton {

	public dfLabel badgeLabel;

	/// <summary>
	/// Zero or fewer tickets hide the badge.
	/// </summary>
	public void setBadge(int ticketCount) {
		badgeLabel.Text = ticketCount.ToString();
		badgeLabel.IsVisible = ticketCount > 0;
	}
}
