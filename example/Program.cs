// The host: does the part of the engine's loop, the two scenes and Mirror's network manager.
// Builds the menu (build index 0) and the level (build index 1) from the scripts, reads one frame
// of input a line and prints the log and what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Mirror;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Nothing is assigned to fields before the menu loads, so the order of steps in Run does the
/// setup.
/// </summary>
public static class Program
{
	/// <summary>
	/// Button object name to the message sent to it on "click": "click Start" sends "Scene1" to the
	/// Start object. The same keys decide which names "hover" accepts.
	/// </summary>
	private static readonly Dictionary<string, string> clicks = new Dictionary<string, string> { ["Start"] = "Scene1", ["Exit"] = "exitgame" };

	/// <summary>
	/// Input word to axis or button name and value. Play strips a "2:" prefix first, so "2:left"
	/// also gives ("Horizontal", -1).
	/// </summary>
	private static readonly Dictionary<string, (string, float)> keys = new Dictionary<string, (string, float)>
	{
		["left"] = ("Horizontal", -1f),
		["right"] = ("Horizontal", 1f),
		["jump"] = ("Jump", 1f),
		["fire"] = ("Fire1", 1f),
	};

	/// <summary>
	/// Joined players in join order. BuildLevel empties it, and Screen prints it in this order.
	/// </summary>
	private static readonly List<PlayerController> players = new List<PlayerController>();

	/// <summary>
	/// Filled by BuildLevel. Join only runs once NetworkServer.active is set, and that also happens
	/// only in BuildLevel.
	/// </summary>
	private static Transform[] spawnPoints;

	public static void Main()
	{
		Run(Console.In);
	}

	public static void Run(TextReader input)
	{
		// Screen's {1:F2} then always prints a dot, as in "(0.00, 1.00)".
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Everything here is static, so each call resets it. That lets tests call Run several
		// times in one process.
		Time.time = 0f;
		Time.timeScale = 1f;
		Application.isQuitting = false;
		NetworkServer.active = NetworkClient.active = false;
		SceneManager.builders[0] = BuildMenu;
		SceneManager.builders[1] = BuildLevel;
		SceneManager.LoadScene(0);
		string line;
		// isQuitting is checked before the next line is read. The frame that quits still steps and
		// prints, and input after it is never read.
		for (int frame = 1; !Application.isQuitting && (line = input.ReadLine()) != null; frame++)
		{
			// Input is set before Engine.Step, so this frame's FixedUpdate and Update already see
			// it.
			Play(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			Engine.Step();
			Console.WriteLine(Screen(frame));
		}
	}

	/// <summary>Carries out one frame's words and sets each client's keys.</summary>
	private static void Play(string[] words)
	{
		// Key maps per client: index 0 for plain words, index 1 for words prefixed "2:".
		Dictionary<string, float>[] clients = { new Dictionary<string, float>(), new Dictionary<string, float>() };
		List<string> ignored = new List<string>();
		for (int i = 0; i < words.Length; i++)
		{
			int client = words[i].StartsWith("2:") ? 1 : 0;
			// "click" takes the next word only if it names a button. "click Foo" leaves both words
			// to fall through, and both end up ignored.
			if ((words[i] == "click" || words[i] == "hover") && i + 1 < words.Length && clicks.ContainsKey(words[i + 1]))
			{
				// Once the level has loaded, the menu buttons are gone and Find gives null, so
				// nothing is sent.
				GameObject.Find(words[i + 1])?.SendMessage(words[i] == "click" ? clicks[words[i + 1]] : "OnMouseOver");
				i++;
			}
			else if (words[i] == "join" && NetworkServer.active)
			{
				Join();
			}
			else if (words[i].Substring(2 * client) == "leave" && players.Find(p => p.id == client + 1) is PlayerController leaving)
			{
				players.Remove(leaving);
				leaving.gameObject.SendMessage("OnStopClient");
				UnityEngine.Object.Destroy(leaving.gameObject);
			}
			else if (keys.TryGetValue(words[i].Substring(2 * client), out (string name, float value) key))
			{
				// A later word overrides an earlier one on the same axis: "left right" leaves
				// Horizontal at 1.
				clients[client][key.name] = key.value;
			}
			else
			{
				ignored.Add(words[i]);
			}
		}
		if (ignored.Count > 0)
		{
			Console.WriteLine("ignored: " + string.Join(" ", ignored));
		}
		// Both tables are rebuilt every frame, so a key holds only for the frame whose line names
		// it.
		Input.ofAll.Clear();
		Input.ofObject.Clear();
		// The client-2 map is merged last, so it wins in ofAll when both clients set the same
		// name.
		foreach (KeyValuePair<string, float> pressed in clients.SelectMany(c => c))
		{
			Input.ofAll[pressed.Key] = pressed.Value;
		}
		foreach (PlayerController player in players)
		{
			// A player with an id other than 1 or 2 gets an empty map, so it reads no keys.
			// Objects that are not players read ofAll.
			Input.ofObject[player.gameObject] = player.id == 1 || player.id == 2 ? clients[player.id - 1] : new Dictionary<string, float>();
		}
	}

	/// <summary>A client joins: its player object, started as Mirror starts it.</summary>
	private static void Join()
	{
		// Name and spawn point come from the join count until the controller has an id. The third
		// join uses spawnPoints[2 % 2], which is Spawn 1.
		GameObject player = new GameObject("Player " + (players.Count + 1));
		player.transform.position = spawnPoints[players.Count % spawnPoints.Length].position;
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<Animator>();
		player.AddComponent<CapsuleCollider2D>().size = new Vector2(0.8f, 1f);
		player.AddComponent<NetworkAnimator>();
		PlayerController controller = player.AddComponent<PlayerController>();
		Set(controller, "speed", 300f);
		Set(controller, "jumpForce", 8f);
		// Every joined player is marked local, so each one takes its own client's keys.
		controller.isLocalPlayer = true;
		players.Add(controller);
		player.SendMessage("OnStartClient");
		// An id of 0 keeps the count-based name and position.
		if (controller.id > 0)
		{
			// The player takes its slot's name and spawn point.
			player.name = "Player " + controller.id;
			player.transform.position = spawnPoints[controller.id - 1].position;
		}
	}

	private static string Screen(int frame)
	{
		// Produces e.g. "Player 1 (0.12, 1.00) right isRunning". A negative scale x prints "left",
		// and a negative scale y adds " upside-down".
		IEnumerable<string> parts = players.Select(p => string.Format("{0} ({1:F2}, {2:F2}) {3}{4}{5}", p.gameObject.name, p.transform.position.x, p.transform.position.y,
			p.transform.localScale.x < 0f ? "left" : "right", p.transform.localScale.y < 0f ? " upside-down" : "",
			string.Concat(new[] { "isRunning", "isJumping", "isFalling" }.Where(p.GetComponent<Animator>().GetBool).Select(b => " " + b))));
		// Only the parallax layer objects carry a Renderer, printed as e.g. "WG 1 0.600".
		parts = parts.Concat(Engine.scene.Where(o => o.GetComponent<Renderer>() != null).Select(o => $"{o.name} {o.GetComponent<Renderer>().material.mainTextureOffset.x:F3}"));
		return $"frame {frame}: " + string.Join(" | ", Time.timeScale == 0f ? parts.Append("frozen") : parts);
	}

	private static void BuildMenu()
	{
		// The camera sits at x = 10, which is what the menu test's offset 10 × moveSpeed relies
		// on.
		Transform camera = At("Main Camera", 10f, 0f).transform;
		ParallaxEffect background = At("Background", 0f, 0f).AddComponent<ParallaxEffect>();
		Set(background, "targetToFollow", camera);
		Set(background, "quadScrollers", new[] { Layer("Background 1", 0.1f, 0.02f), Layer("Background 2", 0.2f, 0.05f) });
		Button<StartGameButton>("Start");
		Button<ExitButton>("Exit");
	}

	/// <summary>Loading the level starts Mirror in host mode.</summary>
	private static void BuildLevel()
	{
		// Host mode: with both flags set, "join" is accepted and commands and RPCs run in process.
		NetworkServer.active = NetworkClient.active = true;
		players.Clear();
		// The floor's top is at y = 0 and the ceiling's bottom at y = 8. The wall spans x 14 to
		// 15, and the spikes trigger sits at x = -6 on the "Danger" layer.
		Box("Floor", 10f, -0.5f, 40f, 1f, "Ground", false);
		Box("Ceiling", 10f, 8.5f, 40f, 1f, "Ground", false);
		Box("Wall", 14.5f, 4f, 1f, 8f, "Default", false);
		Box("Spikes", -6f, 0.5f, 1f, 1f, "Danger", true);
		// Spawn 1 stands on the floor and Spawn 2 hangs just under the ceiling.
		spawnPoints = new[] { At("Spawn 1", 0f, 1f).transform, At("Spawn 2", 0f, 7f).transform };
		// One PlayerInfo per spawn point, with IDs 1 and 2 and controllers named "Player 1" and
		// "Player 2".
		Set(At("PlayersManager", 0f, 0f).AddComponent<PlayersManager>(), "playerInfos", spawnPoints.Select((point, i) => new PlayersManager.PlayerInfo
		{
			ID = i + 1,
			animator = new RuntimeAnimatorController { name = "Player " + (i + 1) },
			spawnPoint = point,
		}).ToArray());
		On(At("LevelManager", 0f, 0f).AddComponent<LevelManager>(), "OnFinish", "level: finished");
		Set(At("WG", 0f, 0f).AddComponent<ParalaxScroll>(), "quadScrollers", new[] { Layer("WG 1", 0f, 50f) });
		Set(At("BG", 0f, 0f).AddComponent<ParalaxScroll>(), "quadScrollers", new[] { Layer("BG 1", 0.5f, 20f) });
		// The lever trigger spans x 3.5 to 4.5 at floor level. The crate spans x 7.5 to 8.5 under
		// the ceiling, within reach of player 2 only.
		Lever lever = Box("Lever", 4f, 0.5f, 1f, 1f, "Default", true).AddComponent<Lever>();
		On(lever, "onEnable", "lever: on");
		On(lever, "onDisable", "lever: off");
		Destructables crate = Box("Crate", 8f, 7.5f, 1f, 1f, "Default", true).AddComponent<Destructables>();
		On(crate, "onEnter", "crate: enter");
		On(crate, "onExit", "crate: exit");
		On(crate, "onInteract", "crate: broken");
		Box("Door", 13f, 4f, 2f, 8f, "Default", true).AddComponent<Door>();
	}

	private static GameObject At(string name, float x, float y)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.position = new Vector3(x, y, 0f);
		return gameObject;
	}

	private static GameObject Box(string name, float x, float y, float width, float height, string layer, bool isTrigger)
	{
		GameObject box = At(name, x, y);
		// In these stubs an unknown layer name is added on first use rather than rejected.
		box.layer = LayerMask.NameToLayer(layer);
		BoxCollider2D collider = box.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(width, height);
		collider.isTrigger = isTrigger;
		return box;
	}

	private static ParallaxEffect.QuadScroller Layer(string name, float moveSpeed, float scrollSpeed)
	{
		// Each layer gets its own object, whose name is the one Screen prints.
		return new ParallaxEffect.QuadScroller { SourceRenderer = At(name, 0f, 0f).AddComponent<Renderer>(), moveSpeed = moveSpeed, scrollSpeed = scrollSpeed };
	}

	private static void Button<T>(string name) where T : Component, new()
	{
		GameObject button = At(name, 0f, 0f);
		button.AddComponent<T>();
		HoverSounds sounds = button.AddComponent<HoverSounds>();
		sounds.source = button.AddComponent<AudioSource>();
		// The clip's name gives log lines such as "Start: plays hover".
		sounds.hoverSound = new AudioClip { name = "hover" };
	}

	/// <summary>Sets a serialized field, as the scene does.</summary>
	private static void Set(object target, string field, object value)
	{
		// If the field name matches nothing, Field returns null and this line throws.
		Field(target, field).SetValue(target, value);
	}

	/// <summary>Adds a listener that logs the line to a UnityEvent field, as the scene does.</summary>
	private static void On(object target, string field, string line)
	{
		((UnityEvent)Field(target, field).GetValue(target)).AddListener(() => Debug.Log(line));
	}

	private static FieldInfo Field(object target, string name)
	{
		// A private field declared on a base class is not found with these flags.
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}
}
