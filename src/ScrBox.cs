/*
 * Marks a car part with its point value and part type.
 */
using UnityEngine;

public class ScrBox : MonoBehaviour {

	public int point = 0;
	public ScrType.type_box typebox;
}
