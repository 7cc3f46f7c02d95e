/*
 * An inventory button that, when selected, hands its item object to the mobile panel.
 */
using UnityEngine;

using UnityEngine.UI;

public class ScrBtnBox : MonoBehaviour {

	public Image item_img;
	public GameObject item_obj;

	public void btnSelect()
	{
		Scr_Mobile_Tud.In.item_obj = item_obj;
	}
}
