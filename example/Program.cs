// The example does the host's part, as Unity would: it builds the scenes and blank placeholder prefabs in code,
// loads room_name, then turns each typed command into the press or drag that the scenes send, runs a frame and prints the screen.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Reads commands from standard input until it ends and answers each one with a text dump of the
// current scene. Start registers every prefab by name in Resources.prefabs and one builder per
// scene in Application.scenes, under the names the scripts load. Run hands a line either to a
// built-in command or to a public method found by reflection. It then advances one frame and
// returns Screen, but a command that throws skips the frame and returns an error line instead.
Host.Start();
Console.Write(Host.Screen());
for (string line; (line = Console.ReadLine()) != null;) Console.Write(Host.Run(line));

public static class Host
{
	/// <summary>
	/// These are layer numbers for the parts and the craft area; masks are built from them as 1
	/// &lt;&lt; layer, so 8 gives 256 and 9 gives 512.
	/// </summary>
	const int PartsLayer = 8, AreaLayer = 9;

	/// <summary>
	/// SetParent with false keeps x and y as offsets from the parent. A sprite name adds a renderer
	/// whose Sprite carries only that name, which is all Screen prints.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string sprite = null)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, 0);
		if (sprite != null) g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
		return g;
	}

	static T Make<T>(string name, Transform parent = null) where T : Component => Make(name, parent).AddComponent<T>();

	static GameObject Prefab(GameObject g) => Resources.prefabs[g.name] = g;

	static GameObject Part(string name, int point, ScrType.type_box type)
	{
		var g = Make(name, sprite: name);
		g.layer = PartsLayer;
		g.AddComponent<BoxCollider2D>();
		var box = g.AddComponent<ScrBox>();
		box.point = point;
		box.typebox = type;
		return Prefab(g);
	}

	static GameObject Car(string name, string sprite)
	{
		var g = Make(name, sprite: sprite);
		g.tag = "Player";
		g.AddComponent<Player_Control>().box = Make("box", g.transform).transform;
		return g;
	}

	static FollowTarget MainCamera()
	{
		var g = Make("Main Camera");
		g.tag = "MainCamera";
		g.transform.position = new Vector3(0, 0, -10);
		g.AddComponent<Camera>();
		return g.AddComponent<FollowTarget>();
	}

	// Registers the prefabs and the scenes, and loads the lobby.
	public static void Start()
	{
		Prefab(Car("Player", "Player"));
		Prefab(Make("BoxI", sprite: "BoxI")).tag = "BoxI";
		var button = Make("BtnItem");
		button.AddComponent<ScrBtnBox>().item_img = Make<Image>("item_img", button.transform);
		Prefab(button);
		Part("hero", 20, ScrType.type_box.hero);
		var items = new[] { Part("box1", 10, ScrType.type_box.box), Part("box2", 15, ScrType.type_box.box),
			Part("jet", 25, ScrType.type_box.jet), Part("gun", 30, ScrType.type_box.gun), Part("armor", 20, ScrType.type_box.armor) };
		// items[3] is the gun, so the barrel becomes its child, half a unit above it.
		Make("barrel", items[3].transform, 0, 0.5f, "barrel");

		// Each builder creates its scene's objects and wiring when that scene loads; room_name
		// holds the game data and the lobby form.
		Application.scenes["room_name"] = () =>
		{
			Make<Scr_GameData>("GameData");
			var lobby = Make<Connect_Lobby>("Lobby");
			lobby.inputName = Make<InputField>("inputName");
			lobby.panel_connecting = Make("panel_connecting");
			lobby.text_connecting = Make<Text>("text_connecting", lobby.panel_connecting.transform);
			lobby.txt_status = Make<Text>("txt_status");
			lobby.dropboxSV = Make<Dropdown>("dropboxSV");
			lobby.dropboxSV.captionText = Make<Text>("caption", lobby.dropboxSV.transform);
		};
		Application.scenes["room_game"] = () =>
		{
			MainCamera();
			Make<ConnectAndJoinRandom>("Game");
			Make<Control_Map>("Map");
			Make("BoxMapp").tag = "BoxMapp";
		};
		Application.scenes["room_craft"] = () =>
		{
			var data = Make<Scr_GameData>("GameData");
			data.itemBox.AddRange(items.Take(2));
			data.itemJet.Add(items[2]);
			data.itemGun.Add(items[3]);
			data.itemArmor.Add(items[4]);
			var hero = Car("Car", null).transform;
			MainCamera().target = hero;
			var car1 = Make("Car1");
			// Car1 is an inactive layout: hero at the centre, box1 to the left and right, jet
			// below and gun above, as unsprited children named after the parts.
			car1.active = false;
			foreach (var (part, x, y) in new[] { ("hero", 0, 0), ("box1", -1, 0), ("box1", 1, 0), ("jet", 0, -1), ("gun", 0, 1) })
				Make(part, car1.transform, x, y);
			var area = Make("area");
			area.layer = AreaLayer;
			area.AddComponent<BoxCollider2D>().size = new Vector2(9, 9);
			var craft = Make<Scr_InventoryCraft>("Craft");
			craft.hero = hero;
			craft.Car1 = car1.transform;
			craft.draggingGameObject = Make("cursor", sprite: "cursor");
			craft.help = Make("help");
			craft.slider_point = Make<Slider>("slider_point");
			craft.txt_point = Make<Text>("txt_point");
			craft.tranform_inven = Make("inventory").transform;
			craft.layerBox = 1 << PartsLayer;
			var mobile = Make<Scr_Mobile_Tud>("panel_mobi");
			craft.panel_mobi = mobile.gameObject;
			mobile.layer = 1 << AreaLayer;
			mobile.layerBox = 1 << PartsLayer;
			mobile.img_showitem = Make<Image>("img_showitem");
			mobile.img_showitem2 = Make<Image>("img_showitem2");
		};
		Application.LoadLevel("room_name");
		Application.Frame();
	}

	// Runs one typed command, then a frame, and returns the screen.
	public static string Run(string line)
	{
		// The line splits into at most two pieces, so the argument keeps its spaces: "type red
		// car" gives arg "red car", and a bare word gets an empty arg.
		var words = line.Split(' ', 2);
		var arg = words.Length > 1 ? words[1] : "";
		try
		{
			switch (words[0])
			{
				case "wait":
					// The frame count is round(seconds / deltaTime), recomputed on each pass; with
					// a deltaTime of 0.02, "wait 1" runs 50 frames, and Run adds one more.
					for (int f = 0; f < Math.Round(float.Parse(arg) / Time.deltaTime); f++) Application.Frame();
					break;
				case "type":
					Object.FindObjectsOfType<InputField>()[0].text = arg;
					break;
				case "drag":
					var xy = arg.Split(' ').Select(float.Parse).ToArray();
					// A press followed by a drag to the given screen x and y, which are the two
					// events a touch sends to the panel.
					Scr_Mobile_Tud.In.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
					Scr_Mobile_Tud.In.OnDrag(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(xy[0], xy[1]) });
					break;
				case "item":
					Scr_InventoryCraft.In.tranform_inven.GetChild(int.Parse(arg)).GetComponent<ScrBtnBox>().btnSelect();
					break;
				case "pause":
					// Sends OnApplicationPause(true) to every object, as Unity does when the app
					// goes to the background.
					foreach (var g in Object.FindObjectsOfType<GameObject>()) g.SendMessage("OnApplicationPause", true);
					break;
				default:
					Press(words[0], arg);
					break;
			}
		}
		catch (Exception e)
		{
			// Invoke wraps a method's exception in a TargetInvocationException, so the inner
			// exception's message is shown; no frame runs after a failure.
			return "cannot " + line + " here: " + (e.InnerException ?? e).Message + "\n";
		}
		Application.Frame();
		return Screen();
	}

	// Presses the button wired to a public method of the scene's scripts, with its number, or with the scene's dropdown set to it.
	static void Press(string method, string arg)
	{
		// Takes the first script, in FindObjectsOfType order, that has a public method of that
		// name; First throws when none has one, and Run reports it.
		var (script, m) = Object.FindObjectsOfType<MonoBehaviour>().Select(s => (s, s.GetType().GetMethod(method))).First(found => found.Item2 != null);
		var p = m.GetParameters();
		// Only the first parameter is filled. A method with none gets nothing. A Dropdown
		// parameter gets the scene's first dropdown with its value set to the number. Any other
		// parameter gets the text converted to its type, e.g. "3" to int 3.
		if (p.Length == 0) m.Invoke(script, null);
		else if (p[0].ParameterType == typeof(Dropdown))
		{
			var dropdown = Object.FindObjectsOfType<Dropdown>()[0];
			dropdown.value = int.Parse(arg);
			m.Invoke(script, new object[] { dropdown });
		}
		else m.Invoke(script, new[] { Convert.ChangeType(arg, p[0].ParameterType) });
	}

	public static string Screen()
	{
		var s = new StringBuilder($"== {Application.loadedLevelName}: {PhotonNetwork.connectionStateDetailed} {PhotonNetwork.region} as {PhotonNetwork.player.NickName}, ads {PlayerPrefs.GetInt("ads")}");
		if (PhotonNetwork.inRoom) s.Append($", room of {PhotonNetwork.room.players.Count}/{PhotonNetwork.room.MaxPlayers}, master: {PhotonNetwork.isMasterClient}");
		s.AppendLine($"; camera {Camera.main?.transform.position}");
		foreach (var f in Object.FindObjectsOfType<InputField>()) s.AppendLine($"  {f.name}: {f.text}");
		foreach (var t in Object.FindObjectsOfType<Text>()) s.AppendLine($"  {t.name}: {t.text}");
		foreach (var l in Object.FindObjectsOfType<Slider>()) s.AppendLine($"  {l.name}: {l.value:F2}");
		foreach (var i in Object.FindObjectsOfType<Image>()) s.AppendLine($"  image {i.name}: {i.sprite?.name}");
		// Renderers are grouped by name, and a group of more than five prints as one count line,
		// e.g. eight BoxI as "BoxI x8"; smaller groups list each renderer's position and z angle.
		foreach (var same in Object.FindObjectsOfType<SpriteRenderer>().GroupBy(r => r.name))
			if (same.Count() > 5) s.AppendLine($"  {same.Key} x{same.Count()}");
			else foreach (var r in same) s.AppendLine($"  {r.name} at {r.transform.position}, angle {r.transform.eulerAngles.z}");
		return s.ToString();
	}
}
