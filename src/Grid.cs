using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board: cells[x, y] holds the tile at (x, y), or null when the cell is free. Tiles are
/// compared as Unity objects, so a destroyed tile still held in cells counts as free.
/// </summary>
public class Grid
{
	public int size;
	public Tile[,] cells;

	public Grid(int size)
	{
		this.size = size;
		this.cells = new Tile[size, size];
	}

	/// <summary>
	/// A free cell picked with UnityEngine.Random, so a seeded run repeats its boards; null when
	/// the board is full.
	/// </summary>
	public Position randomAvailableCell()
	{
		List<Position> available = availableCells();
		if (available.Count > 0)
		{
			return available[UnityEngine.Random.Range(0, available.Count)];
		}
		return null;
	}

	public List<Position> availableCells()
	{
		List<Position> available = new List<Position>();
		eachCell((int x, int y, Tile tile) => {
			if (tile == null)
			{
				available.Add(new Position(x, y));
			}
		});
		return available;
	}

	/// <summary>
	/// Calls callback for every cell, row by row of x, free cells included.
	/// </summary>
	public void eachCell(Action<int, int, Tile> callback)
	{
		for (int x = 0; x < size; x++)
		{
			for (int y = 0; y < size; y++)
			{
				callback(x, y, cells[x, y]);
			}
		}
	}

	public bool cellsAvailable()
	{
		return availableCells().Count > 0;
	}

	public bool cellAvailable(Position cell)
	{
		return cellContent(cell) == null;
	}

	/// <summary>
	/// The tile at cell, or null when the cell is free or off the board.
	/// </summary>
	public Tile cellContent(Position cell)
	{
		if (withinBounds(cell))
		{
			return cells[cell.x, cell.y];
		}
		return null;
	}

	/// <summary>
	/// Uses the tile's current x and y.
	/// </summary>
	public void insertTile(Tile tile)
	{
		cells[tile.x, tile.y] = tile;
	}

	public void removeTile(Tile tile)
	{
		cells[tile.x, tile.y] = null;
	}

	public bool withinBounds(Position position)
	{
		return position.x >= 0 && position.x < size && position.y >= 0 && position.y < size;
	}

	/// <summary>
	/// A copy of the cell array that shares the tiles, as the undo stack keeps it.
	/// </summary>
	public Grid clone()
	{
		Grid grid = new Grid(size);
		grid.cells = (Tile[,])cells.Clone();
		return grid;
	}
}
