/*
 * Holds a door's type and id and shows the matching icon; the T_ constants are also the lock types
 * stairs use.
 */
using UnityEngine;

public class DoorComponent : MonoBehaviour {
	public const int T_HAT = 1;
	public const int T_GLASSES = 2;
	public const int T_BODY = 3;

	private GameObject m_icons_container;

	public int type = 1;
	public int id = 3;

	// Use this for initialization
	void Start () {
	
	}

	public void updateVisual() {
		// The container is looked up on every call rather than in Start, so this works right after
		// Instantiate.
		m_icons_container = transform.Find ("Icons").gameObject;
		Debug.Log (m_icons_container);
		foreach (Transform t in m_icons_container.transform) {
			t.gameObject.SetActive(false);
		}

		m_icons_container.transform.FindChild ("Icon_" + type + "_" + id).gameObject.SetActive(true);
	}


	// Update is called once per frame
	void Update () {
	
	}
}
