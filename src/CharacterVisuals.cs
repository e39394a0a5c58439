/*
 * Shows one variant of each body part on the character. Start finds the containers of body, arm,
 * hat, glasses and head variants under fixed child paths. updateVisualSet hides every child of
 * each container and shows the child named after the matching id. CharacterMotor changes bodyId,
 * hatId or glassesId when the player uses a door, then calls updateVisualSet; stairs locks read
 * these ids as keys.
 */
using UnityEngine;

public class CharacterVisuals : MonoBehaviour {
	private GameObject m_body_visuals;
	private GameObject m_arml_visuals;
	private GameObject m_armr_visuals;
	private GameObject m_hat_visuals;
	private GameObject m_glasses_visuals;
	private GameObject m_head_visuals;

	/// <summary>
	/// Ids pick children by name, so each must match an existing variant such as Body_1; bodyId
	/// also picks both arms.
	/// </summary>
	public int bodyId = 1;
	public int hatId = 1;
	public int glassesId = 1;
	public int headId = 1;

	// Use this for initialization
	void Start () {
		m_body_visuals = transform.Find("BodyB/Bodies").gameObject;
		m_arml_visuals = transform.Find("BodyB/ArmLeft/Arms").gameObject;
		m_armr_visuals = transform.Find("BodyB/ArmRight/Arms").gameObject;

		m_hat_visuals = transform.Find("BodyB/HeadB/Hats").gameObject;
		m_glasses_visuals = transform.Find("BodyB/HeadB/Glasses").gameObject;
		m_head_visuals = transform.Find("BodyB/HeadB/Heads").gameObject;

		// Shows the starting variants. updateVisualSet depends on the containers found above, so
		// it cannot run before Start.
		updateVisualSet ();
	}

	public void updateVisualSet() {
		foreach (Transform child in m_body_visuals.transform) {
			child.gameObject.SetActive(false);		
		}
		m_body_visuals.transform.FindChild ("Body_" + bodyId).gameObject.SetActive(true);
		
		foreach (Transform child in m_arml_visuals.transform) {
			child.gameObject.SetActive(false);		
		}
		// Both arms follow bodyId, so bodyId 2 shows Body_2 and Arm_2 on each side.
		m_arml_visuals.transform.FindChild ("Arm_" + bodyId).gameObject.SetActive(true);
		
		foreach (Transform child in m_armr_visuals.transform) {
			child.gameObject.SetActive(false);		
		}
		m_armr_visuals.transform.FindChild ("Arm_" + bodyId).gameObject.SetActive(true);
		
		
		
		foreach (Transform child in m_glasses_visuals.transform) {
			child.gameObject.SetActive(false);		
		}
		m_glasses_visuals.transform.FindChild ("Glasses_" + glassesId).gameObject.SetActive(true);
		
		foreach (Transform child in m_hat_visuals.transform) {
			child.gameObject.SetActive(false);		
		}
		m_hat_visuals.transform.FindChild ("Hat_" + hatId).gameObject.SetActive(true);
		
		foreach (Transform child in m_head_visuals.transform) {
			child.gameObject.SetActive(false);		
		}
		m_head_visuals.transform.FindChild ("Head_" + headId).gameObject.SetActive(true);

	}

	// Update is called once per frame
	void Update () {
	
	}
}
