/*
 * Shows one named message child with the Msg_bg backdrop for two seconds, then hides all children;
 * calling display again restarts the timer.
 */
using UnityEngine;

public class MessageComponent : MonoBehaviour {

	private bool message = false;
	private float timeout = 0;
	// Use this for initialization
	void Start () {
	
	}

	public void display(string msg)
	{
		foreach (Transform child in transform) {
			child.gameObject.SetActive(false);		
		}

		transform.FindChild ("Msg_" + msg).gameObject.SetActive(true);
		transform.FindChild ("Msg_bg").gameObject.SetActive(true);


		message = true;
		timeout = 2;
	}
	
	// Update is called once per frame
	void Update () {
		if(message)
		{
			timeout -= Time.deltaTime;

			if(timeout < 0)
			{
				foreach (Transform child in transform) {
					child.gameObject.SetActive(false);
				}
				message = false;
			}
		}
	}
}
