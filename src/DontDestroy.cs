/*
 * Keeps the first object carrying this script across scene loads and destroys any later copy in
 * Start.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    static GameObject instance;
	// Use this for initialization
	void Start ()
	{
	   if (instance == null)
	   {
	       instance = this.gameObject;
	       DontDestroyOnLoad(this.gameObject);
	   }
	   else
	   {
	       Destroy(this.gameObject);
	   }
	}
}
