/*
 * Holds one Transform set from outside and has no behaviour.
 */
using UnityEngine;

public class Player_Control : MonoBehaviour {

	public Transform box;
}
