/*
 * Holds the move and time labels for the fail panel. On Start, initFailCriteria only checks
 * GamePlay.failCriteriaList for null.
 */
using UnityEngine;

public class FailPanelEvents : MonoBehaviour
{
		public dfLabel lbMove;
		public dfLabel lbTime;

		public FailPanelEvents ()
		{
		}

		// Use this for initialization
		public void Start ()
		{
				initFailCriteria ();
		}

	public void initFailCriteria ()
	{
				if (GamePlay.failCriteriaList != null) {
						// unuse criteria
				}
	}

}
