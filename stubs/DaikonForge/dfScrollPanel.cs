// Stand-in for the Daikon Forge GUI library: the scroll panel with its flow layout settings and
// virtual scrolling of a data list over tiles.
using System.Collections.Generic;
using UnityEngine;

public enum dfFlowDirection { LeftToRight, TopToBottom }

/// <summary>A tile of a virtualized scroll list, bound to one item of the list at a time.</summary>
public interface IDFVirtualScrollingTile
{
	int VirtualScrollItemIndex { get; set; }
	void OnScrollPanelItemVirtualize(object item);
	dfPanel GetDfPanel();
}

public class dfScrollPanel : dfControl
{
	Vector2 scrollPosition;
	dfControl prototype;
	// Not readonly, so a clone gets its own list (the engine copies a List field on Instantiate).
	List<dfControl> tiles = new List<dfControl>();

	public bool AutoLayout;
	public bool AutoReset = true;
	public dfFlowDirection FlowDirection = dfFlowDirection.LeftToRight;
	public RectOffset FlowPadding = new RectOffset();
	public RectOffset ScrollPadding = new RectOffset();

	public event PropertyChangedEventHandler<Vector2> ScrollPositionChanged;

	public Vector2 ScrollPosition
	{
		get { return scrollPosition; }
		set
		{
			if (value == scrollPosition) return;
			scrollPosition = value;
			if (ScrollPositionChanged != null) ScrollPositionChanged(this, value);
			Signal("OnScrollPositionChanged", this, value);
		}
	}

	/// <summary>Scrolls back to the start.</summary>
	public void Reset() { ScrollPosition = Vector2.zero; }

	/// <summary>
	/// Shows the list, one tile per item. The first child carrying an IDFVirtualScrollingTile is the
	/// template: it is hidden and cloned (as AddPrefab does) for each item not yet holding a tile;
	/// each tile gets its index and its item through OnScrollPanelItemVirtualize. Tiles left over
	/// from a longer list are hidden.
	/// </summary>
	public void Virtualize<T>(IList<T> backingList)
	{
		if (prototype == null)
		{
			foreach (var c in Controls)
				if (TileOf(c) != null) { prototype = c; break; }
			if (prototype == null) { Debug.LogError("dfScrollPanel.Virtualize: no tile in " + name); return; }
			prototype.IsVisible = false;
		}
		for (int i = 0; i < backingList.Count; i++)
		{
			if (i == tiles.Count) tiles.Add(AddPrefab(prototype.gameObject));
			tiles[i].IsVisible = true;
			var tile = TileOf(tiles[i]);
			tile.VirtualScrollItemIndex = i;
			tile.OnScrollPanelItemVirtualize(backingList[i]);
		}
		for (int i = backingList.Count; i < tiles.Count; i++) tiles[i].IsVisible = false;
	}

	static IDFVirtualScrollingTile TileOf(dfControl c)
	{
		foreach (var m in c.GetComponents<MonoBehaviour>()) if (m is IDFVirtualScrollingTile t) return t;
		return null;
	}

	/// <summary>Drops the tiles that Virtualize made and scrolls back to the start.</summary>
	public void ResetVirtualScrollingData()
	{
		foreach (var t in tiles) if (t) Destroy(t.gameObject);
		tiles.Clear();
		scrollPosition = Vector2.zero;
	}
}
