/*
 * Runs the in-room game scene. Start registers the static instance and tries to join a random
 * room, and if that fails a room for 15 players is created. Joining a room spawns the networked
 * "Player" at a random spot and points the FollowTarget camera at it. Leaving the room bumps an ad
 * counter and schedules a return to "room_name" two seconds later. A disconnect loads "room_start"
 * or "room_name" depending on internet reachability. Pausing hands the master client role to the
 * next player when others are present.
 */
using UnityEngine;

public class ConnectAndJoinRandom : Photon.MonoBehaviour
{
	public static ConnectAndJoinRandom instance;
	public static ConnectAndJoinRandom In
	{
		get { return ConnectAndJoinRandom.instance; }
	}

	public bool AutoConnect = true;
	public Transform hero;
	public Transform car1;
	
	bool ConnectInUpdate = false;

	void exitGame()
	{
		PhotonNetwork.Disconnect();
	}


	public void Start()
	{
		instance = this;
		PhotonNetwork.BackgroundTimeout = 5f;
		PhotonNetwork.JoinRandomRoom();

		// RandomRange(0,10) with ints yields 0 to 9, so only 0 or 1 pass, and about one start in
		// five asks to become master client.
		if (UnityEngine.Random.RandomRange(0,10) < 2)
		{
			PhotonNetwork.SetMasterClient(PhotonNetwork.player);
			
		}
	}

	void Update()
	{
		if (!ConnectInUpdate && !PhotonNetwork.connected)
		{
			ConnectInUpdate = true;
		}
	}

	public virtual void OnJoinedLobby()
	{

	}
	

	public virtual void OnPhotonRandomJoinFailed()
	{

		RoomOptions newRoomOptions = new RoomOptions();
		newRoomOptions.MaxPlayers = 15;

		PhotonNetwork.CreateRoom(null, newRoomOptions, null);

	}

	public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		Debug.LogError("Cause: " + cause);
	}

	public void OnLeftRoom()
	{

		// OnLeftRoom can fire again within the two seconds, and this guard keeps a second delayed
		// scene load from being queued.
		if (!IsInvoking("goto_RmExit"))
		{
			Invoke("goto_RmExit", 2f);
		}

		AdsShow();

		Debug.Log("OnLeftRoom");

	}
	
	public void OnDisconnectedFromPhoton() {

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Application.LoadLevel("room_start");
		}
		else
		{
			Application.LoadLevel("room_name");
		}
		
	}
	



	public void goto_RmExit()
	{
		PhotonNetwork.LoadLevel("room_name");
	}


	void OnApplicationPause(bool pause)
	{
		// GetNext is only used when other players exist. A player alone keeps the master role.
		if (PhotonNetwork.otherPlayers.Length > 0)
		{

			PhotonNetwork.SetMasterClient(PhotonNetwork.player.GetNext());
		}

		Debug.Log("Pause");


	}

	#region GUI




	public void Btn_Exit()
	{
		
		if (!PhotonNetwork.offlineMode)
		{
			PhotonNetwork.LeaveRoom(true);

		}
		else
		{
			// In offline mode every networked object is destroyed before leaving, while online the
			// leave call alone is used.
			PhotonNetwork.DestroyAll();

			PhotonNetwork.LeaveRoom(true);
		}
	}


	public void AdsShow()
	{
        // GetInt returns 0 for a missing key, so the first call stores 1.
        PlayerPrefs.SetInt("ads", PlayerPrefs.GetInt("ads") + 1);
	}

	public void OnJoinedRoom()
	{
		// Instantiation data is an empty name and 0. Bots spawned by Control_Map pass a generated
		// name and 1 instead.
		object[] playerData = new object[] { string.Empty, 0 };
		// Int arguments give whole coordinates from -60 to 59 on x and y, with z fixed at 0.
		Vector3 playerPosition = new Vector3(Random.Range(-60, 60), Random.Range(-60, 60), 0);
		GameObject playerObj = PhotonNetwork.Instantiate("Player", playerPosition, Quaternion.identity, 0, playerData);
		hero = playerObj.transform;
		// FollowTarget.In is set in FollowTarget.Start, which must have run before a room is
		// joined.
		FollowTarget.In.target = hero;

	}



	public void reLobby(){
		PhotonNetwork.Disconnect ();
	}

	private class player_kick
	{
		public GameObject playerK;
		public Vector3 playerK_po;
		public int player_An;

		public player_kick()
		{

		}


	}
	#endregion
}
