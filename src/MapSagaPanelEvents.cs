/*
 * Builds the map background and starts stage setup. Start waits a frame, adds the cloud prefab,
 * then instantiates each entry of CommonConfig.MAP_PREFAB_LIST. OnLoadMap waits a frame, stores
 * the panel height and calls LoadMap on each MapSagaEvents already under this panel.
 */
using UnityEngine;
using System.Collections;

public class MapSagaPanelEvents : MonoBehaviour
{
		int index;
		public	static float height;
		public static float scaleRatio = 1;
		public static bool isReversed;


		// Use this for initialization
		void Start ()
		{
		
				StartCoroutine (LoadMapBG ());
		}
		
		IEnumerator LoadMapBG ()
		{
				yield return new WaitForEndOfFrame ();
				var cloudObject = (GameObject)Instantiate (Resources.Load ("Prefabs/Cloud"));
				cloudObject.transform.SetParent (transform, false);

				var cloudCanvas = cloudObject.GetComponent<Canvas> ();
				cloudCanvas.overrideSorting = false;
		
				if (isReversed == false) {
						// Reverses the shared static array in place. The static flag stops later
						// loads in the same run from reversing it back.
						System.Array.Reverse (CommonConfig.MAP_PREFAB_LIST, 0, CommonConfig.MAP_PREFAB_LIST.Length);
						isReversed = true;
				}

				foreach (string mapPath in CommonConfig.MAP_PREFAB_LIST) {
						// Each entry is "bundle/prefab": part 0 is the bundle and part 1 is the
						// prefab name.
						string[] mapPaths = mapPath.Split ('/');
						var mapObject = (GameObject)Instantiate (BundleManager.LoadPrefab (mapPaths [1],mapPaths[0]));
						mapObject.transform.SetParent (transform, false);
			
				}
		}

		public void OnLoadMap ()
		{
				StartCoroutine (DoLoadMap ());
		}

		IEnumerator DoLoadMap ()
		{
				yield return new WaitForEndOfFrame ();
				height = GetComponent<RectTransform> ().rect.height;
				MapSagaEvents[] maps = GetComponentsInChildren<MapSagaEvents> ();
		
				foreach (MapSagaEvents map in maps) {
						map.LoadMap ();
				}
		}
}
