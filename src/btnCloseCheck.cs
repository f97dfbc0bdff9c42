using UnityEngine;

public class btnCloseCheck : MonoBehaviour
{

    private void Awake()
    {
        // The close button is removed in the download scene, so a language has to be picked there;
        // with one already saved, the popup closes and the bundles of that language load.
        if (Application.loadedLevelName.Equals("DownloadAsset"))
        {
            if (PlayerInfo.CurrentLanguage != string.Empty)
            {
                Instantiate(Resources.Load("Prefabs/BundleManager", typeof(GameObject)));
                Destroy(transform.root.gameObject);
            }
            Destroy(this.gameObject);
        }
    }
}
