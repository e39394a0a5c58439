using UnityEngine;
using System.Collections;

public class BagComponenr : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Any 2D trigger entering fires this, shows the "end" message and restarts.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
		GameObject.Find("Message").GetComponent<MessageComponent>().display("end");
		StartCoroutine ("Restart");

	}

	/// <summary>
	/// Waits five seconds so the end message can be read before level 0 reloads.
	/// </summary>
	IEnumerator Restart() {
		yield return new WaitForSeconds(5);

		Application.LoadLevel (0);
	}
}
