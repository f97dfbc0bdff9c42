/*
 * Caches its own dfLabel in Start; nothing in this class reads it.
 */
using UnityEngine;

public class itemCountLabel : MonoBehaviour
{
    private dfLabel _label;

    public void Start()
    {
        _label = GetComponent<dfLabel>();
    }
        


}
