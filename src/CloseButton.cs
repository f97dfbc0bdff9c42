/*
 * Destroys the object assigned to go when OnTweenCompleted is invoked.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour {
    public GameObject go;
    public void OnTweenCompleted()
    {
        Destroy(go);
    }
}
