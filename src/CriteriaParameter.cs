/*
 * Plain holder for a string array of criteria parameters, exposed through Param without any
 * processing.
 */
using UnityEngine;

public class CriteriaParameter : MonoBehaviour
{
		string[] parameter;

		public CriteriaParameter ()
		{
		}

		// Use this for initialization
		public void Start ()
		{
		}

		public string[] Param {
				get { return parameter; }
				set { parameter = value; }
		}
}
