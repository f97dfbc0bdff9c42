/*
 * Wraps a rank-up panel with PreviousRank and NewBestRank children: setVisible toggles the panel
 * along with every child TextMesh and SpriteRenderer, and the two setters pass ranks to those
 * children.
 */
using UnityEngine;

public class RankUpPanel : MonoBehaviour
{
    private dfPanel _panel;
    private PreviousRank previousRank;
    private NewBestRank newBestRank;

    public void Awake()
    {
        _panel = GetComponent<dfPanel>();
        previousRank = GetComponentInChildren<PreviousRank>();
        newBestRank = GetComponentInChildren<NewBestRank>();
    }

    public void setVisible(bool visible)
    {
        _panel.IsVisible = visible;

        // Children are looked up on each call, so renderers added later are included.
        TextMesh[] textMeshs = GetComponentsInChildren<TextMesh>();
        foreach (TextMesh t in textMeshs)
        {
            t.renderer.enabled = visible;
        }
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer s in spriteRenderers)
        {
            s.enabled = visible;
        }
    }

    public int PreviousRank
    {
        set
        {
            previousRank.Rank = value;
        }
    }

    public int NewBestRank
    {
        set
        {
            newBestRank.Rank = value;
        }
    }


}
