/*
 * Drives the game only through Host text commands, then checks scenes, PlayerPrefs, Photon state
 * and the crafted car. Engine and network state is static and shared: the scene list, PlayerPrefs,
 * Screen.width and Time all persist between tests. That is why parallel runs are disabled, and why
 * a test that changes a static, such as Screen.width, sets it back. Parts turns the car into one
 * string: for each child of the hero's box, in child order, its name, its world position and its z
 * angle. Both the layout and the order of the parts therefore count in assertions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts clean, loads the example's lobby and runs its commands and frames as the program does.
public class JobTests
{
	/// <summary>
	/// Reachability and the connection are reset before Host.Start runs. PlayerPrefs are emptied so
	/// that names, budgets and save slots written by one test do not carry over into the next.
	/// </summary>
	public JobTests()
	{
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PhotonNetwork.Disconnect();
		PlayerPrefs.DeleteAll();
		Host.Start();
	}

	static void Run(params string[] commands)
	{
		foreach (var command in commands) Host.Run(command);
	}

	/// <summary>
	/// Indexing [0] throws when no active Connect_Lobby exists, so this is only usable while the
	/// lobby scene is loaded.
	/// </summary>
	static Connect_Lobby Lobby => Object.FindObjectsOfType<Connect_Lobby>()[0];
	static Scr_InventoryCraft Craft => Scr_InventoryCraft.In;
	/// <summary>
	/// Each entry reads like "box1(Clone)(-1.0, 0.0, 0.0)0": the name, the world position through
	/// Vector3.ToString with one decimal, and the z angle wrapped into [0, 360).
	/// </summary>
	static string Parts
	{
		get
		{
			var box = Craft.hero.GetComponent<Player_Control>().box;
			return string.Join(" ", Enumerable.Range(0, box.childCount).Select(h => box.GetChild(h)).Select(t => t.name + t.position + t.eulerAngles.z));
		}
	}

	[Fact]
	public void Lobby_names_a_guest_and_connects_to_the_saved_region()
	{
		// A fresh guest name is "gust" followed by exactly three digits.
		Assert.Matches(@"^gust\d{3}$", PlayerPrefs.GetString("name"));
		Assert.Equal(PlayerPrefs.GetString("name"), Lobby.inputName.text);
		Assert.Equal((CloudRegionCode.eu, Scr_GameData.In.verPhoton), (PhotonNetwork.region, PhotonNetwork.gameVersion));
		Assert.False(Lobby.panel_connecting.active);
		Assert.Equal(("JoinedLobby", "JoinedLobby"), (Lobby.txt_status.text, Lobby.text_connecting.text));
	}

	[Theory]
	[InlineData(0, "eu", CloudRegionCode.eu)]
	[InlineData(1, "us", CloudRegionCode.us)]
	[InlineData(2, "asie", CloudRegionCode.asia)]
	public void Server_choice_reconnects_to_the_saved_region(int choice, string server, CloudRegionCode region)
	{
		Run("setServer " + choice);
		Assert.Equal(("room_name", server), (Application.loadedLevelName, PlayerPrefs.GetString("server")));
		Assert.Equal((true, region), (PhotonNetwork.connected, PhotonNetwork.region));
		Assert.Equal(server, Lobby.dropboxSV.captionText.text);
	}

	[Theory]
	[InlineData("Rider", "^Rider$")]
	[InlineData("", @"^gust\d{3}$")]
	public void Play_saves_the_typed_name_and_loads_the_game_room(string typed, string name)
	{
		Run("type " + typed, "Btn_Play");
		Assert.Matches(name, PlayerPrefs.GetString("name"));
		Assert.Equal(PlayerPrefs.GetString("name"), PhotonNetwork.player.NickName);
		Assert.Equal("room_game", Application.loadedLevelName);
	}

	[Fact]
	public void Game_room_spawns_the_player_and_the_camera_follows_it()
	{
		Run("Btn_Play", "wait 2");
		Assert.Equal(15, PhotonNetwork.room.MaxPlayers);
		Assert.Equal(new[] { PhotonNetwork.player }, PhotonNetwork.room.players);
		var hero = ConnectAndJoinRandom.In.hero;
		Assert.Equal("Player(Clone)", hero.name);
		Assert.Same(hero, FollowTarget.In.target);
		Assert.True(Vector3.Distance(hero.position + new Vector3(0, 0, -10), Camera.main.transform.position) < 1);
	}

	[Fact]
	public void Map_refills_50_boxes_and_the_master_adds_bots_until_5_players()
	{
		Run("Btn_Play");
		var boxes = GameObject.FindGameObjectWithTag("BoxMapp").transform;
		Assert.Equal(50, boxes.childCount);
		// The removal only takes effect when the frame ends, so the refill is checked after
		// several seconds of frames.
		Object.Destroy(boxes.GetChild(0).gameObject);
		Run("wait 6");
		Assert.Equal(50, boxes.childCount);
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("Player").Length);
	}

	[Fact]
	public void Exit_counts_an_ad_and_returns_to_the_lobby_2s_later()
	{
		Run("Btn_Play", "Btn_Exit");
		Assert.Equal((false, 1), (PhotonNetwork.inRoom, PlayerPrefs.GetInt("ads")));
		// Leaving the room is immediate, but the lobby scene is not loaded until 2 seconds later:
		// still room_game at 1.5 s, room_name at 2 s.
		Run("wait 1.5");
		Assert.Equal("room_game", Application.loadedLevelName);
		Run("wait 0.5");
		Assert.Equal("room_name", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(true, true, "room_name")]
	[InlineData(true, false, "room_start")]
	[InlineData(false, true, "room_start")]
	public void Disconnection_goes_back_to_the_lobby_or_to_room_start(bool inGameRoom, bool reachable, string scene)
	{
		if (inGameRoom) Run("Btn_Play");
		if (!reachable) Application.internetReachability = NetworkReachability.NotReachable;
		if (inGameRoom) Run("reLobby");
		else
		{
			PhotonNetwork.Disconnect();
			Run("wait 0");
		}
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void Pause_hands_the_master_client_to_the_next_player()
	{
		Run("Btn_Play");
		var other = new PhotonPlayer();
		PhotonNetwork.room.players.Add(other);
		PhotonNetwork.SetMasterClient(PhotonNetwork.player);
		Run("pause");
		var master = PhotonNetwork.room.master;
		// The extra player is removed only after the new master has been read, which leaves the
		// shared room list as it was.
		PhotonNetwork.room.players.Remove(other);
		Assert.Same(other, master);
	}

	[Fact]
	public void Craft_room_builds_the_default_car_and_recounts_its_points_each_second()
	{
		Run("RoomCraft");
		Assert.Equal("hero(Clone)(0.0, 0.0, 0.0)0 box1(Clone)(-1.0, 0.0, 0.0)0 box1(Clone)(1.0, 0.0, 0.0)0 jet(Clone)(0.0, -1.0, 0.0)0 gun(Clone)(0.0, 1.0, 0.0)0", Parts);
		// With the default five parts, the budget text is 95/120, and the slider holds the same
		// ratio, about 0.79.
		Assert.Equal(("95/120", 95 / 120f), (Craft.txt_point.text, Craft.slider_point.value));
		// Child 1 is the box1 at (-1, 0, 0). The recount one second later goes from 95 to 85, so
		// that part is worth 10 points.
		Object.Destroy(Craft.hero.GetComponent<Player_Control>().box.GetChild(1).gameObject);
		Run("wait 1");
		Assert.Equal("85/120", Craft.txt_point.text);
	}

	[Theory]
	[InlineData(1000, 0, 0, 500)]
	[InlineData(100, 1, 1, 390)]
	[InlineData(400, 1, 0, 500)]
	public void Craft_budget_is_capped_at_500(int pointmax, int buy50, int buy120, int max)
	{
		PlayerPrefs.SetInt("pointmax", pointmax);
		PlayerPrefs.SetInt("buy50", buy50);
		PlayerPrefs.SetInt("buy120", buy120);
		Run("RoomCraft");
		// Each case must come out at or below 500. The first case shows a stored value of 1000
		// capped to 500.
		Assert.Equal(max, Craft.point_max);
	}

	[Theory]
	[InlineData(1280, 0.001f, 0f, 0.998f, 1f)]
	[InlineData(1024, 0f, 0.099f, 1f, 0.801f)]
	public void Craft_camera_is_letterboxed_to_1_775(int width, float x, float y, float w, float h)
	{
		Screen.width = width;
		Run("RoomCraft");
		// Screen.width is restored before the assert so that a failure does not leak the changed
		// width into later tests.
		Screen.width = 1280;
		var rect = Camera.main.rect;
		// At 1280x720 the aspect is about 1.778, wider than 1.775, so the view is 720*1.775/1280 ≈
		// 0.998 wide with 0.001 side bars. At 1024x720 it is narrower: the height is
		// 1024/1.775/720 ≈ 0.801, with y ≈ 0.099 above and below.
		Assert.Equal(new[] { x, y, w, h }, new[] { rect.x, rect.y, rect.width, rect.height }.Select(f => (float)System.Math.Round(f, 3)));
	}

	[Fact]
	public void Inventory_tabs_list_the_box_jet_gun_and_armor_items()
	{
		Run("RoomCraft");
		foreach (var (tab, items) in new[] { (0, "box1 box2"), (1, "jet"), (2, "gun barrel"), (3, "armor") })
		{
			Run("getItemCraft " + tab);
			// Only images whose grandparent is the inventory transform count as listed item slots.
			var images = Object.FindObjectsOfType<Image>().Where(i => i.transform.parent?.parent == Craft.tranform_inven);
			Assert.Equal(items, string.Join(" ", images.Select(i => i.sprite.name)));
		}
	}

	[Fact]
	public void Place_replaces_the_part_under_the_cursor()
	{
		Run("RoomCraft", "item 1", "drag 33 0");
		Assert.Equal("box1", Scr_Mobile_Tud.In.img_showitem.sprite.name);
		Run("btnCraft", "wait 1");
		// The box1 at (1, 0, 0) is replaced by a box2, which moves to the front of the child
		// order. The total rises from 95 to 100.
		Assert.Equal("box2(Clone)(1.0, 0.0, 0.0)0 hero(Clone)(0.0, 0.0, 0.0)0 box1(Clone)(-1.0, 0.0, 0.0)0 jet(Clone)(0.0, -1.0, 0.0)0 gun(Clone)(0.0, 1.0, 0.0)0", Parts);
		Assert.Equal("100/120", Craft.txt_point.text);
	}

	[Fact]
	public void Place_refuses_over_budget_and_the_cursor_stays_in_the_area()
	{
		Run("RoomCraft", "getItemCraft 2", "item 0", "drag 64 0", "btnCraft", "drag 500 0");
		// The refused placement leaves nothing at x = 2. A drag far past the area leaves the
		// dragged part at (2, 0, 0) instead of following the cursor.
		Assert.DoesNotContain("(2.0", Parts);
		Assert.Equal(new Vector3(2, 0, 0), Craft.draggingGameObject.transform.position);
	}

	[Fact]
	public void Delete_keeps_the_hero_and_rotate_turns_the_next_part()
	{
		Run("RoomCraft", "btnDele", "drag 33 0", "btnDele");
		// The first delete only arms the tool; the second removes the box at (1, 0, 0) and leaves
		// the hero in place.
		Assert.Equal("hero(Clone)(0.0, 0.0, 0.0)0 box1(Clone)(-1.0, 0.0, 0.0)0 jet(Clone)(0.0, -1.0, 0.0)0 gun(Clone)(0.0, 1.0, 0.0)0", Parts);
		Run("item 0", "btnRot", "btnCraft");
		Assert.StartsWith("box1(Clone)(1.0, 0.0, 0.0)270 ", Parts);
	}

	[Fact]
	public void Save_keeps_the_car_and_the_craft_room_rebuilds_it()
	{
		Run("RoomCraft", "item 1", "drag 64 0", "btnRot", "btnCraft", "wait 0");
		var car = Parts;
		Run("Play_Save");
		Assert.Equal(("room_name", 6), (Application.loadedLevelName, PlayerPrefs.GetInt("slot0")));
		Run("RoomCraft");
		Assert.Equal(car, Parts);
	}

	[Fact]
	public void Save_is_refused_over_the_budget()
	{
		PlayerPrefs.SetInt("pointmax", 100);
		Run("RoomCraft", "getItemCraft 2", "item 0", "drag 64 0", "btnCraft");
		PlayerPrefs.SetInt("pointmax", 0);
		Run("Play_Save");
		// A refused save stays in room_craft, and slot0 reads 0, the value GetInt gives for a key
		// that was never set.
		Assert.Equal(("room_craft", 0), (Application.loadedLevelName, PlayerPrefs.GetInt("slot0")));
	}
}
