/*
 * Fills the goal panel with one criteria prefab for each entry of GamePlay.goalCriteriaList. The
 * list is read once, at Start, and a null list adds nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalPanelEvents : MonoBehaviour
{
		delegate void ParamList (string[] param);

		dfScrollPanel _scroll;
		List<CriteriaFunction> goalCriteriaList;
		public dfLabel lbCriteria;

		public GoalPanelEvents ()
		{

		}

		// Use this for initialization
		public void Start ()
		{
				_scroll = GetComponent<dfScrollPanel> ();
				goalCriteriaList = GamePlay.goalCriteriaList;
				initGoal ();
		}
	
		public void initGoal ()
		{
				if (goalCriteriaList != null) {
						foreach (CriteriaFunction cf in goalCriteriaList) {
								LogManager.Log ("Goal name: " + cf.name + ", params: " + cf.parameter);
								// The prefab name is the criteria name plus "_Prefab", loaded from
								// the CommonBase/Criteria bundle. Param is assigned before the new
								// criteria's own Start runs.
								var criteriaObject = (GameObject)Instantiate (
				BundleManager.LoadPrefab(cf.name + "_Prefab","CommonBase/Criteria"));
								// add prefab in to _scollview
								Criteria criteria = criteriaObject.GetComponent<Criteria> ();
								criteria.Param = cf.parameter;
								criteriaObject.transform.parent = transform;
								criteriaObject.transform.position = Vector3.zero;
						}
				}
		}

		public Vector3 getPosition ()
		{
				return _scroll.transform.position;
		}
}
