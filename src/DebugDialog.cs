/*
 * Draws an immediate-mode "Clear Memory" button in the top-left corner on each GUI pass. Clicking
 * it calls MemoryManager.ClearMemory.
 */
using UnityEngine;


public class DebugDialog : MonoBehaviour
{
    private void OnGUI()
    {
        ClearAsset();
    }

    private void ClearAsset()
    {
        if (GUI.Button(new Rect(10, 10, 100, 50), "Clear Memory"))
        {
            MemoryManager.ClearMemory();
        }
    }
}
