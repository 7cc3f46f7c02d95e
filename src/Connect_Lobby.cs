/*
 * Drives the lobby scene. Start shows the connecting panel unless already connected, seeds
 * PlayerPrefs with the "eu" server and a guest name, and fills the name field. Update makes one
 * connect attempt to the region stored in str_server, using Scr_GameData's version, and copies the
 * connection state into two texts every frame. Choosing a server stores it, sets dis_recon and
 * disconnects, and OnDisconnectedFromPhoton then reloads "room_name" so the scene connects to the
 * new region. Btn_Play saves the nickname and loads "room_game" through PhotonNetwork.
 */
using UnityEngine;

using UnityEngine.UI;

public class Connect_Lobby : Photon.MonoBehaviour {


	public static Connect_Lobby instance;
	public static Connect_Lobby In
	{
		get { return Connect_Lobby.instance; }
	}

	/// <summary>
	/// Set on the first connect attempt so ConnectToRegion is not called again every frame while
	/// the connection is still pending.
	/// </summary>
	bool ConnectInUpdate = false;
	public InputField inputName;
	public GameObject panel_connecting;
	public Text text_connecting;
	public Text txt_status;
	public Dropdown dropboxSV;


	public string str_server = string.Empty;

	void Start () {
	
		panel_connecting.active = true;
		if (PhotonNetwork.connected)
		{
			panel_connecting.active = false;
		}
		
		
		// With this set, clients in a room follow scene loads made by the master client through
		// PhotonNetwork.LoadLevel.
		PhotonNetwork.automaticallySyncScene = true;
		PhotonNetwork.BackgroundTimeout = 200f;


		if (!PlayerPrefs.HasKey("server"))
		{
			PlayerPrefs.SetString("server","eu");
		}
		str_server = PlayerPrefs.GetString("server");
		Debug.Log("dropboxSV:" + str_server);

		if (!PlayerPrefs.HasKey("name"))
		{
			// Int RandomRange(100,1000) gives 100 to 999, so a default name looks like "gust437".
			PlayerPrefs.SetString("name", "gust" + UnityEngine.Random.RandomRange(100, 1000));
		}
		inputName.text = PlayerPrefs.GetString("name");

	}



	/// <summary>
	/// Set only by setServer. It lets OnDisconnectedFromPhoton tell a requested server switch from
	/// any other disconnect.
	/// </summary>
	public bool dis_recon = false;

	public void setServer(Dropdown dropdown)
	{
		// Dropdown indices 0, 1 and 2 map to "eu", "us" and "asie". Any other index leaves the
		// stored server as it was, but the disconnect still happens.
		if (dropdown.value == 0)
		{
			PlayerPrefs.SetString("server", "eu");
			Debug.Log("Re EU");
		}
		else if (dropdown.value == 1)
		{
			PlayerPrefs.SetString("server", "us");
			Debug.Log("Re US");
		}
		else if (dropdown.value == 2)
		{
			PlayerPrefs.SetString("server", "asie");
			Debug.Log("Re ASIE");
		}
		Debug .Log ("setServer");
		str_server = PlayerPrefs.GetString("server");
		dis_recon = true;
		PhotonNetwork.Disconnect ();
		// A second Disconnect follows two seconds later through reLobby.
		Invoke ("reLobby", 2f);
	}



	void OnDisconnectedFromPhoton() {
		
		
		Debug .Log ("OnDisconnectedFromPhoton");
		
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Application.LoadLevel("room_start");
		}
		else
		{
			// With internet available, a server switch reloads "room_name" and any other
			// disconnect goes to "room_start".
			if (dis_recon)
			{
				Application.LoadLevel("room_name");
			}
			else
			{
				Application.LoadLevel("room_start");
			}
		}

		

	}


	void reLobby()
	{
		PhotonNetwork.Disconnect ();
	}



	public void OnJoinedLobby()
	{

		panel_connecting.active = false;
	}

	public void Btn_Play()
	{

		// An empty field gets a fresh guest name, so a blank nickname is never saved.
		if (inputName.text == string.Empty)
		{
			inputName.text = "gust" + UnityEngine.Random.RandomRange(100, 1000);

		}

		
		PlayerPrefs.SetString("name", inputName.text);

		PhotonNetwork.player.NickName = PlayerPrefs.GetString("name");

		PhotonNetwork.LoadLevel("room_game");
	}

	void Update()
	{
		if (!ConnectInUpdate && !PhotonNetwork.connected)
		{
			ConnectInUpdate = true;

			// A stored value matching none of the three regions makes no connect call. Because
			// ConnectInUpdate is already true, no retry follows.
			if (str_server == "us")
			{
				PhotonNetwork.ConnectToRegion(CloudRegionCode.us, Scr_GameData.In.verPhoton);
			}
			else if (str_server == "asie")
			{
				PhotonNetwork.ConnectToRegion(CloudRegionCode.asia, Scr_GameData.In.verPhoton);

			}
			else if (str_server == "eu")
			{
				PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, Scr_GameData.In.verPhoton);
			}
			dropboxSV.captionText.text = str_server;

		}
		else if (ConnectInUpdate && PhotonNetwork.connected)
		{
			ConnectInUpdate = true;

		}
		else if(panel_connecting.active && PhotonNetwork.insideLobby)
		{
			panel_connecting.active = false;


		}

		txt_status.text = PhotonNetwork.connectionStateDetailed.ToString ();
		text_connecting.text = PhotonNetwork.connectionStateDetailed.ToString ();

	}


	public void RoomCraft()
	{
		Application.LoadLevel("room_craft");
	}


}
