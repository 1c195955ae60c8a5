// The host: does the engine's part for one level of the game. It builds the scene that the scripts
// look up and bind, runs the frames and delivers the player's typed actions.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Rebuilt by each Load; read it again after any scene change.
	/// </summary>
	public static GamePlay game;
	/// <summary>
	/// Set by Start; later loads such as Retry or Next build the same count.
	/// </summary>
	static int areas;

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "car1", args.Length > 1 ? args[1] : "Level1", args.Length > 2 ? int.Parse(args[2]) : 4);
		PrintScreen();
		// Ends when input ends or when Act reports a menu scene; no screen is printed after that
		// line.
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Console.WriteLine("> " + line);
			if (!Act(line))
				return;
			PrintScreen();
		}
	}

	// As the car-selection menu and the loader would: the chosen car, the build order, the level.
	public static void Start(string car, string level, int areaCount)
	{
		PlayerPrefs.SetString("Carname", car);
		// Menus first, then Level1..Level20 at indices 2..21, so Level3 is index 4.
		Application.levels = new[] { "MainMenu", "LevelSelection" }.Concat(Enumerable.Range(1, 20).Select(i => "Level" + i)).ToArray();
		areas = areaCount;
		Load(level);
	}

	static void Load(string level)
	{
		// Cleared first so that the next Act sees only requests made after this load.
		Application.levelAsked = null;
		Application.loadedLevel = Array.IndexOf(Application.levels, level);
		Engine.Clear();
		Build();
		// One frame runs now, so the active scripts' Start has run before the first print or
		// command.
		Engine.Frame();
	}

	/// <summary>
	/// The parent is set before the position, so x, y and z are world coordinates.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject made = new GameObject(name);
		made.transform.parent = parent;
		made.transform.position = new Vector3(x, y, z);
		return made;
	}

	// The level's scene: only what the scripts find, bind or index; blank placeholders for the art.
	static void Build()
	{
		GameObject spawn = Make("SpawnPoint");
		game = spawn.AddComponent<GamePlay>();
		// Index 0 is the auto camera and index 1 the manual one, matching the scripts added below.
		game.cam_ = new[] { Make("Camera Auto"), Make("Camera Manual") };
		foreach (GameObject cam in game.cam_)
		{
			cam.AddComponent<Camera>();
			cam.AddComponent<AudioListener>();
		}
		game.cam_[0].AddComponent<PlayerCameraATM>();
		game.cam_[1].AddComponent<PlayerCamera>();
		// Eight panels. The tests read them as 0 level complete, 1 failed, 2 game finished, 3
		// paused, 4 time up, 5 and 7 driving, and 6 countdown.
		game.UI = Enumerable.Range(0, 8).Select(i => Make("UI" + i)).ToArray();
		Make("Countdown", game.UI[6].transform).AddComponent<Text>();
		// Panels 0, 1, 2 and 4 each get a score_txt. Find returns the first active one, so only
		// the shown panel's score is read.
		foreach (int i in new[] { 0, 1, 2, 4 })
			Make("score_txt", game.UI[i].transform).AddComponent<Text>();
		foreach (string name in new[] { "CAM", "Target_txt", "P_txt", "Distance_mesh", "Timer" })
			Make(name, game.UI[5].transform).AddComponent<Text>();
		// This works only because UI5 is still active while Build runs.
		GameObject.Find("Timer").AddComponent<timer>();
		Make("CollisionSprite", game.UI[7].transform).AddComponent<Image>();

		game.parkingArea = new GameObject[areas];
		for (int i = 0; i < areas; i++)
		{
			// Areas alternate between x = 10 and x = -10 and lie 40 apart on z, so i = 2 is
			// ParkingArea3 at (10, 0, 120).
			GameObject area = game.parkingArea[i] = Make("ParkingArea" + (i + 1), null, i % 2 == 0 ? 10 : -10, 0, 40 * (i + 1));
			Make("Ground", area.transform).AddComponent<Renderer>();
			Make("Lines", area.transform);
			Make("Sign", area.transform);
			area.AddComponent<Collider>();
			area.AddComponent<ParkingTrigger>();
		}
		GameObject explosion = Make("explosion_asteroid");
		explosion.SetActive(false);
		game.Players = new[] { Make("car1"), Make("car2") };
		foreach (GameObject car in game.Players)
		{
			car.AddComponent<Rigidbody>();
			car.AddComponent<Animation>();
			car.AddComponent<Collider>();
			car.AddComponent<CarGameplay>().partical_prefab = explosion;
		}
		game.arrow = Make("arrow", spawn.transform);
		game.shadow = Make("shadow");
		Make("Mesh_0675");
		GameObject height = Make("Height_Limit", null, 0, 6, 60);
		height.tag = "Height_Limit";
		height.transform.eulerAngles = new Vector3(0, 90, 0);
		height.AddComponent<Collider>();
		Make("Obstacle", null, 5, 0, 20).tag = "Collision";
	}

	// Does what one typed line says; false when a scene outside this project was asked for.
	public static bool Act(string line)
	{
		// Repeated spaces are dropped, so a blank line hits the null case.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		GameObject car = ParkingTrigger.PlayerCar;
		switch (word.FirstOrDefault())
		{
			case null:
				break;
			case "wait":
				Engine.Run(Number(word[1]));
				break;
			case "drive":
				// No frame runs here; the scripts see the new place on the next wait.
				car.transform.position = new Vector3(Number(word[1]), 0, Number(word[2]));
				break;
			case "park":
				// Takes the first active area, puts the car on it and delivers the trigger entry
				// that physics would. With no active area nothing happens.
				GameObject area = game.parkingArea.FirstOrDefault(a => a.activeInHierarchy);
				if (area != null)
				{
					car.transform.position = area.transform.position;
					area.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
				}
				break;
			case "crash":
				Hit(car, GameObject.Find("Obstacle"));
				break;
			case "enemy":
				Hit(car, new GameObject("Enemy") { tag = "Enemy" });
				break;
			case "roll":
				Vector3 angles = car.transform.eulerAngles;
				// Only the z angle changes, and the setter wraps it, so roll -60 stores 300.
				car.transform.eulerAngles = new Vector3(angles.x, angles.y, Number(word[1]));
				break;
			case "height":
				car.SendMessage("OnTriggerEnter", GameObject.Find("Height_Limit").GetComponent<Collider>());
				break;
			default:
				// Any other word is looked up as a public parameterless GamePlay method of that
				// exact name and called, as a button would call it. Exceptions it throws are
				// printed, not thrown.
				MethodInfo button = typeof(GamePlay).GetMethod(word[0], Type.EmptyTypes);
				if (button == null)
					Console.WriteLine("Unknown line: " + line);
				else
					try { button.Invoke(game, null); }
					catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
				break;
		}
		// Handled after the line: a menu ends the session, and any other level is built at once.
		string asked = Application.levelAsked;
		if (asked == "MainMenu" || asked == "LevelSelection")
		{
			Console.WriteLine("Scene asked for: " + asked + " (not part of this project)");
			return false;
		}
		if (asked != null)
			Load(asked);
		return true;
	}

	/// <summary>
	/// Invariant culture, so 2.5 parses the same in every locale.
	/// </summary>
	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	/// <summary>
	/// Stands for a physics contact: one contact point, at the car's own position.
	/// </summary>
	static void Hit(GameObject car, GameObject other) =>
		car.SendMessage("OnCollisionEnter", new Collision { gameObject = other, contacts = new[] { new ContactPoint { point = car.transform.position } } });

	public static void PrintScreen()
	{
		Console.WriteLine("UI: " + string.Join(" ", Enumerable.Range(0, game.UI.Length).Where(i => game.UI[i].activeInHierarchy)));
		foreach (GameObject shown in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<Text>() != null))
			Console.WriteLine(shown.name + ": " + shown.GetComponent<Text>().text);
		Console.WriteLine("car: " + ParkingTrigger.PlayerCar.transform.position);
		// First throws when neither camera is enabled.
		GameObject cam = game.cam_.First(c => c.GetComponent<Camera>().enabled);
		Console.WriteLine("camera: " + cam.name + " at " + cam.transform.position);
	}
}
