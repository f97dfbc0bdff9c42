/*
 * Marks a map zone slot; zoneNumber selects its entry in the zone list.
 */
using UnityEngine;

public class GameZone : MonoBehaviour
{

		public int zoneNumber;

		public GameZone ()
		{

		}
}
