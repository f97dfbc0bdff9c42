/*
 * Hides the mask object on the Map scene by scaling it to zero, and restores unit scale on any
 * other scene. It polls the loaded scene name every frame and acts only when the name changes.
 */
using UnityEngine;

public class DepthMaskHandle : MonoBehaviour
{
    public GameObject mask;
    private string previousScene;
    private bool isVisible;
    // Use this for initialization
    void Start()
    {
        // With the depth mask switched off the object is deactivated, so Update never runs.
        if (!Config.ENABLE_DEPTH_MASK)
            base.gameObject.SetActive(false);
        // The starting scene is only recorded, not applied; scale changes begin at the next scene
        // change.
        previousScene = Application.loadedLevelName;
    }

    // Update is called once per frame
    void Update()
    {

        if (previousScene != Application.loadedLevelName)
        {
            previousScene = Application.loadedLevelName;
            setVisible();
        }
    }
    private void setVisible()
    {
        if (Application.loadedLevelName == "Map")
        {
            mask.transform.localScale = Vector3.zero;
        }
        else
        {
            mask.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
