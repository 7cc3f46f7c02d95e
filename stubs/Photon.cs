// Stand-in for Photon PUN classic and its cloud server, in process: the server's rooms are kept here,
// and each callback goes at once, by name, to every script of the scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}

public enum CloudRegionCode { eu, us, asia }
public enum DisconnectCause { DisconnectByServerTimeout }
public enum ClientState { Disconnected, JoinedLobby, Joined }

public class RoomOptions { public int MaxPlayers; }

public class Room
{
	public int MaxPlayers;
	public PhotonPlayer master;
	public List<PhotonPlayer> players = new List<PhotonPlayer>();
}

public class PhotonPlayer
{
	public string NickName;

	// The room's next player by id (the order they joined in), wrapping round.
	public PhotonPlayer GetNext()
	{
		var players = PhotonNetwork.room.players;
		return players[(players.IndexOf(this) + 1) % players.Count];
	}
}

public static class PhotonNetwork
{
	static List<Room> rooms = new List<Room>();
	static List<GameObject> networked = new List<GameObject>();
	public static Room room;
	public static PhotonPlayer player = new PhotonPlayer();
	public static bool connected, insideLobby, offlineMode, automaticallySyncScene;
	public static float BackgroundTimeout;
	public static CloudRegionCode region;
	public static string gameVersion;

	public static bool inRoom => room != null;
	public static bool isMasterClient => inRoom && room.master == player;
	public static PhotonPlayer[] otherPlayers => inRoom ? room.players.Where(p => p != player).ToArray() : new PhotonPlayer[0];
	public static ClientState connectionStateDetailed => inRoom ? ClientState.Joined : insideLobby ? ClientState.JoinedLobby : ClientState.Disconnected;

	static void Send(string callback)
	{
		foreach (var g in UnityEngine.Object.FindObjectsOfType<GameObject>()) g.SendMessage(callback);
	}

	/// <summary>
	/// In this stub, the connection and the lobby join complete at once, and OnJoinedLobby goes out
	/// before the return; in PUN both are asynchronous and the callback arrives in a later frame.
	/// </summary>
	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
	{
		(PhotonNetwork.region, PhotonNetwork.gameVersion) = (region, gameVersion);
		connected = insideLobby = true;
		Debug.Log("Connected to region " + region + ", version " + gameVersion);
		Send("OnJoinedLobby");
		return true;
	}

	public static void Disconnect()
	{
		Leave();
		connected = insideLobby = false;
		Send("OnDisconnectedFromPhoton");
	}

	public static bool JoinRandomRoom()
	{
		if (!connected)
		{
			Debug.LogError("JoinRandomRoom: not connected");
			return false;
		}
		var free = rooms.FirstOrDefault(r => r.players.Count < r.MaxPlayers);
		if (free == null) Send("OnPhotonRandomJoinFailed");
		else Enter(free);
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby)
	{
		var created = new Room { MaxPlayers = roomOptions.MaxPlayers, master = player };
		rooms.Add(created);
		Enter(created);
		return true;
	}

	static void Enter(Room r)
	{
		room = r;
		r.players.Add(player);
		insideLobby = false;
		Send("OnJoinedRoom");
	}

	// A room closes with its last player.
	static void Leave()
	{
		room?.players.Remove(player);
		if (room?.players.Count == 0) rooms.Remove(room);
		room = null;
	}

	public static bool LeaveRoom(bool becomeInactive = true)
	{
		Leave();
		insideLobby = true;
		Send("OnLeftRoom");
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (!inRoom) return false;
		room.master = masterClientPlayer;
		return true;
	}

	/// <summary>
	/// The group and data arguments are ignored and the object is made only locally, while PUN also
	/// creates it on the other clients in the room.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		var g = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
		networked.Add(g);
		return g;
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data) =>
		isMasterClient ? Instantiate(prefabName, position, rotation, group, data) : null;

	public static void DestroyAll()
	{
		networked.ForEach(UnityEngine.Object.Destroy);
		networked.Clear();
	}

	public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);
}
