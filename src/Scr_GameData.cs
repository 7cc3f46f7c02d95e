/*
 * Holds the parts offered in each category and a game version string; Awake stores the newest copy
 * in instance, which In returns until another copy wakes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scr_GameData : MonoBehaviour {

	public static Scr_GameData instance;
	public static Scr_GameData In
	{
		get { return Scr_GameData.instance; }
	}

	public string verPhoton = "1.0";

	public List<GameObject> itemBox = new List<GameObject>();
	public List<GameObject> itemJet = new List<GameObject>();
	public List<GameObject> itemGun = new List<GameObject>();
	public List<GameObject> itemArmor = new List<GameObject>();

	void Awake () {
		instance = this;
	}
}
