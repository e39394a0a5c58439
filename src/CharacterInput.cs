using UnityEngine;

public class CharacterInput : MonoBehaviour {
	private CharacterMotor motor;
	// Use this for initialization
	void Start () {
		motor = GetComponent<CharacterMotor>();
	}
	
	// Update is called once per frame
	void Update () {
		motor.moveLeftRight = Input.GetAxis("Horizontal");

		// Only one action per frame: Up wins over Down, Down over Interact.
		if(Input.GetButton("Up")) {
			motor.doUp();
		}	
		else if(Input.GetButton("Down")) {
			motor.doDown();
		}
		else if(Input.GetButton("Interact")) {
			motor.doInteract();
		}
	}
}
