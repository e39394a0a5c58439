/*
 * Holds prefab references, a room list and level and width settings for building generation, with
 * no methods of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingManager : MonoBehaviour {
	private GameObject m_bg_container;
	private GameObject m_door_container;
	private GameObject m_stair_container;

	public GameObject wallPrefab;
	public GameObject backgroundPrefab;
	public GameObject stairsUpPrefab;
	public GameObject stairsDownPrefab;
	public GameObject doorPrefab;

	public List<Room> rooms;

	public int levels = 2;
	public int width = 8;
}
