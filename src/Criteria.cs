/*
 * Base class for goal criteria panels created by GoalPanelEvents. Param is set right after
 * instantiation and forwards to the virtual setParameter hook. Start, which runs later, finds the
 * labels in the child hierarchy, subscribes CheckCriteria to GamePlay.Moved and lets the subclass
 * set criteriaName. On each move, CheckCriteria marks the criteria complete if
 * GamePlay.completedGoalCriteriaList holds an entry with that name.
 */
using UnityEngine;

public abstract class Criteria : MonoBehaviour
{
		protected dfPanel _panel;
		protected dfLabel lbCriteria;
		protected dfLabel lbQuantity;
		protected dfLabel lbQuantity2;
		protected dfLabel lbQuantity3;
		protected string criteriaName;
		ParamQuantity _lbParam;
		ParamQuantity2 _lbParam2;
		ParamQuantity3 _lbParam3;

		protected string[] parameter;
		protected bool isComplete;
		protected dfSlicedSprite spriteImage;
		

		protected abstract void setCriteriaName ();

	protected Criteria ()
	{
	}

	public void Start ()
	{
		_panel = GetComponent<dfPanel>();
		spriteImage = GetComponentInChildren<dfSlicedSprite>();
		if (GetComponentInChildren<dfLabel>()) {
			// Takes whichever dfLabel comes first under this object, which can be a quantity label
			// if it is ordered first.
			lbCriteria = GetComponentInChildren<dfLabel>();
		}
		_lbParam = GetComponentInChildren<ParamQuantity>();
		if (_lbParam) {
			// Quantity labels are located through the ParamQuantity marker components, so panels
			// without those markers leave these labels null.
			lbQuantity = GetComponentInChildren<ParamQuantity>().GetComponent<dfLabel>();
		}
		_lbParam2 = GetComponentInChildren<ParamQuantity2>();
		if (_lbParam2) {
			lbQuantity2 = GetComponentInChildren<ParamQuantity2>().GetComponent<dfLabel>();
		}
		_lbParam3 = GetComponentInChildren<ParamQuantity3>();
		if (_lbParam3) {
			lbQuantity3 = GetComponentInChildren<ParamQuantity3>().GetComponent<dfLabel>();
		}


		GamePlay.Moved += new GamePlay.Callback (CheckCriteria);
		setCriteriaName ();
	}

		protected virtual void setParameter (string[] parameter)
		{

		}

		protected void CheckCriteria ()
		{
						foreach (CriteriaFunction item in GamePlay.completedGoalCriteriaList) {
								if (item.name == criteriaName) {
										// Only ever set to true here, so a match is never undone
										// by later moves.
										CriteriaComplete = true;
								}
						}
		}

		public bool CriteriaComplete {
				get { return isComplete; }
				set { isComplete = value; }
		}

		public string[] Param {
				get { return parameter; }
				set { 
						parameter = value;
						setParameter (value);
				}
		}
}
