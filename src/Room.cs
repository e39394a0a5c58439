/*
 * A span of grid columns minx to maxx inclusive on one level, holding slot objects per cell and
 * tree links.
 */
using System.Collections.Generic;
using UnityEngine;

public class Room
{
	public Room parent;
	public readonly int level;
	public int minx;
	public int maxx;
	
	public Dictionary<Vector2, GameObject> slots;
	public List<Room> children;

	public Room (int _level, int _minx, int _maxx)
	{
		level = _level;
		minx = _minx;
		maxx = _maxx;
		slots = new Dictionary<Vector2, GameObject>();
		children = new List<Room> ();
	}
}
