/*
 * Moves the player and carries out its actions. CharacterInput writes moveLeftRight each frame and
 * calls doUp, doDown or doInteract, and FixedUpdate turns that input into forces on the
 * Rigidbody2D. Each action looks at the colliders under the center of the player's box collider. A
 * door copies its id into the matching CharacterVisuals slot. Stairs move the player to their
 * paired stairs when they are open or when the player's look matches their lock.
 */
using UnityEngine;

public class CharacterMotor : MonoBehaviour {
	/// <summary>
	/// Horizontal input from Input.GetAxis, between -1 and 1; at 0 no force is applied and the
	/// facing stays as it was.
	/// </summary>
	public float moveLeftRight;
	public float maxVelocity = 2.0f;
	public float acceleration = 0.5f;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	}

	public void doInteract() {
		// The probe point is the world position plus the box collider's offset, with rotation and
		// scale not applied.
		Collider2D[] r = Physics2D.OverlapPointAll (new Vector2 (transform.position.x, transform.position.y) + ((BoxCollider2D)collider2D).center);

		if (r.Length > 0) {
			foreach(Collider2D item in r)
			{
				DoorComponent door = item.GetComponent<DoorComponent>();
				if(door != null)
				{
					CharacterVisuals visuals = GetComponent<CharacterVisuals>();

					// The door's type decides which look slot takes its id; these are the same
					// constants the stairs locks check.
					if(door.type == DoorComponent.T_HAT)
					{
						visuals.hatId = door.id;
						visuals.updateVisualSet();
					}
					else if(door.type == DoorComponent.T_BODY)
					{
						visuals.bodyId = door.id;
						visuals.updateVisualSet();
					}
					else if(door.type == DoorComponent.T_GLASSES)
					{
						visuals.glassesId = door.id;
						visuals.updateVisualSet();
					}

					// The message is named after the door, so type 1 and id 3 shows Msg_1_3; only
					// the first door found is used.
					GameObject.Find("Message").GetComponent<MessageComponent>().display("" +door.type+"_"+ door.id);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Uses the first up stairs at the probe point that is either open or whose lock matches the
	/// player's current look; locked stairs that don't match are skipped.
	/// </summary>
	public void doUp() {

		Collider2D[] r = Physics2D.OverlapPointAll (new Vector2 (transform.position.x, transform.position.y) + ((BoxCollider2D)collider2D).center);
		
		if (r.Length > 0) {
			foreach(Collider2D item in r)
			{
				StairsComponent stair = item.GetComponent<StairsComponent>();
				if(stair != null && stair.up == true)  {

					// is the path currently locked?
					if(stair.closed == true)
					{
						CharacterVisuals visuals = GetComponent<CharacterVisuals>();
						// A closed stairs lets the player pass only if the look slot named by its
						// type holds its id; a type outside the three constants is not checked.
						if(stair.type == DoorComponent.T_HAT && visuals.hatId != stair.id)
						{
							continue;
						}
						else if(stair.type == DoorComponent.T_BODY && visuals.bodyId != stair.id)
						{
							continue;
						}
						else if(stair.type == DoorComponent.T_GLASSES && visuals.glassesId != stair.id)
						{
							continue;
						}
					}
					// Passing opens both ends for good, so later trips need no matching look.
					stair.closed = false;
					stair.updateVisual();
					stair.pair.closed = false;
					stair.pair.updateVisual();


					// The player lands half a unit above the paired stairs, on the other level.
					transform.position = stair.pair.transform.position + new Vector3(0,0.5f,0);
					break;
				}
			}
		}
	}
	/// <summary>
	/// Works like doUp, but for stairs whose up flag is false.
	/// </summary>
	public void doDown() {
		Collider2D[] r = Physics2D.OverlapPointAll (new Vector2 (transform.position.x, transform.position.y) + ((BoxCollider2D)collider2D).center);
		
		if (r.Length > 0) {
			foreach(Collider2D item in r)
			{
				StairsComponent stair = item.GetComponent<StairsComponent>();
				if(stair != null && stair.up == false)  {
					
					// is the path currently locked?
					if(stair.closed == true)
					{
						CharacterVisuals visuals = GetComponent<CharacterVisuals>();
						if(stair.type == DoorComponent.T_HAT && visuals.hatId != stair.id)
						{
							continue;
						}
						else if(stair.type == DoorComponent.T_BODY && visuals.bodyId != stair.id)
						{
							continue;
						}
						else if(stair.type == DoorComponent.T_GLASSES && visuals.glassesId != stair.id)
						{
							continue;
						}
					}

					stair.closed = false;
					stair.updateVisual();
					stair.pair.closed = false;
					stair.pair.updateVisual();


					transform.position = stair.pair.transform.position + new Vector3(0,0.5f,0);
					break;
				}
			}
		}
	}

	/// <summary>
	/// t is the speed left before maxVelocity and l is the speed one step of full acceleration
	/// adds. With maxVelocity 2, acceleration 0.5 and a 0.02 s step, at speed 1 l is 0.01 and t is
	/// 1, so the full force applies. At speed 1.995, t is 0.005, so velo is 0.25 and the step adds
	/// exactly 0.005, reaching 2.
	/// </summary>
	void FixedUpdate() {
		//process all physics movement.
		if (moveLeftRight != 0) {
			//If:: Right
			if (Mathf.Sign(moveLeftRight) == 1)
			{
				// Facing right is a 180 degree turn about y; facing left is the unrotated pose.
				transform.localEulerAngles = new Vector3(0, 180, 0);
			}
			else //If:: Left
			{
				transform.localEulerAngles = new Vector3(0, 0, 0);
			}

			float t = maxVelocity - Mathf.Abs(rigidbody2D.velocity.x);

			float l = acceleration * Time.deltaTime;

			if(l < t)
			{
				rigidbody2D.AddForce(new Vector2(Mathf.Sign(moveLeftRight)*acceleration*rigidbody2D.mass,0));
			}
			else
			{
				var velo = t / Time.deltaTime;
				rigidbody2D.AddForce(new Vector2(Mathf.Sign(moveLeftRight)*velo*rigidbody2D.mass,0));
			}
		}
	}
}
