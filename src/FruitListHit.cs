/*
 * Opens the fruit list dialog on click: loads its prefab through BundleManager and instantiates
 * it.
 */
using UnityEngine;
using SmartLocalization;

public class FruitListHit : MonoBehaviour
{
    public void Start()
    {

    }

    //Show Fruit dialog
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        Instantiate(BundleManager.LoadPrefab("FruitListDialog_Prefab", string.Empty));
    }
}
