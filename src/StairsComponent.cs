using UnityEngine;

public class StairsComponent : MonoBehaviour {
	public bool up;
	public bool closed;

	/// <summary>
	/// Type uses DoorComponent's T_ constants; while closed the icon shown is "Icon_type_id".
	/// </summary>
	public int type;
	public int id;

	public StairsComponent pair;
	public Room roomReference;

	/// <summary>
	/// Looks up the Icons child each call, so it works even before Start runs; open stairs show no icon.
	/// </summary>
	public void updateVisual() {
		GameObject icons = transform.Find ("Icons").gameObject;
		foreach (Transform t in icons.transform) {
			t.gameObject.SetActive(false);
		}

		if(closed) {
			icons.transform.FindChild ("Icon_" + type + "_" + id).gameObject.SetActive(true);
		}
	}
}
