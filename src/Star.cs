/*
 * Ties a star sprite to its parent Tile and draws it at sorting order 10.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
    private Tile tile;
    private SpriteRenderer sr;

    void Awake()
    {
        tile = transform.parent.GetComponent<Tile>();

        sr = GetComponent<SpriteRenderer>();
        sr.sortingOrder = 10;
    }

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Visible only while the tile is a star and is not hidden.
        sr.enabled = tile.IsStar && !tile.isHidden;
    }
}
