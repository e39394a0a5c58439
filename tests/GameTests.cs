/*
 * Plays level 0 through Program's commands and checks the scene afterward: generation, drawing,
 * walking, stairs, doors, the bag's ending and the camera. xUnit builds a new instance for each
 * test, so the constructor reloads level 0 with seed 1 and every test starts from the same
 * building. The helpers look objects up by name on each use, so they follow the new Player after a
 * restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Level 0 as the example program builds it, played through its commands and the stand-in's frames.
/// </summary>
public class GameTests {
	public GameTests() {
		Program.load(new string[] { "1" });
	}

	static Transform player { get { return GameObject.Find("Player").transform; } }
	static Transform message { get { return GameObject.Find("Message").transform; } }
	static GreedyBuildingManager building { get { return GameObject.Find("Building").GetComponent<GreedyBuildingManager>(); } }

	static List<T> slots<T>() where T : Component {
		List<T> found = new List<T>();
		foreach(Transform t in GameObject.Find("Building").transform.Find("Slots")) {
			if(t.GetComponent<T>() != null) {
				found.Add(t.GetComponent<T>());
			}
		}
		return found;
	}

	/// <summary>
	/// Full names of the visible children, unlike Program.shown, which strips a prefix.
	/// </summary>
	static List<string> shown(Transform parent) {
		List<string> names = new List<string>();
		foreach(Transform child in parent) {
			if(child.gameObject.activeSelf) {
				names.Add(child.gameObject.name);
			}
		}
		return names;
	}

	static void stand(Vector3 cell) {
		// Puts the feet on the cell's floor, 0.5 above, as the player's start is.
		player.position = cell + new Vector3(0, 0.5f);
	}

	[Fact]
	public void generatesALockedPathUpToTheBag() {
		GameObject bag = slots<BagComponenr>().Single().gameObject;
		// Level 5 is the value level0 gives manager.levels.
		Assert.Contains(building.rooms, r => r.level == 5 && r.slots.ContainsValue(bag));
		Assert.Contains(slots<StairsComponent>(), s => s.closed);
		foreach(StairsComponent s in slots<StairsComponent>()) {
			// Each pair is exactly one 7-unit level above for up stairs, or below for down stairs.
			Assert.Equal(s.up ? 7 : -7, s.pair.transform.position.y - s.transform.position.y);
			if(s.closed) {
				Assert.True(s.pair.closed && s.pair.type == s.type && s.pair.id == s.id);
				Assert.Contains(slots<DoorComponent>(), d => d.type == s.type && d.id == s.id);
				Assert.Equal(new[] { "Icon_" + s.type + "_" + s.id }, shown(s.transform.Find("Icons")));
			}
		}
		foreach(Room room in building.rooms) {
			foreach(KeyValuePair<Vector2, GameObject> slot in room.slots) {
				// A slot's key is its cell, and its object stands at the key times 7.
				Assert.Equal(new Vector3(slot.Key.x * 7, slot.Key.y * 7), slot.Value.transform.position);
			}
		}

		// Seed 30 leaves no space for a fourth branch; the building is finished all the same.
		Assert.True(System.Threading.Tasks.Task.Run(() => Program.load(new string[] { "30" })).Wait(10000));
		// The reload replaced the scene, and still exactly one bag stands in it.
		Assert.Single(slots<BagComponenr>());
	}

	[Fact]
	public void drawsOneFloorARoomAndOneBackgroundACell() {
		// Distinct counts each room once.
		List<Room> rooms = building.rooms.Distinct().ToList();
		List<string> drawn = new List<string>();
		foreach(Transform t in GameObject.Find("Building").transform.Find("BG")) {
			drawn.Add(t.gameObject.name);
		}
		Assert.Equal(rooms.Count, drawn.Count(n => n == "Floor"));
		// A room spanning cells 2..4 needs 3 backgrounds.
		Assert.Equal(rooms.Sum(r => r.maxx - r.minx + 1), drawn.Count(n => n == "Background"));
	}

	[Fact]
	public void walksTurnsAndComesToRest() {
		float start = player.position.x;
		Program.command("right 1");
		Assert.True(player.position.x > start + 1);
		Assert.Equal(180, player.localEulerAngles.y);
		Program.command("wait 1.5");
		// With the axis at 0, drag alone scales the velocity by 0.9^75, about 0.0004, over 75
		// frames.
		Assert.True(Mathf.Abs(player.GetComponent<Rigidbody2D>().velocity.x) < 0.01f);
		Program.command("left 0.1");
		Assert.Equal(0, player.localEulerAngles.y);
	}

	[Fact]
	public void stairsLeadUpAndDownUnlessLocked() {
		StairsComponent open = slots<StairsComponent>().Find(s => s.up && !s.closed);
		stand(open.transform.position);
		Program.command("up");
		Assert.Equal(open.pair.transform.position + new Vector3(0, 0.5f), player.position);
		Program.command("down");
		Assert.Equal(open.transform.position + new Vector3(0, 0.5f), player.position);

		// The player starts wearing the items of id 1.
		StairsComponent locked = slots<StairsComponent>().Find(s => s.up && s.closed && s.type == 2 && s.id != 1);
		stand(locked.transform.position);
		Program.command("up");
		// The closed stairs leave the player where they stood.
		Assert.Equal(locked.transform.position + new Vector3(0, 0.5f), player.position);
		// Interacting at the door of the same type and id is what the later asserts show opens
		// both stairs of the pair.
		stand(slots<DoorComponent>().Find(d => d.type == locked.type && d.id == locked.id).transform.position);
		Program.command("interact");
		stand(locked.transform.position);
		Program.command("up");
		Assert.Equal(locked.pair.transform.position + new Vector3(0, 0.5f), player.position);
		Assert.False(locked.closed || locked.pair.closed);
		Assert.Empty(shown(locked.transform.Find("Icons")));
		Assert.Empty(shown(locked.pair.transform.Find("Icons")));
	}

	[Fact]
	public void doorsDressThePlayerAndShowTheirMessage() {
		// An id other than 1 makes the change visible against the starting items.
		DoorComponent door = slots<DoorComponent>().Find(d => d.type == DoorComponent.T_BODY && d.id != 1);
		stand(door.transform.position);
		Program.command("interact");
		Assert.Equal(door.id, player.GetComponent<CharacterVisuals>().bodyId);
		Assert.Equal(new[] { "Body_" + door.id }, shown(player.Find("BodyB/Bodies")));
		Assert.Equal(new[] { "Arm_" + door.id }, shown(player.Find("BodyB/ArmLeft/Arms")));
		Assert.Equal(new[] { "Arm_" + door.id }, shown(player.Find("BodyB/ArmRight/Arms")));
		Assert.Equal(new[] { "Hat_1" }, shown(player.Find("BodyB/HeadB/Hats")));
		Assert.Equal(new[] { "Msg_bg", "Msg_3_" + door.id }, shown(message));
		// 105 frames, after which no message child is visible.
		Program.command("wait 2.1");
		Assert.Empty(shown(message));

		// A room with fewer slots than cells has a free cell; interacting there leaves the body
		// and the message unchanged.
		Room room = building.rooms.Find(r => r.slots.Count <= r.maxx - r.minx);
		int free = Enumerable.Range(room.minx, room.maxx - room.minx + 1).First(x => !room.slots.ContainsKey(new Vector2(x, room.level)));
		stand(new Vector3(free * 7, room.level * 7));
		Program.command("interact");
		Assert.Equal(door.id, player.GetComponent<CharacterVisuals>().bodyId);
		Assert.Empty(shown(message));
	}

	[Fact]
	public void theBagEndsTheGameAndLevel0Restarts() {
		GameObject first = GameObject.Find("Player");
		// The player's box edge reaches the bag's trigger once the player has moved 1.5 units,
		// well within 2 seconds.
		stand(slots<BagComponenr>().Single().transform.position - new Vector3(5, 0));
		Program.command("right 2");
		Assert.Equal(new[] { "Msg_bg", "Msg_end" }, shown(message));
		Program.command("wait 5");
		// Level 0 was rebuilt, so a new Player object stands at the start.
		Assert.NotSame(first, GameObject.Find("Player"));
		Assert.Equal(new Vector3(0, 0.5f), player.position);
	}

	[Fact]
	public void theCameraFollowsThePlayer() {
		Program.command("left 1");
		Transform camera = GameObject.Find("Main Camera").transform;
		// After moving, the camera sits at the player's position plus its offset.
		Assert.Equal(player.position + camera.GetComponent<CameraFollow>().offset, camera.position);
	}
}
