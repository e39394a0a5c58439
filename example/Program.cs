// The example program: does the engine's part for level 0 as the editor scene held it (objects,
// blank placeholder prefabs, inspector values), then plays it on typed commands and shows it as text.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Builds level 0 and plays it as text; every member works on the engine's one shared scene, so
/// load must run before command or view.
/// </summary>
public class Program {
	/// <summary>
	/// Printed when a line fits none of the forms command accepts.
	/// </summary>
	const string COMMANDS = "commands: left S | right S | up | down | interact | wait S";

	public static void Main(string[] args) {
		load(args);
		System.Console.WriteLine(view());
		string line;
		// Ends at end of input; the view is printed after every line, an unrecognised one too, so
		// the usage is followed by the unchanged state.
		while((line = System.Console.ReadLine()) != null) {
			if(!command(line)) {
				System.Console.WriteLine(COMMANDS);
			}
			System.Console.WriteLine(view());
		}
	}

	/// <summary>
	/// Sets the seed if one is given, loads level 0 and runs its first frame.
	/// </summary>
	public static void load(string[] args) {
		// A first argument that is not an integer makes int.Parse throw; with no argument Random
		// keeps its unseeded generator.
		if(args.Length > 0) {
			Random.seed = int.Parse(args[0]);
		}
		// Registered before LoadLevel because Engine.load calls levels[level] directly.
		Engine.levels[0] = level0;
		Application.LoadLevel(0);
		// One frame runs Start on every new behaviour, so view and the tests first see the scene
		// as it stands after Start.
		Engine.step();
	}

	public static bool command(string line) {
		string[] words = line.Trim().Split(' ');
		float seconds = 0;
		// Exactly two words with a number parsed in the invariant culture: "wait 1.5" works under
		// any locale, while "wait 1,5" or a doubled space (which makes an empty third word) is
		// rejected.
		bool timed = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
		if(timed && (words[0] == "left" || words[0] == "right")) {
			// The axis is held for the whole run and reset after it, so later frames do not keep
			// walking.
			Input.axes["Horizontal"] = words[0] == "left" ? -1 : 1;
			run(seconds);
			Input.axes["Horizontal"] = 0;
		}
		else if(timed && words[0] == "wait") {
			run(seconds);
		}
		else if(words.Length == 1 && (words[0] == "up" || words[0] == "down" || words[0] == "interact")) {
			// "interact" becomes "Interact"; the button is held for exactly one frame, so each
			// command is one press.
			Input.buttons.Add(char.ToUpper(words[0][0]) + words[0].Substring(1));
			Engine.step();
			Input.buttons.Clear();
		}
		else {
			return false;
		}
		return true;
	}

	static void run(float seconds) {
		// Frames are seconds / 0.02 rounded: "wait 1.5" runs 75 frames, while 0.01 gives 0.5,
		// which Math.Round takes to 0, and a negative time runs none.
		for(int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0; i--) {
			Engine.step();
		}
	}

	/// <summary>
	/// Prefabs are only marked, so they are never started, found or hit; Instantiate copies of them
	/// are left unmarked.
	/// </summary>
	public static void level0() {
		GameObject building = make("Building", null);
		GreedyBuildingManager manager = building.AddComponent<GreedyBuildingManager>();
		manager.temp = make("Temp", null);
		manager.levels = 5;
		manager.wallPrefab = prefab("Wall");
		manager.backgroundPrefab = prefab("Background");
		manager.stairsUpPrefab = lockable("StairsUp");
		manager.stairsUpPrefab.AddComponent<StairsComponent>().up = true;
		manager.stairsDownPrefab = lockable("StairsDown");
		manager.stairsDownPrefab.AddComponent<StairsComponent>().up = false;
		manager.doorPrefab = lockable("Door");
		manager.doorPrefab.AddComponent<DoorComponent>();
		manager.bagPrefab = prefab("Bag");
		manager.bagPrefab.AddComponent<BagComponenr>();
		// Centred one unit up, 6 wide and 2 tall, it spans 3 units either side of the bag; as a
		// trigger it sends OnTriggerEnter2D when the player's box starts to overlap it.
		box(manager.bagPrefab, 0, 1, 6, 2).isTrigger = true;

		// Stands on the start room's floor, whose top is half a unit above level 0.
		GameObject player = make("Player", null);
		player.transform.position = new Vector3(0, 0.5f);
		// The player's box is 1 wide and 2 tall from the feet up; drag 5 keeps 1 - 0.02 * 5 = 0.9
		// of the velocity each frame.
		player.AddComponent<CharacterMotor>().acceleration = 20;
		player.AddComponent<CharacterInput>();
		player.AddComponent<CharacterVisuals>();
		box(player, 0, 1, 1, 2);
		player.AddComponent<Rigidbody2D>().drag = 5;
		// node makes BodyB and HeadB once and reuses them; each variant starts hidden and is named
		// prefix plus 1..count.
		variants(node(player.transform, "BodyB/Bodies"), "Body_", 3);
		variants(node(player.transform, "BodyB/ArmLeft/Arms"), "Arm_", 3);
		variants(node(player.transform, "BodyB/ArmRight/Arms"), "Arm_", 3);
		variants(node(player.transform, "BodyB/HeadB/Hats"), "Hat_", 3);
		variants(node(player.transform, "BodyB/HeadB/Glasses"), "Glasses_", 3);
		variants(node(player.transform, "BodyB/HeadB/Heads"), "Head_", 1);

		GameObject message = make("Message", null);
		message.AddComponent<MessageComponent>();
		make("Msg_bg", message.transform).SetActive(false);
		make("Msg_end", message.transform).SetActive(false);
		for(int t = 1; t <= 3; t++) {
			variants(message.transform, "Msg_" + t + "_", 3);
		}

		CameraFollow follow = make("Main Camera", null).AddComponent<CameraFollow>();
		follow.target = player.transform;
		follow.offset = new Vector3(0, 2, -10);
	}

	static GameObject make(string name, Transform parent) {
		GameObject go = new GameObject();
		go.name = name;
		go.transform.parent = parent;
		return go;
	}

	static GameObject prefab(string name) {
		GameObject go = make(name, null);
		Engine.prefab(go);
		return go;
	}

	/// <summary>
	/// A prefab whose box covers its whole cell, with the lock icons Icon_type_id hidden.
	/// </summary>
	static GameObject lockable(string name) {
		GameObject go = prefab(name);
		// A 7 by 7 box rising from the cell's origin, matching the 7-unit cells that view divides
		// by.
		box(go, 0, 3.5f, 7, 7);
		Transform icons = make("Icons", go.transform).transform;
		for(int t = 1; t <= 3; t++) {
			variants(icons, "Icon_" + t + "_", 3);
		}
		return go;
	}

	static BoxCollider2D box(GameObject go, float x, float y, float width, float height) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.center = new Vector2(x, y);
		box.size = new Vector2(width, height);
		return box;
	}

	/// <summary>
	/// Reuses an existing child of the same name (Find includes inactive ones), so shared path
	/// parts are made once.
	/// </summary>
	static Transform node(Transform root, string path) {
		foreach(string part in path.Split('/')) {
			root = root.Find(part) ?? make(part, root).transform;
		}
		return root;
	}

	static void variants(Transform parent, string prefix, int count) {
		for(int i = 1; i <= count; i++) {
			make(prefix + i, parent).SetActive(false);
		}
	}

	/// <summary>
	/// Each level, top first: its rooms' cell spans and what stands in each cell; then a status line.
	/// </summary>
	public static string view() {
		Transform building = GameObject.Find("Building").transform;
		Transform player = GameObject.Find("Player").transform;
		SortedDictionary<int, SortedDictionary<int, string>> rooms = new SortedDictionary<int, SortedDictionary<int, string>>();
		SortedDictionary<int, SortedDictionary<int, string>> cells = new SortedDictionary<int, SortedDictionary<int, string>>();
		foreach(Transform t in building.Find("BG")) {
			BoxCollider2D floor = t.GetComponent<BoxCollider2D>();
			if(floor != null) {
				// A room reads as first..last cell: a floor at x = 0 that is 21 wide gives round(0
				// + 3) - 1 = 2, and add prefixes its own x, so "0..2".
				add(rooms, t.position, ".." + (Mathf.RoundToInt(t.position.x / 7 + floor.size.x / 7) - 1));
			}
		}
		foreach(Transform t in building.Find("Slots")) {
			StairsComponent stairs = t.GetComponent<StairsComponent>();
			// Any slot child that is neither stairs nor a door reads as "bag".
			string what = stairs != null ? (stairs.up ? "up" : "down") : t.GetComponent<DoorComponent>() != null ? "door" : "bag";
			// The "Icon_" prefix is cut off, so a visible Icon_2_3 prints as "2_3".
			add(cells, t.position, " " + what + (t.Find("Icons") == null ? "" : shown(t.Find("Icons"), "Icon_", null)));
		}
		add(cells, player.position, " player");

		string text = "";
		// Only levels holding a room are printed; keys are negated levels, so level 5 (key -5)
		// comes first and -level.Key restores its number.
		foreach(KeyValuePair<int, SortedDictionary<int, string>> level in rooms) {
			text += -level.Key + ": rooms " + string.Join(" ", level.Value.Values) + " |";
			if(cells.ContainsKey(level.Key)) {
				text += " " + string.Join(", ", cells[level.Key].Values);
			}
			text += "\n";
		}
		Vector3 camera = GameObject.Find("Main Camera").transform.position;
		// Body, hat and glasses are followed by the visible messages, with Msg_bg left out.
		return text + string.Format(CultureInfo.InvariantCulture, "player ({0:0.00}, {1:0.00}) camera ({2:0.00}, {3:0.00}) shows",
			player.position.x, player.position.y, camera.x, camera.y)
			+ shown(player.Find("BodyB/Bodies"), "", null) + shown(player.Find("BodyB/HeadB/Hats"), "", null)
			+ shown(player.Find("BodyB/HeadB/Glasses"), "", null) + shown(GameObject.Find("Message").transform, "", "Msg_bg");
	}

	/// <summary>
	/// Adds text to the cell at a position, levels keyed top first; the cell's x leads the text.
	/// </summary>
	static void add(SortedDictionary<int, SortedDictionary<int, string>> map, Vector3 position, string text) {
		// Feet 0.5 above a cell count as that cell: y 21.5 gives 21 / 7 = 3, so key -3; x 14 gives
		// cell 2.
		int level = -Mathf.RoundToInt((position.y - 0.5f) / 7);
		int x = Mathf.RoundToInt(position.x / 7);
		if(!map.ContainsKey(level)) {
			map[level] = new SortedDictionary<int, string>();
		}
		string before;
		// A second entry in the same cell is appended: "2 up 2 player".
		map[level][x] = (map[level].TryGetValue(x, out before) ? before + " " : "") + x + text;
	}

	/// <summary>
	/// The names of the active children, less the prefix, each after a space; skip is left out.
	/// </summary>
	static string shown(Transform parent, string prefix, string skip) {
		string names = "";
		foreach(Transform child in parent) {
			if(child.gameObject.activeSelf && child.gameObject.name != skip) {
				// Only each child's own activeSelf is checked; a name shorter than the prefix
				// makes Substring throw.
				names += " " + child.gameObject.name.Substring(prefix.Length);
			}
		}
		return names;
	}
}
