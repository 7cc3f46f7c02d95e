/*
 * Manages the craft scene's part layout and point budget. Parts are the children of the hero's
 * Player_Control.box, and each part's ScrBox.point adds to point, which must stay within
 * point_max. point_max is built from PlayerPrefs. Start restores the layout saved in slot0 or
 * copies the Car1 template, builds the tab-0 inventory buttons, and recounts points every second.
 * Play_Save writes the layout to PlayerPrefs and loads "room_name". Scr_Mobile_Tud reads and
 * changes point, point_max and draggingGameObject through the static instance.
 */
using UnityEngine;

using UnityEngine.UI;

public class Scr_InventoryCraft : MonoBehaviour {


	public static Scr_InventoryCraft instance;
	public static Scr_InventoryCraft In
    {
		get { return Scr_InventoryCraft.instance; }
	}

	[SerializeField]
	public int point = 0;
	[SerializeField]
	public int point_max = 0;

	public Slider slider_point;
	public Text txt_point;

	public bool draggingItem = false;
	public GameObject draggingGameObject;
	public int draggedItemInt = 0;

	public Transform hero;
	public Transform tranform_inven;

	public Button btnBox;
	public Button btnJet;
	public Button btnGun;
	public Button btnArmor;


	public Transform Car1;
	public GameObject help;
	public GameObject panel_mobi;


	public bool mobile = false;
    public UnityEngine.LayerMask layerBox;


    void Start () {
		draggingGameObject.active = true;
		draggingItem = true;
		// mobile is forced on, so the mouse-follow and Fire2 branches in Update stay off unless it
		// is changed later.
		mobile = true;
		help.active = false;
		getPointMax ();
		// instance is set before getItemCraft and the load calls, but after getPointMax. Other
		// scripts reading In must run after this Start.
		instance = this;
		getItemCraft (0);

		// slot0 holds the saved part count, so a missing key or 0 falls back to the Car1 template.
		if (PlayerPrefs.GetInt ("slot0") > 0) {
			Play_Load_Begin ();
		} else {


			CarBegin();
		}
		InvokeRepeating ("getPointRe", 1, 1);

	}

	void getPointMax()
	{
		// The base is 120 plus "pointmax", capped at 500, and the bought bonuses are added after
		// the cap. For example, pointmax 450 gives 570, capped to 500, and buy50 then makes it
		// 550. LateUpdate trims that back to 500, and the next getPointRe rebuilds 550.
		point_max = 120;

		if (!PlayerPrefs.HasKey ("exp")) {
			PlayerPrefs.SetInt ("exp", 0);
		}

		point_max += (PlayerPrefs.HasKey ("pointmax"))?PlayerPrefs.GetInt ("pointmax"):0;
		if (point_max > 500) {
			point_max = 500;
		}
		if (PlayerPrefs.HasKey ("buy50") && PlayerPrefs.GetInt ("buy50") == 1)
        {
			point_max += 50;
		}
		if (PlayerPrefs.HasKey ("buy120") && PlayerPrefs.GetInt ("buy120") == 1)
		{
			point_max += 120;
		}
	}

	void getPointRe()
    {
		getPointMax ();
		// Recounts from scratch by summing ScrBox.point over every part, so every child of box
		// needs a ScrBox.
		point = 0;
		for (int h = 0; h < hero.GetComponent<Player_Control>().box.childCount; h++) {
			point += (hero.GetComponent<Player_Control> ().box.GetChild (h)).GetComponent<ScrBox> ().point;
		}
	}


	void LateUpdate()
    {
		if (point_max > 500) {
			point_max = 500;
		}
	}



	void CarBegin()
	{
		for (int h = 0; h < Car1.childCount; h++) {


			// Each template child's name must match a Resources prefab.
			GameObject prefab = Resources.Load<GameObject> (Car1.GetChild (h).name);
			GameObject part = Instantiate (prefab, (Car1.GetChild (h)).transform.localPosition, (Car1.GetChild (h)).transform.rotation);
			// Passing false keeps the template child's localPosition as the part's offset under
			// box.
			part.transform.SetParent (hero.GetComponent<Player_Control> ().box.transform, false);
		}


		setPoint ();
	}

	void setPoint()
	{
		point = 0;
		for (int h = 0; h < hero.GetComponent<Player_Control> ().box.childCount; h++) {
			point += (hero.GetComponent<Player_Control> ().box.GetChild (h)).GetComponent<ScrBox> ().point;
		}
	}

	public void Play_Save()
	{
		getPointRe ();
		if (point_max > 500) {
			point_max = 500;
		}

		// An over-budget layout is not saved and no scene change happens.
		if(point > point_max)
        {
			return;
		}


		string slot = "slot0";

		PlayerPrefs.SetInt (slot, hero.GetComponent<Player_Control>().box.childCount);

		for (int h = 0; h < hero.GetComponent<Player_Control> ().box.childCount; h++) {

			// "(Clone)" is stripped so the saved name matches the Resources prefab loaded in
			// Play_Load_Begin.
			PlayerPrefs.SetString (slot + "_" + h + "name", hero.GetComponent<Player_Control> ().box.transform.GetChild (h).name.Replace ("(Clone)", ""));

			PlayerPrefs.SetFloat (slot + "_" + h + "px", hero.GetComponent<Player_Control> ().box.transform.GetChild (h).transform.localPosition.x);
			PlayerPrefs.SetFloat (slot + "_" + h + "py", hero.GetComponent<Player_Control> ().box.transform.GetChild (h).transform.localPosition.y);
			PlayerPrefs.SetFloat (slot + "_" + h + "pz", hero.GetComponent<Player_Control> ().box.transform.GetChild (h).transform.localPosition.z);

			// World euler angles are saved. On load, Rotate applies them to an identity rotation,
			// and SetParent(false) keeps that as the local rotation.
			PlayerPrefs.SetFloat (slot + "_" + h + "rx", hero.GetComponent<Player_Control> ().box.transform.GetChild (h).transform.eulerAngles.x);
			PlayerPrefs.SetFloat (slot + "_" + h + "ry", hero.GetComponent<Player_Control> ().box.transform.GetChild (h).transform.eulerAngles.y);
			PlayerPrefs.SetFloat (slot + "_" + h + "rz", hero.GetComponent<Player_Control> ().box.transform.GetChild (h).transform.eulerAngles.z);

		}


		Application.LoadLevel ("room_name");



	}


	public void Play_Load_Begin()
    {
		

		for (int h = 0; h < hero.GetComponent<Player_Control>().box.childCount; h++) {
			// Destroy is deferred to the end of the frame, so childCount does not shrink during
			// the loop and each index stays valid.
			Destroy (hero.GetComponent<Player_Control> ().box.GetChild (h).gameObject);
		}



		string slot = "slot0";
		if (PlayerPrefs.GetInt (slot) > 0) {
			

			for (int h = 0; h < PlayerPrefs.GetInt (slot); h++) {

				string name = PlayerPrefs.GetString (slot + "_" + h + "name");

				float px = PlayerPrefs.GetFloat (slot + "_" + h + "px");
				float py = PlayerPrefs.GetFloat (slot + "_" + h + "py");
				float pz = PlayerPrefs.GetFloat (slot + "_" + h + "pz");

				float rx = PlayerPrefs.GetFloat (slot + "_" + h + "rx");
				float ry = PlayerPrefs.GetFloat (slot + "_" + h + "ry");
				float rz = PlayerPrefs.GetFloat (slot + "_" + h + "rz");

				Debug.Log ("Load:" + name);

				GameObject prefab = Resources.Load<GameObject> (name);
				// The saved value is a localPosition, and SetParent(false) below turns it back
				// into the offset under box.
				GameObject part = Instantiate (prefab, new Vector3(px, py, pz), Quaternion.identity);

				part.transform.Rotate (new Vector3 (rx, ry, rz));

				part.transform.SetParent (hero.GetComponent<Player_Control> ().box.transform, false);


			}
		}
		setPoint ();
	}

	public void getGG(string s)
	{
		Debug.Log (s);
	}

	public static float RoundToWhole(float a)
	{
		return Mathf.Round(a);
	}


	void Update () {

		// point_max is at least 120 once Start has run, so the ratio is defined. For example, 90
		// points of 120 shows 0.75.
		slider_point.value = (float)point / point_max;
		txt_point.text = point + "/" + point_max;

		if (draggingItem && !mobile) {

			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);


			// Whole-unit snapping: 3.6 becomes 4, and Mathf.Round sends .5 to the even neighbour,
			// so 2.5 becomes 2.
			draggingGameObject.transform.position = new Vector3 (RoundToWhole(ray.origin.x), RoundToWhole(ray.origin.y), 0);
		}

		if (Input.GetButtonDown("Fire2") && !mobile) {



			draggingItem = false;
			draggingGameObject.active = false;
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			// A zero direction makes this a point test at the cursor against layerBox only.
			RaycastHit2D hit = Physics2D.Raycast (ray.origin, Vector2.zero, 1, layerBox);
			if (hit.collider != null)
			{
				// Parts typed as hero are never deleted.
				if (hit.collider.gameObject.GetComponent<ScrBox>().typebox != ScrType.type_box.hero)
                {
					Destroy(hit.collider.gameObject);
				}
				
			}

		}
	}


	public void getItemCraft(int tab)
    {
		// Old buttons are removed first, so switching tabs replaces the list. Any tab other than 0
		// to 3 just leaves it empty.
		for (int h = 0; h < tranform_inven.childCount; h++) {
			Destroy (tranform_inven.GetChild (h).gameObject);
		}
		if(tab == 0)
        {
			for(int h = 0; h < Scr_GameData.In.itemBox.Count; h++)
            {
				GameObject giBox = Instantiate(Resources.Load("BtnItem"), Vector3.zero, Quaternion.identity) as GameObject;
				giBox.transform.SetParent(tranform_inven, false);
				// Every item prefab needs a SpriteRenderer for its icon.
				giBox.transform.GetComponent<ScrBtnBox>().item_img.sprite = Scr_GameData.In.itemBox[h].GetComponent<SpriteRenderer>().sprite;
				giBox.transform.GetComponent<ScrBtnBox>().item_obj = Scr_GameData.In.itemBox[h];
			}

		}else if (tab == 1)
        {
			for (int h = 0; h < Scr_GameData.In.itemJet.Count; h++)
			{
				GameObject giJet = Instantiate(Resources.Load("BtnItem"), Vector3.zero, Quaternion.identity) as GameObject;
				giJet.transform.SetParent(tranform_inven, false);
				giJet.transform.GetComponent<ScrBtnBox>().item_img.sprite = Scr_GameData.In.itemJet[h].GetComponent<SpriteRenderer>().sprite;
				giJet.transform.GetComponent<ScrBtnBox>().item_obj = Scr_GameData.In.itemJet[h];
			}

		}
		else if (tab == 2)
		{
			for (int h = 0; h < Scr_GameData.In.itemGun.Count; h++)
			{
				GameObject giGun = Instantiate(Resources.Load("BtnItem"), Vector3.zero, Quaternion.identity) as GameObject;
				giGun.transform.SetParent(tranform_inven, false);
				giGun.transform.GetComponent<ScrBtnBox>().item_img.sprite = Scr_GameData.In.itemGun[h].GetComponent<SpriteRenderer>().sprite;
				giGun.transform.GetComponent<ScrBtnBox>().item_obj = Scr_GameData.In.itemGun[h];

                // Gun buttons get an extra Image child showing the sprite of the gun prefab's
                // first child, so gun prefabs need that child with a SpriteRenderer.
                GameObject giGunBE = new GameObject();
                giGunBE.transform.position = Vector3.zero;
                giGunBE.transform.SetParent(giGun.transform, false);
                giGunBE.AddComponent<Image>();
                giGunBE.GetComponent<Image>().sprite = Scr_GameData.In.itemGun[h].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
                giGunBE.GetComponent<Image>().preserveAspect = true;
			}

		}
		else if (tab == 3)
        {
			for (int h = 0; h < Scr_GameData.In.itemArmor.Count; h++)
			{
				GameObject giArmor = Instantiate(Resources.Load("BtnItem"), Vector3.zero, Quaternion.identity) as GameObject;
				giArmor.transform.SetParent(tranform_inven, false);
				giArmor.transform.GetComponent<ScrBtnBox>().item_img.sprite = Scr_GameData.In.itemArmor[h].GetComponent<SpriteRenderer>().sprite;
				giArmor.transform.GetComponent<ScrBtnBox>().item_obj = Scr_GameData.In.itemArmor[h];
			}

		}
	}


}
