using UnityEngine;

public class btnCloseCheck : MonoBehaviour
{

    private void Awake()
    {
        // The close button is removed in the download scene, so a language has to be picked there.
        if (Application.loadedLevelName.Equals("DownloadAsset"))
        {
            Destroy(this.gameObject);
        }
    }
}
