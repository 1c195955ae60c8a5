/*
 * Plays levels through Host lines and checks the panels, Text contents, car state, PlayerPrefs,
 * Social.reported, MasterAudio volumes and the captured console. The constructor resets the
 * statics that outlive a test and redirects Console, so Count can tally printed lines. Finish
 * waits out the countdown and then parks in every area in turn. Host.game is read again each time
 * because every load replaces it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's scene is global: one test at a time, each on a level of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays through the example's host, as the program joins the game's scripts.
public class GameTests
{
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// xUnit makes a new instance for each test, but these statics persist across tests, so
		// each one is reset here.
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		Social.localUser.authenticated = false;
		Social.reported.Clear();
		Console.SetOut(output);
	}

	static GameObject Car => ParkingTrigger.PlayerCar;
	static int[] Shown => Enumerable.Range(0, Host.game.UI.Length).Where(i => Host.game.UI[i].activeInHierarchy).ToArray();
	/// <summary>
	/// Find gives the first active object of that name and null for a hidden one, so this throws if
	/// the name is not shown.
	/// </summary>
	static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
	int Count(string text) => output.ToString().Split('\n').Count(line => line.Contains(text));

	static void Do(params string[] lines)
	{
		foreach (string line in lines)
			Host.Act(line);
	}

	static void Play(string car, string level, int areas, params string[] lines)
	{
		Host.Start(car, level, areas);
		Do(lines);
	}

	static void Finish(string car, string level, int areas)
	{
		// wait 5 covers the four one-second countdown steps. wait 2.5 after each park outlasts the
		// two-second stop.
		Play(car, level, areas, "wait 5");
		for (int i = 0; i < areas; i++)
			Do("park", "wait 2.5");
	}

	[Fact]
	public void StartCountsDownThenShowsTheDrivingScreen()
	{
		PlayerPrefs.SetFloat("VolumeLevel", 0.5f);
		PlayerPrefs.SetFloat("SFXVolumeLevel", 0.25f);
		Play("car2", "Level3", 3, "wait 0.5");
		Assert.Equal(new[] { 6 }, Shown);
		// The timer is still full because it does not count while GameStart is false during the
		// countdown.
		Assert.Equal(150, timer.timeLeft);
		Assert.Equal((0.5f, 0.25f), (MasterAudio.PlaylistMasterVolume, MasterAudio.MasterVolumeLevel));
		Assert.Equal(1, Count("HandleInterstitialLoaded"));
		foreach (string count in new[] { "3", "2", "1", "GO!" })
		{
			Assert.Equal(count, Text("Countdown"));
			Do("wait 1");
		}
		Assert.Equal(new[] { 5, 7 }, Shown);
		Assert.Null(GameObject.Find("car1"));
		Assert.Same(GameObject.Find("car2"), Car);
		Assert.False(Car.rigidbody.isKinematic);
		Assert.Equal("Targe : 40 $", Text("Target_txt"));
		Assert.Equal("0  /  P : 3", Text("P_txt"));
		Assert.Equal("Camera Auto", Text("CAM"));
		Assert.Equal(new[] { true, false, false }, Host.game.parkingArea.Select(a => a.activeSelf));
	}

	[Fact]
	public void ArrowAndDistanceGuideToTheActiveArea()
	{
		Play("car1", "Level1", 2, "wait 5", "drive 0 0", "wait 0.1");
		// The car at (0, 0, 0) is about 41.2 from the first area at (10, 0, 40), shown as 0.04 Km.
		// atan2(10, 40) gives the 14.04-degree yaw.
		Assert.Equal("Distance 0.04 Km", Text("Distance_mesh"));
		Assert.Equal(14.04, Host.game.arrow.transform.eulerAngles.y, 2);
		Do("drive 20 40", "wait 0.1");
		// From the car at (20, 0, 40) the area lies 10 away along -x, giving 0.01 Km and a yaw of
		// -90, wrapped to 270.
		Assert.Equal("Distance 0.01 Km", Text("Distance_mesh"));
		Assert.Equal(270, Host.game.arrow.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void ParkingPicksUpThenDropsTheCustomer()
	{
		Play("car1", "Level1", 3, "wait 5", "park");
		// The first park hides area 1 and shows area 2. The pickup holds the car kinematic with
		// Mesh_0675 shown for two seconds.
		Assert.Equal(new[] { false, true, false }, Host.game.parkingArea.Select(a => a.activeSelf));
		Assert.NotNull(GameObject.Find("Mesh_0675"));
		Assert.True(Car.rigidbody.isKinematic);
		Assert.True(Car.animation.IsPlaying("Car_1_2"));
		Assert.Equal("Pickup Coustumer", Text("Target_txt"));
		Assert.Equal("30  /  P : 2", Text("P_txt"));
		Do("wait 2");
		Assert.Null(GameObject.Find("Mesh_0675"));
		Assert.False(Car.rigidbody.isKinematic);
		Do("park");
		Assert.True(Car.animation.IsPlaying("Car_1_1"));
		Assert.Equal("Drop Coustumer", Text("Target_txt"));
		// P_txt shows the money, then the areas left: 3 falls to 2, then to 1.
		Assert.Equal("30  /  P : 1", Text("P_txt"));
		Assert.Equal(new[] { false, false, true }, Host.game.parkingArea.Select(a => a.activeSelf));
	}

	[Fact]
	public void TheLastAreaWithTheTargetCompletesTheLevel()
	{
		PlayerPrefs.SetInt("TotalScore", 100000);
		Social.localUser.authenticated = true;
		Finish("car1", "Level1", 2);
		Assert.Equal(new[] { 0 }, Shown);
		Assert.Equal("Earn : 30 $", Text("score_txt"));
		// The 30 earned is added to TotalScore, so 100000 becomes 100030.
		Assert.Equal(100030, PlayerPrefs.GetInt("TotalScore"));
		Assert.Equal(1, PlayerPrefs.GetInt("Car1Level"));
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_3" }, Social.reported);
	}

	[Fact]
	public void ProgressCountsOnlyForTheNewestUnlockedLevel()
	{
		PlayerPrefs.SetInt("Car2Level", 3);
		Finish("car2", "Level1", 2);
		Assert.Equal(new[] { 0 }, Shown);
		// Finishing Level1 leaves Car2Level at 3. It rises to 4 only when Level4 is finished, and
		// Car1Level stays 0.
		Assert.Equal(3, PlayerPrefs.GetInt("Car2Level"));
		Finish("car2", "Level4", 4);
		Assert.Equal(4, PlayerPrefs.GetInt("Car2Level"));
		Assert.Equal(0, PlayerPrefs.GetInt("Car1Level"));
	}

	[Fact]
	public void Level20EndsOnTheGameFinishedPanelAndNothingIsReportedSignedOut()
	{
		PlayerPrefs.SetInt("TotalScore", 100000);
		Finish("car1", "Level20", 8);
		Assert.Equal(new[] { 2 }, Shown);
		// Eight areas earn 120, just as two earn 30 elsewhere: 15 per area.
		Assert.Equal("Earn : 120 $", Text("score_txt"));
		Assert.Empty(Social.reported);
	}

	[Fact]
	public void MoneyBelowTheTargetAfterTheLastAreaFails()
	{
		Finish("car1", "Level3", 2);
		// Level3's target is 40 and only 30 was earned, so the failed panel shows, yet TotalScore
		// still gains the 30.
		Assert.Equal(new[] { 1 }, Shown);
		Assert.Equal("Earn : 30 $", Text("score_txt"));
		Assert.Equal(30, PlayerPrefs.GetInt("TotalScore"));
		Assert.True(Car.rigidbody.isKinematic);
	}

	[Fact]
	public void ARollFailsOnlyBetween40And280AndOnce()
	{
		// -60 wraps to 300, outside 40..280, so nothing happens. 90 is inside the range and fails
		// the level, and a further frame adds no second 30.
		Play("car1", "Level1", 3, "wait 5", "park", "wait 2.5", "roll -60", "wait 0.1");
		Assert.Equal(new[] { 5, 7 }, Shown);
		Do("roll 90", "wait 0.1");
		Assert.Equal(new[] { 1 }, Shown);
		Do("wait 0.1");
		Assert.Equal(30, PlayerPrefs.GetInt("TotalScore"));
	}

	[Fact]
	public void AnEnemyVanishesAtOnceAndFailsTheLevelLaterWithEarningsNotBelowZero()
	{
		// The crash costs 5 before the enemy hit. The failure comes 1.4 to 1.6 seconds later, with
		// the -5 shown as 0.
		Play("car1", "Level1", 2, "wait 5", "crash", "enemy");
		Assert.Null(GameObject.Find("Enemy"));
		Do("wait 1.4");
		Assert.Equal(new[] { 5, 7 }, Shown);
		Do("wait 0.2");
		Assert.Equal(new[] { 1 }, Shown);
		Assert.Equal("Earn : 0 $", Text("score_txt"));
		Assert.Equal(0, PlayerPrefs.GetInt("TotalScore"));
	}

	[Fact]
	public void CrashExplodesOnceVibratesAndCostsFive()
	{
		Play("car1", "Level1", 2, "wait 5", "drive 3 4", "crash");
		Image sprite = GameObject.Find("CollisionSprite").GetComponent<Image>();
		Assert.Equal(new Vector3(3, 0, 4), GameObject.Find("explosion_asteroid(Clone)").transform.position);
		Assert.Equal(1, Count("The device vibrates"));
		Assert.Equal("-5  /  P : 2", Text("P_txt"));
		Assert.True(sprite.enabled);
		Do("wait 1.6");
		Assert.False(sprite.enabled);
		Do("wait 0.5");
		Assert.Null(GameObject.Find("explosion_asteroid(Clone)"));
		// A second Obstacle hit, with three zeroed contacts, adds no new explosion copy.
		Car.SendMessage("OnCollisionEnter", new Collision { gameObject = GameObject.Find("Obstacle"), contacts = new ContactPoint[3] });
		Assert.Equal(1, Engine.objects.Count(o => o.name == "explosion_asteroid(Clone)"));
	}

	[Fact]
	public void ResetPutsTheCarAboveTheRespawnPointUntilTheLevelEnds()
	{
		Play("car1", "Level1", 2, "wait 5", "height", "drive 30 30", "roll 20");
		Car.rigidbody.velocity = new Vector3(1, 2, 3);
		Do("carReset");
		Assert.Equal(6, GamePlay.heightLimit);
		Assert.Same(GameObject.Find("Height_Limit"), GamePlay.respawnObject);
		// Height_Limit sits at (0, 6, 60), turned 90 on y. The reset puts the car at (0, 8, 60)
		// with yaw 270 and zero velocity.
		Assert.Equal(new Vector3(0, 8, 60), Car.transform.position);
		Assert.Equal(new Vector3(0, 270, 0), Car.transform.eulerAngles);
		Assert.Equal(Vector3.zero, Car.rigidbody.velocity);
		// After the enemy hit and two seconds the level has failed, so carReset leaves the car
		// where drive put it.
		Do("enemy", "wait 2", "drive 30 30", "carReset");
		Assert.Equal(new Vector3(30, 0, 30), Car.transform.position);
	}

	[Fact]
	public void TimeUpEndsTheLevelOnce()
	{
		Play("car1", "Level1", 2, "wait 5");
		Assert.Equal("89", Text("Timer"));
		Do("wait 88");
		Assert.Equal("1", Text("Timer"));
		Do("wait 2");
		Assert.Equal(new[] { 4 }, Shown);
		Assert.Equal("Earn : 0 $", Text("score_txt"));
		Do("wait 1");
		// The timer stays at zero for more frames, yet Timeup is printed once.
		Assert.Equal(1, Count("Timeup"));
	}

	[Fact]
	public void PauseStopsTimeUntilResume()
	{
		Play("car1", "Level1", 2, "wait 5", "park", "Pause", "wait 3");
		// With timeScale 0 each frame's deltaTime is 0, so neither the timer nor the pickup's two
		// seconds advance.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new[] { 3 }, Shown);
		Assert.NotNull(GameObject.Find("Mesh_0675"));
		Do("Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(new[] { 5, 7 }, Shown);
		Assert.Equal("89", Text("Timer"));
		Assert.Equal(2, Count("HandleInterstitialLoaded"));
		Do("wait 2.1");
		Assert.Null(GameObject.Find("Mesh_0675"));
	}

	[Fact]
	public void SceneButtonsLoadTheirScenes()
	{
		Play("car1", "Level1", 2, "wait 5", "Pause");
		GamePlay first = Host.game;
		Assert.True(Host.Act("Retry"));
		Assert.NotSame(first, Host.game);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(new[] { 6 }, Shown);
		Assert.True(Host.Act("Next"));
		Do("wait 5");
		// Next moved on to Level2, whose target is 20.
		Assert.Equal("Targe : 20 $", Text("Target_txt"));
		Assert.False(Host.Act("Level"));
		Assert.False(Host.Act("Menu"));
		Assert.Equal(1, Count("Scene asked for: LevelSelection"));
		Assert.Equal(1, Count("Scene asked for: MainMenu"));
	}

	[Fact]
	public void ANewLevelStartsWithNothingParked()
	{
		Finish("car1", "Level1", 2);
		Do("Retry", "wait 5");
		GameObject area = Host.game.parkingArea[0];
		// Retry made new triggers whose Start cleared parked. A collider other than the car's is
		// ignored.
		area.SendMessage("OnTriggerEnter", GameObject.Find("Height_Limit").GetComponent<Collider>());
		Assert.True(area.activeSelf);
		Do("park");
		Assert.False(area.activeSelf);
		Assert.Equal(1, GamePlay.ParkingAreaLeft);
	}

	[Fact]
	public void CamerasSwapAndFollowTheCar()
	{
		Play("car1", "Level1", 2, "wait 5", "changeCamera", "drive 10 10", "wait 0.1");
		GameObject auto = Host.game.cam_[0], manual = Host.game.cam_[1];
		Assert.Equal("Camera Manual", Text("CAM"));
		Assert.True(manual.GetComponent<Camera>().enabled && manual.GetComponent<AudioListener>().enabled);
		Assert.False(auto.GetComponent<Camera>().enabled || auto.GetComponent<AudioListener>().enabled);
		// The car is at (10, 0, 10), and the manual camera sits 1.5 up and 4 back along -z, at
		// (10, 1.5, 6).
		Assert.Equal(new Vector3(10, 1.5f, 6), manual.transform.position);
		Car.transform.eulerAngles = new Vector3(0, 90, 0);
		Do("changeCamera", "wait 0.1");
		Assert.Equal("Camera Auto", Text("CAM"));
		Assert.True(auto.GetComponent<Camera>().enabled && auto.GetComponent<AudioListener>().enabled);
		Assert.False(manual.GetComponent<Camera>().enabled || manual.GetComponent<AudioListener>().enabled);
		// At yaw 90 the car's forward is (1, 0, 0), so the auto camera sits 4 behind it on x, at
		// (6, 1.5, 10).
		Assert.Equal(new Vector3(6, 1.5f, 10), auto.transform.position);
	}

	[Fact]
	public void PromotionButtonsOpenTheirStorePages()
	{
		Play("car1", "Level1", 2, "AD1", "AD2", "AD3", "AD4", "AD5");
		Assert.Equal(5, Count("Opening https://play.google.com/store/apps/details?id="));
	}

	[Fact]
	public void EachShownInterstitialFlipsTheNextAdUnit()
	{
		Play("car1", "Level1", 2, "wait 5", "Pause");
		// The first shown interstitial uses unit _2 and sets Admob to SG. The next one shown uses
		// unit _1 and sets Admob to Testing.
		Assert.Equal(1, Count("Showing ad unit YOUR_INTERSTITIAL_AD_UNIT_ID_2"));
		Assert.Equal("SG", PlayerPrefs.GetString("Admob"));
		Do("Resume", "park", "wait 3", "park", "wait 3");
		Assert.Equal(1, Count("Showing ad unit YOUR_INTERSTITIAL_AD_UNIT_ID_1"));
		Assert.Equal("Testing", PlayerPrefs.GetString("Admob"));
	}
}
