/*
 * Generates a random building of rooms on a grid of columns -9 to 9 over several levels, then
 * turns it into scene objects. generateBuilding retries fillTargetPath until a chain of rooms
 * joined by paired stairs reaches level levels and holds the bag. It then adds up to four side
 * branches and widens every room until it meets a neighbour or the grid edge. Next,
 * generateObstacles locks stairs on the main path behind doors. Finally draw creates the
 * backgrounds, floors and walls and places the stairs, door and bag objects stored in each room's
 * slots. rooms and gridToRoom are the shared state every step reads and writes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GreedyBuildingManager : MonoBehaviour {
	private GameObject m_bg_container;
	private GameObject m_slot_container;
	/// <summary>
	/// Parent of the stairs created by fillTargetPath, so that a failed attempt's stairs can be
	/// destroyed before the next try.
	/// </summary>
	public GameObject temp;
	
	public GameObject wallPrefab;
	public GameObject backgroundPrefab;
	public GameObject stairsUpPrefab;
	public GameObject stairsDownPrefab;
	public GameObject doorPrefab;
	public GameObject bagPrefab;
	
	public List<Room> rooms;
	/// <summary>
	/// Maps each claimed cell (column, level) to its room. Dictionary.Add throws on a duplicate
	/// key, so every placement step checks the map before claiming a cell.
	/// </summary>
	public Dictionary<Vector2, Room> gridToRoom;

	/// <summary>
	/// Level the main path must reach; the bag is placed on it.
	/// </summary>
	public int levels = 2;
	public int width = 8;

	/// <summary>
	/// The BG and Slots containers must exist before generating, because clearOldBuilding and draw
	/// parent objects under them.
	/// </summary>
	void Start () {
		m_bg_container = new GameObject ();
		m_bg_container.name = "BG";
		m_bg_container.transform.parent = transform;
		
		m_slot_container = new GameObject ();
		m_slot_container.name = "Slots";
		m_slot_container.transform.parent = transform;

		generateBuilding ();
	}

	public void generateBuilding() {
		clearOldBuilding ();
		// Each attempt resets the grid and destroys the stairs left under temp by the previous
		// attempt.
		do{
		prepareGrid ();

		List<GameObject> r = new List<GameObject> ();
		foreach (Transform child in temp.transform) {
			r.Add(child.gameObject);		
		}
		r.ForEach( (GameObject child) => {
			Destroy(child);
		});
		}while(!fillTargetPath());

		
		// Four branches are tried, each retried up to 1000 times until it adds at least one room, as
		// there may be no space left for one.
		for (int tries = 0; tries < 1000 && !tryBranch(); tries++) {}
		for (int tries = 0; tries < 1000 && !tryBranch(); tries++) {}
		for (int tries = 0; tries < 1000 && !tryBranch(); tries++) {}
		for (int tries = 0; tries < 1000 && !tryBranch(); tries++) {}
		
		// Each call widens a room by up to 20 cells, and it is called again while the room still
		// grows, so it stops only when blocked on both sides. Rooms earlier in the list claim
		// contested cells first.
		foreach (Room room in rooms) {
			while (expandRoom(room, 20));
		}
		
		

		// Doors and locks are added before draw, since draw positions every slot object, doors
		// included.
		generateObstacles ();
		
		draw ();
	}

	/// <summary>
	/// Destroys the children of BG and Slots from an earlier build, collecting them into a list
	/// first.
	/// </summary>
	void clearOldBuilding() {
		List<GameObject> r = new List<GameObject> ();
		foreach (Transform child in m_bg_container.transform) {
			r.Add(child.gameObject);		
		}
		r.ForEach( (GameObject child) => {
			Destroy(child);
		});

		foreach (Transform child in m_slot_container.transform) {
			r.Add(child.gameObject);		
		}
		r.ForEach( (GameObject child) => {
			Destroy(child);
		});
	}

	/// <summary>
	/// Starts an empty grid and room list before each attempt, so a failed path leaves no claimed
	/// cells behind.
	/// </summary>
	void prepareGrid() {
		gridToRoom = new Dictionary<Vector2, Room> ();
		rooms = new List<Room> ();
	}

	/// <summary>
	/// Each cell is 7 units wide and each level 7 units tall, so cell (i, level) is drawn at (i*7,
	/// level*7).
	/// </summary>
	void draw() {
		
		foreach (Room room in rooms) {

			for(int i=room.minx;i<=room.maxx;i++)
			{
				GameObject bg = Instantiate(backgroundPrefab) as GameObject;
				bg.transform.parent = m_bg_container.transform;
				bg.transform.localPosition = new Vector3(i*7,room.level*7,0);
			}

			GameObject floor = new GameObject();
			floor.name = "Floor";
			floor.transform.parent = m_bg_container.transform;
			floor.transform.localPosition = new Vector3 (room.minx * 7, room.level*7, 0);

			BoxCollider2D coll = floor.AddComponent<BoxCollider2D>();
			// The floor object sits at the first cell's center, so the collider is shifted by half
			// the span to the last cell. For minx 0 and maxx 4 the center is 14 and the width 35,
			// covering -3.5 to 31.5.
			coll.center = new Vector2((room.maxx - room.minx)*3.5f,0);
			coll.size = new Vector2((room.maxx - room.minx+1)*7,1);
			
			GameObject wall = Instantiate (wallPrefab) as GameObject;
			wall.transform.parent = m_bg_container.transform;
			// The walls stand half a cell outside the first and last cells, at the room's outer
			// edges.
			wall.transform.localPosition = new Vector3 (room.minx * 7f - 3.5f, room.level*7, 0);
			
			GameObject wall1 = Instantiate (wallPrefab) as GameObject;
			wall1.transform.parent = m_bg_container.transform;
			wall1.transform.localPosition = new Vector3 (room.maxx * 7f + 3.5f, room.level*7, 0);

			foreach(Vector2 key in room.slots.Keys)
			{
				// Slot keys are grid cells, so each stairs, door or bag is placed at its cell's
				// position and gathered under Slots.
				GameObject obj = room.slots[key];
				obj.transform.parent = m_slot_container.transform;
				obj.transform.localPosition = new Vector3(key.x*7,key.y*7,0);
			}

		}
	} 

	/// <summary>
	/// Builds the main path from a root room on level 0 over columns 0 to 4. It adds one room at a
	/// time on the level above or below the current room until a room lies on level levels. Returns
	/// false when the current room can neither connect to a new room nor grow, and generateBuilding
	/// then starts over.
	/// </summary>
	bool fillTargetPath() {
		Room currentRoom = new Room (0, 0, 4);
		rooms.Add (currentRoom);
		gridToRoom.Add (new Vector2(0, 0), currentRoom);
		gridToRoom.Add (new Vector2(1, 0), currentRoom);
		gridToRoom.Add (new Vector2(2, 0), currentRoom);
		gridToRoom.Add (new Vector2(3, 0), currentRoom);
		gridToRoom.Add (new Vector2(4, 0), currentRoom);

		float upChance = 0.5f;
		float rightChance = 0.5f;


		while (currentRoom.level != levels) {

			List<Vector2> emptyCells;
			// Random.value above 0.5 tries the level above first, otherwise the level below; if
			// that direction has no free cell, the other one is tried.
			if (Random.value > upChance) {
				emptyCells = FindEmptyCells (currentRoom, true);

				if(emptyCells.Count == 0)
				{
					emptyCells = FindEmptyCells (currentRoom, false);
				}

			} else {
				emptyCells = FindEmptyCells (currentRoom, false);
				
				if(emptyCells.Count == 0)
				{
					emptyCells = FindEmptyCells (currentRoom, true);
				}
			}

			// With no free cell next to it, the room is widened by 0 or 1 cell to expose new cells
			// above or below.
			if(emptyCells.Count == 0)
			{
				if(!expandRoom(currentRoom,Mathf.RoundToInt(Random.Range(0,2))))
				{
					return false;
				}
			}
			else
			{
				// The new room starts from a random free cell and extends 3 or 4 more cells,
				// preferring left when Random.value is below 0.5.
				Vector2 targetempty = emptyCells[Mathf.RoundToInt(Random.Range(0,emptyCells.Count))];
				Room nextRoom = makeRoom (targetempty, Mathf.RoundToInt(Random.Range(3,5)), Random.value<rightChance);


				// makeRoom returns null when the space is too narrow for four cells, and that ends
				// the whole attempt.
				if(nextRoom == null)
				{
					return false;
				}
				else
				{
					nextRoom.parent = currentRoom;
					rooms.Add (nextRoom);
					// Claims the new room's cells so later searches and expansions skip them.
					for(int i = nextRoom.minx;i<=nextRoom.maxx;i++)
					{
						gridToRoom.Add(new Vector2(i, nextRoom.level), nextRoom);
					}

					// The lower room's stairs go up and the upper room's go down. Each end knows
					// its pair and its room; doUp and doDown use the pair to move the player, and
					// generateObstacles uses it to lock both ends.
					GameObject stairsInCurrentRoom = Instantiate(nextRoom.level - currentRoom.level > 0 ? stairsUpPrefab : stairsDownPrefab) as GameObject;
					GameObject stairsNextRoom = Instantiate(nextRoom.level - currentRoom.level > 0 ? stairsDownPrefab : stairsUpPrefab) as GameObject;

					stairsInCurrentRoom.transform.parent = temp.transform;
					stairsNextRoom.transform.parent = temp.transform;

					stairsInCurrentRoom.GetComponent<StairsComponent>().pair = stairsNextRoom.GetComponent<StairsComponent>();
					stairsNextRoom.GetComponent<StairsComponent>().pair = stairsInCurrentRoom.GetComponent<StairsComponent>();

					stairsInCurrentRoom.GetComponent<StairsComponent>().roomReference = currentRoom;
					stairsNextRoom.GetComponent<StairsComponent>().roomReference = nextRoom;

					// Both stairs share the chosen column, one on each level; FindEmptyCells skips
					// columns that already hold a slot in the room.
					currentRoom.slots.Add(new Vector2 (targetempty.x, currentRoom.level), stairsInCurrentRoom);
					nextRoom.slots.Add(new Vector2 (targetempty.x, targetempty.y), stairsNextRoom);

					// Linking parent and child builds the room tree that generateObstacles walks.
					// The path child is added before any branch, so it stays first in children.
					currentRoom.children.Add (nextRoom);
					currentRoom = nextRoom;

					if(currentRoom.level == levels)
					{
						// The bag goes on the top room's first column unless the arriving stairs
						// occupy it, and then on the next column. The room is at least four cells
						// wide, so that column always exists.
						if(!currentRoom.slots.ContainsKey(new Vector2 (currentRoom.minx, currentRoom.level)))
						{
							GameObject bag = Instantiate(bagPrefab) as GameObject;
							currentRoom.slots.Add(new Vector2 (currentRoom.minx, currentRoom.level), bag);
						}
						else
						{
							GameObject bag = Instantiate(bagPrefab) as GameObject;
							currentRoom.slots.Add(new Vector2 (currentRoom.minx+1, currentRoom.level), bag);
						}
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Grows a side chain from a randomly chosen room, using the same steps as fillTargetPath,
	/// until a room reaches level levels-1 or no room can be added. Returns true only if at least
	/// one room was added. A chain blocked at once, or one starting at or above levels-1, reports
	/// failure so that the caller retries.
	/// </summary>
	bool tryBranch() {
		Debug.Log ("RoomCount:" + (rooms.Count - 1));
		Room currentRoom = rooms [Mathf.RoundToInt (Random.Range (0, rooms.Count-1))];

		

		float upChance = 0.5f;
		float rightChance = 0.5f;
		
		bool failed = true;
		// Branches stop one level below the top, so no branch room is ever created on level
		// levels.
		while (currentRoom.level < levels-1) {
			
			List<Vector2> emptyCells;
			if (Random.value > upChance) {
				emptyCells = FindEmptyCells (currentRoom, true);
				
				if(emptyCells.Count == 0)
				{
					emptyCells = FindEmptyCells (currentRoom, false);
				}
				
			} else {
				emptyCells = FindEmptyCells (currentRoom, false);
				
				if(emptyCells.Count == 0)
				{
					emptyCells = FindEmptyCells (currentRoom, true);
				}
			}
			
			if(emptyCells.Count == 0)
			{
				Debug.Log("f:" + 1);
				// When blocked, the room is widened by 0 to 2 cells. If that fails the branch
				// ends, and it still counts as a success if a room was already added.
				if(!expandRoom(currentRoom,Mathf.RoundToInt(Random.Range(0,3))))
				{
					Debug.Log("f:" + 2);
					return !failed;
				}
			}
			else
			{
				Vector2 targetempty = emptyCells[Mathf.RoundToInt(Random.Range(0,emptyCells.Count))];
				Room nextRoom = makeRoom (targetempty, Mathf.RoundToInt(Random.Range(3,5)), Random.value<rightChance);
				
				
				if(nextRoom == null)
				{
					Debug.Log("f:" + 3);
					return !failed;
				}
				else
				{
					failed = false;
					nextRoom.parent = currentRoom;
					rooms.Add (nextRoom);
					for(int i = nextRoom.minx;i<=nextRoom.maxx;i++)
					{
						gridToRoom.Add(new Vector2(i, nextRoom.level), nextRoom);
					}
					
					GameObject stairsInCurrentRoom = Instantiate(nextRoom.level - currentRoom.level > 0 ? stairsUpPrefab : stairsDownPrefab) as GameObject;
					GameObject stairsNextRoom = Instantiate(nextRoom.level - currentRoom.level > 0 ? stairsDownPrefab : stairsUpPrefab) as GameObject;
					
					stairsInCurrentRoom.GetComponent<StairsComponent>().roomReference = currentRoom;
					stairsNextRoom.GetComponent<StairsComponent>().roomReference = nextRoom;

					stairsInCurrentRoom.GetComponent<StairsComponent>().pair = stairsNextRoom.GetComponent<StairsComponent>();
					stairsNextRoom.GetComponent<StairsComponent>().pair = stairsInCurrentRoom.GetComponent<StairsComponent>();

					currentRoom.slots.Add(new Vector2 (targetempty.x, currentRoom.level), stairsInCurrentRoom);
					nextRoom.slots.Add(new Vector2 (targetempty.x, targetempty.y), stairsNextRoom);
					
					currentRoom.children.Add (nextRoom);
					currentRoom = nextRoom;
				}
			}
		}
		return !failed;
	}

	/// <summary>
	/// Lists the unclaimed cells on the level above or below the room, one per room column,
	/// skipping columns that already hold a slot. For example, a room on level 1 over columns 2 to
	/// 5, with stairs at column 3 and another room claiming (5, 2), gives (2, 2) and (4, 2) going
	/// up.
	/// </summary>
	List<Vector2> FindEmptyCells(Room room, bool up) {

		List<Vector2> ret = new List<Vector2> ();

		// BORDER CONTROL
		if (!up && room.level == 0) {
			return ret;
		}

		for (int bx = room.minx; bx <= room.maxx; bx++) {

			if(room.slots.ContainsKey(new Vector2(bx,room.level)))
			{
				continue;
			}
			if (!gridToRoom.ContainsKey (new Vector2 (bx, up ? room.level + 1 : room.level - 1))) {
				ret.Add (new Vector2 (bx, up ? room.level + 1 : room.level - 1));
			}
		}

		return ret;
	}

	/// <summary>
	/// Grows by up to size cells, left with 50% chance or when the right is taken, else right, within
	/// -9 to 9; false only if nothing grew.
	/// </summary>
	bool expandRoom(Room room, int size) {
		int currentSize = size;

		while (currentSize != 0) {
			bool foundSpace = false;
			// For example, a room over columns 7 to 9 has rightFree false because column 10 is
			// outside the grid, so each pass takes the left cell until it meets a claimed cell or
			// column -9.
			bool rightFree = room.maxx + 1 < 10 && !gridToRoom.ContainsKey(new Vector2(room.maxx + 1, room.level));
			if((Random.value < 0.5f || !rightFree) && room.minx - 1 > -10 && !gridToRoom.ContainsKey(new Vector2(room.minx - 1, room.level))) {
				currentSize--;
				room.minx--;
				gridToRoom.Add(new Vector2(room.minx, room.level), room);
				foundSpace = true;
			}
			if(!foundSpace && rightFree) {
				currentSize--;
				room.maxx++;
				gridToRoom.Add(new Vector2(room.maxx, room.level), room);
				foundSpace = true;
			}

			if(!foundSpace) {

				if(currentSize == size)
				{
					return false;
				}

				// Reaching this means at least one cell grew, so the loop ends and true is
				// returned.
				currentSize = 0;
			}


		}
		return true;
	}

	/// <summary>
	/// Builds a span on startpoint's level that starts at that one cell. It adds up to length cells
	/// one at a time on the preferred side, switches to the other side when blocked, and stops when
	/// both sides are blocked. It claims nothing in gridToRoom; the caller registers the cells. For
	/// example, starting at column 8 with length 4 and left preferred on an empty level gives
	/// columns 4 to 8.
	/// </summary>
	Room makeRoom(Vector2 startpoint, int length, bool left)
	{
		int minx = (int)startpoint.x;
		int maxx = (int)startpoint.x;
		while (length > 0) {
			if(left)
			{
				if(minx - 1 > -10 && !gridToRoom.ContainsKey(new Vector2(minx-1, startpoint.y))) {
					minx--;
					length--;
				} else if (maxx + 1 < 10 && !gridToRoom.ContainsKey(new Vector2(maxx + 1, startpoint.y))) {
					maxx++;
					length--;
				}
				else
				{
					length = 0;
				}
			} else {
				if(maxx + 1 < 10 && !gridToRoom.ContainsKey(new Vector2(maxx + 1, startpoint.y))) {
					maxx++;
					length--;
				} else if (minx - 1 > -10 && !gridToRoom.ContainsKey(new Vector2(minx - 1, startpoint.y))) {
					minx--;
					length--;
				}
				else
				{
					length = 0;
				}
			}
		}
		// Only spans at least four cells wide become a room; columns 6 to 8 (maxx-minx is 2) are
		// rejected.
		if (maxx - minx > 2) {
			return new Room ((int)startpoint.y, minx, maxx);
		}

		return null;
	}

	/// <summary>
	/// Places each type and id pair as a door somewhere in the room tree and locks an open stairs
	/// on the main path with the same pair. The player must use that door before those stairs let
	/// them pass. The main path is rebuilt by following the first child from the root.
	/// </summary>
	void generateObstacles() {
		List<string> obstacleBag = new List<string> ();
		// Each entry is written as type_id; the types are DoorComponent's T_HAT, T_GLASSES and
		// T_BODY, and the ids are 1 to 3.
		obstacleBag.Add ("1_1");
		obstacleBag.Add ("1_2");
		obstacleBag.Add ("1_3");
		obstacleBag.Add ("2_1");
		obstacleBag.Add ("2_2");
		obstacleBag.Add ("2_3");
		obstacleBag.Add ("3_1");
		obstacleBag.Add ("3_2");
		obstacleBag.Add ("3_3");

		Room rootRoom = rooms [0];
		List<Room> treeRooms = new List<Room> ();
		treeRooms.Add (rootRoom);

		while (rootRoom.children.Count > 0) {
			rootRoom = rootRoom.children[0];
			treeRooms.Add(rootRoom);
		}

		while (obstacleBag.Count != 0) {

			// Each pair is drawn once and removed, so the loop ends after nine draws.
			int d = Mathf.RoundToInt (Random.Range (0, obstacleBag.Count - 1));
			string[] obstacleData = obstacleBag [d].Split ('_');
			obstacleBag.RemoveAt (d);

			int id = int.Parse(obstacleData [1]);
			int type = int.Parse(obstacleData [0]);

			// The room to lock is taken from the main path after the root.
			rootRoom = treeRooms [Mathf.RoundToInt (Random.Range (1, treeRooms.Count-1))];

			List<Room> rr = new List<Room> ();

			 rr.Add (rootRoom);

			Room st = null;

			// Only a room that still has an open stairs can be locked; otherwise this pair is
			// dropped.
			foreach (GameObject t in rootRoom.slots.Values) {
				StairsComponent s = t.GetComponent<StairsComponent>();

				if(s != null && !s.closed)
				{
					st = rootRoom;
					break;
				}
			}

			if(st != null)
			{
				// The door search starts at the room's parent and wanders 0 to 3 steps through
				// unvisited children or parents. The visited rooms are recorded in rr after the
				// locked room.
				Room targetRoom = st.parent;
				rr.Add (targetRoom);

				for(int i = Mathf.RoundToInt(Random.Range(0,4));i > 0;i--)
				{
					List<Room> s = new List<Room> ();
					Debug.Log(targetRoom);
					s.AddRange(targetRoom.children.ToArray());
					if(targetRoom.parent != null)
					{
						s.Add(targetRoom.parent);
					}
				
					// Picks random neighbours until it finds an unvisited one; if all are visited,
					// the list empties and this step goes nowhere.
					while(s.Count > 0) {
						Room f = s[Mathf.RoundToInt(Random.Range(0,s.Count-1))];

						if(!rr.Contains(f))
						{
							targetRoom = f;
							rr.Add(targetRoom);
							s.Clear();
						}
						else
						{
							s.Remove(f);
						}
					}
				}

				targetRoom = null;
				// Walks rr backwards from the last visited room and keeps the first room with a
				// free cell. A room is full when its slot count equals its width, such as columns
				// 2 to 5 holding four slots. If every room is full, targetRoom ends as null and
				// the pair is dropped.
				while (rr.Count != 0) {
					targetRoom = rr[rr.Count-1];

					Debug.Log(targetRoom);
					if(targetRoom.slots.Count - 1 == targetRoom.maxx - targetRoom.minx)
					{
						targetRoom = null;
						rr.RemoveAt(rr.Count-1);
					}
					else {
						rr.Clear ();
					}
				}

				if(targetRoom != null)
				{
					// The door takes the leftmost free cell. Then the first open stairs in the
					// locked room, and its pair, are closed with the door's type and id.
					for(int i = targetRoom.minx;i <= targetRoom.maxx;i++)
					{
						if(!targetRoom.slots.ContainsKey(new Vector2(i,targetRoom.level)))
						{
							GameObject door = Instantiate(doorPrefab) as GameObject;
							door.GetComponent<DoorComponent>().id = id;
							door.GetComponent<DoorComponent>().type = type;
							door.GetComponent<DoorComponent>().updateVisual();
							targetRoom.slots.Add(new Vector2(i,targetRoom.level), door);

							foreach (GameObject t in rootRoom.slots.Values) {
								StairsComponent s = t.GetComponent<StairsComponent>();
								
								if(s != null && !s.closed)
								{
									s.type = type;
									s.id = id;
									s.closed = true;
									s.updateVisual();
									s.pair.type = type;
									s.pair.id = id;
									s.pair.closed = true;
									s.pair.updateVisual();
									break;
								}
							}
							break;
						}
					}
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
