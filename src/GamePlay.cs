using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System;


public class GamePlay : MonoBehaviour
{
    public static bool GameStart = false;
    public GameObject[] cam_;
    public GameObject[] UI;
	public GameObject[] parkingArea;
	public GameObject[] Players;
	public GameObject arrow;
	public GameObject shadow;
	public static float heightLimit;
	public static float totalContainer;
	public static float totalObject;
	public static int ParkingAreaLeft;
	public static GameObject respawnObject;
	public static GameObject parkingBG;
	private GameObject _customer;
	private UnityEngine.UI.Image CollisionSprite ;
	private UnityEngine.UI.Text TargetText;
    private UnityEngine.UI.Text PText;
	private string levelname;
	private string player_name;
	private int CarNumber;
	private int currentlevel;
	private int totalParking=0;
	private int totalParked = 0;
	private int money=0;
    bool camA =true;
	bool vehicleInMotion = false;
	public bool takeLoad=false;
	private UnityEngine.UI.Text Distance_Text;
	private GameObject closest;
	private GameObject player;
	private bool everyOther= false;
		
	// Distance between cameras
	private float[,] cameraP = { {4f, 1.5f }, { 4f, 1.5f } };

	private int[] levelTarget = { 10, 20, 40, 40, 45, 45, 50, 65, 65, 70, 70, 75, 75, 80, 80, 85, 90, 90, 100, 110 };
	
	string[,] CarAnimation =
	{
		{"Car_1_1","Car_1_2"},
		{"Car_2_1","Car_2_2"}
	};

	int[,] levelTimer =    
    {
		{70,85,210,230,230,250,260,320,320, 270, 310, 340, 330, 450, 370, 480, 420, 420, 490, 490},
		{70,85,130,140,170,170,220,260,240, 240, 260, 290, 330, 150, 370, 480, 420, 420, 490, 490}
	};


	private string achievement1 = "YOUR_ACHIEVEMENT_ID_1";
	private string achievement2= "YOUR_ACHIEVEMENT_ID_2";
	private string achievement3= "YOUR_ACHIEVEMENT_ID_3";
	private string achievement4= "YOUR_ACHIEVEMENT_ID_4";
	private string achievement5= "YOUR_ACHIEVEMENT_ID_5";

    void Start()
    {
        GameStart = false;
        MasterAudio.PlaylistMasterVolume = PlayerPrefs.GetFloat("VolumeLevel");
        MasterAudio.MasterVolumeLevel = PlayerPrefs.GetFloat("SFXVolumeLevel");
       StartCoroutine(Initialize());
    }

    void Update()
    {
		if (totalParking-ParkingAreaLeft < parkingArea.Length) 
		{
			arrow.transform.LookAt (parkingArea [totalParking - ParkingAreaLeft].transform);
			Vector3 Distance = Players[CarNumber-1].transform.position - parkingArea[totalParking - ParkingAreaLeft].transform.position;

			float DistanceFloat = Mathf.Round(Distance.magnitude/1000*100)/100;
			Distance_Text.text = "Distance "+DistanceFloat +" Km";
		}
		
    }
    IEnumerator Initialize()
    {
		
        changeCamera(); 
		loadCar();
		loadGameAssets();
		loadConfigure();
		SetActiveItem(new int[]{6});
		//Input the UI array number to be active
		yield return new WaitForSeconds (0.01f);
		RequestInterstitial();
		_customer = GameObject.Find("Mesh_0675");
		_customer.SetActive(false);
		UI[6].gameObject.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "3";
		yield return new WaitForSeconds (1);
		UI[6].gameObject.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "2";
		yield return new WaitForSeconds (1);
		UI[6].gameObject.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "1";
		yield return new WaitForSeconds (1);
		UI[6].gameObject.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "GO!";
		yield return new WaitForSeconds (1);
		Players [CarNumber - 1].rigidbody.isKinematic = false;
        GameStart = true;
		SetActiveItem(new int[]{5,7});

    }
    public void loadCar()
    {
		player_name = PlayerPrefs.GetString ("Carname");

		string[] nameParts = player_name.Split('r');
		CarNumber = int.Parse(nameParts[1]);

		DeleteUnusedItem (Players);
		Players [CarNumber - 1].transform.rotation = transform.rotation;
		Players [CarNumber - 1].transform.position = transform.position;
		Players[CarNumber-1].rigidbody.isKinematic = true;
		transform.parent = Players[CarNumber-1].transform;
		ParkingTrigger.PlayerCar = Players[CarNumber-1];
		GameStart= false;
		if (player_name == "car1") {
			levelname = "Level" + (PlayerPrefs.GetInt("Car1Level")+1);

		} else if (player_name == "car2") {
			levelname = "Level" + (PlayerPrefs.GetInt("Car2Level")+1);
			Debug.Log(levelname);
		} else if (player_name == "car3") {
			levelname = "Level" + (PlayerPrefs.GetInt("Car3Level")+1);
			Debug.Log(levelname);
		}  else {
			levelname = "Level" + (PlayerPrefs.GetInt("LevelCompleted")+1);
		} 

       
    }
    public void loadGameAssets()
    {
		//Setting the Camera Distance For Cars
		PlayerCameraATM._distance = cameraP[CarNumber - 1,0];
		PlayerCameraATM._height = cameraP[CarNumber - 1,1];
		PlayerCamera._distance = cameraP[CarNumber - 1,0];
		PlayerCamera._height = cameraP[CarNumber - 1,1];

		string[] nameParts = Application.loadedLevelName.Split('l');
		currentlevel = int.Parse(nameParts[1]);
		timer.currentLevel = currentlevel;
		timer.timeLeft = levelTimer [CarNumber - 1,currentlevel-1]+20;

		CollisionSprite = GameObject.Find("CollisionSprite").GetComponent<UnityEngine.UI.Image>();
		CollisionSprite.enabled=false;
		for (int i = 0; i < parkingArea.Length; i++) {
			if(CarNumber==1){
					arrow.transform.localPosition = new Vector3(0,1.4f,0);
					parkingArea[i].transform.localScale = new Vector3(0.36f,1,0.36f);
			}
			if(CarNumber==2)
			{
				arrow.transform.localPosition = new Vector3(0,1.4f,0);
				parkingArea[i].transform.localScale = new Vector3(0.45f,1,0.45f);
			}
		}

		TargetText = GameObject.Find("Target_txt").GetComponent<UnityEngine.UI.Text> ();
		TargetText.text = "Targe : " + levelTarget [currentlevel-1] + " $";
		money=0;
        PText = GameObject.Find("P_txt").GetComponent<UnityEngine.UI.Text>();
		Distance_Text = GameObject.Find("Distance_mesh").GetComponent<UnityEngine.UI.Text>();
		parkingBG = parkingArea[0].transform.GetChild(0).gameObject;
		parkingBG.renderer.material.color = Color.yellow;
		shadow.SetActive(true);
    }
    public void loadConfigure()
    {
        totalParking = parkingArea.Length;
        ParkingAreaLeft = totalParking;
        Debug.Log(totalParking+" "+ParkingAreaLeft);
        onNewTarget();

    }
    public void onNewTarget()
	{
		if (ParkingAreaLeft==0) return;
		for(int i =0;i<totalParking;i++)
		{
			parkingArea[i].SetActive(false);
			everyOther = !everyOther;
			if(everyOther)
			{
				if(CarNumber==1)
				{
					parkingArea[i].transform.GetChild(2).gameObject.transform.localPosition = new Vector3(6.36f,-0.02f,1.25f);
					parkingArea[totalParking-ParkingAreaLeft].transform.GetChild(2).gameObject.transform.localScale = new Vector3(3.13f,1,3.13f);
				}
				if(CarNumber==2)
				{
					parkingArea[i].transform.GetChild(2).gameObject.transform.localPosition = new Vector3(6.36f,-0.02f,1.25f);
					parkingArea[totalParking-ParkingAreaLeft].transform.GetChild(2).gameObject.transform.localScale = new Vector3(3.13f,1,3.13f);
				}
			}
		}
		parkingArea[totalParking-ParkingAreaLeft].SetActive(true);

		PText.text = money + "  /  P : " + ParkingAreaLeft;
    }
	public void enemyDown()
	{
		StartCoroutine(playAnimation());
		if (ParkingAreaLeft==0) return;
		parkingArea[totalParking-ParkingAreaLeft].SetActive(true);
		ParkingTrigger.parked= false;
		parkingBG = parkingArea[totalParking-ParkingAreaLeft].transform.GetChild(0).gameObject;
	}
	public IEnumerator collisioneffect()
	{
		money-=5;
		PText.text = money + "  /  P : " + ParkingAreaLeft;
		CollisionSprite.enabled = true;
		yield return new WaitForSeconds (1.5f);
		CollisionSprite.enabled =false;
		
	}
	public void SetActiveItem(int[] obj)
	{
		for (int i = 0; i < UI.Length; i++) {
			
			UI[i].SetActive(false);

			for(int j = 0; j< obj.Length; j++)
			{
			if(obj[j]==i)
				UI[i].SetActive(true);
			}
		}
	}
	public void DeleteUnusedItem(GameObject[] obj)
	{
		int i =0;
		foreach (GameObject Item in obj) {
			i++;
			if(i == CarNumber)
				Item.SetActive(true);
			else
				Destroy(Item);
		}
	}
	public void carReset()
	{
		if (GameStart == false)
			return;
		float r = 0;
		if (levelTarget [currentlevel - 1] == 0)
			r = 0;
		else
			r = 180;

		transform.parent.rigidbody.velocity = Vector3.zero;
		transform.parent.rigidbody.angularVelocity = Vector3.zero;
		transform.parent.transform.eulerAngles = new Vector3(0,respawnObject.transform.eulerAngles.y+r,0);
		transform.parent.transform.position = new Vector3(respawnObject.transform.position.x,respawnObject.transform.position.y+2,respawnObject.transform.position.z);
	}
    // Button functions
    public void Pause()
    {
		ShowInterstitial();
        Debug.Log("Pause");
        Time.timeScale = 0f;
		SetActiveItem(new int[]{3});
    }

    // Resume ／ Restart ／ Quit
    public void Resume()
    {
        Debug.Log("Resume");
        Time.timeScale = 1f;
		SetActiveItem(new int[]{5,7});
		interstitial.Destroy();
		RequestInterstitial();
    }

    public void Next()
    {
        Debug.Log("Next");
		int LoadLevel = Application.loadedLevel;
		Application.LoadLevel(LoadLevel+1);
    }

    public void Retry()
    {
        Time.timeScale = 1f;
		Application.LoadLevel(Application.loadedLevelName);
        Debug.Log("Retry");
    }

    public void Level()
    {
        Debug.Log("Level");
        Time.timeScale = 1f;
		Application.LoadLevel("LevelSelection");
    }

    public void Menu()
    {
        Debug.Log("Menu");
        Time.timeScale = 1f;
		Application.LoadLevel("MainMenu");
    }
	public void LeveComplete()
	{
		if (GameStart == false)
						return;
		GameStart = false;
		Players [CarNumber - 1].rigidbody.isKinematic = true;
			if (levelname == Application.loadedLevelName) {
			if (player_name == "car1") {
				int temp = PlayerPrefs.GetInt ("Car1Level");
				PlayerPrefs.SetInt ("Car1Level", temp + 1);
				Debug.Log(player_name);
				Debug.Log(PlayerPrefs.GetInt ("Car1Level"));
			} else if (player_name == "car2") {
				int temp = PlayerPrefs.GetInt ("Car2Level");
                PlayerPrefs.SetInt("Car2Level", temp + 1);
                Debug.Log(PlayerPrefs.GetInt ("Car2Level"));
            }
			else if (player_name == "car3") {
				int temp = PlayerPrefs.GetInt ("Car3Level");
				PlayerPrefs.SetInt ("Car3Level", temp + 1);
				Debug.Log(PlayerPrefs.GetInt ("Car3Level"));
			}  else {

				int temp = PlayerPrefs.GetInt ("LevelCompleted");
            	PlayerPrefs.SetInt ("LevelCompleted", temp + 1);
			} 


        }

		if (Application.loadedLevelName == "Level20") {
						SetActiveItem(new int[]{2});
				} else {
						SetActiveItem(new int[]{0});
				}
		ShowInterstitial();
        int temp1 = PlayerPrefs.GetInt("TotalScore")+money;
        PlayerPrefs.SetInt("TotalScore", temp1);
		Achievement();

		UnityEngine.UI.Text scoreText =
			GameObject.Find("score_txt").GetComponent<UnityEngine.UI.Text>();
		scoreText.text = "Earn : " + money + " $";
	}


	public IEnumerator playAnimation()
	{
		_customer.SetActive(true);
		Players [CarNumber - 1].rigidbody.isKinematic= true;
		ParkingAreaLeft--;
		if (takeLoad == true) {
			Players[CarNumber-1].animation.Play(CarAnimation[CarNumber-1,0]);

			TargetText.text = "Drop Coustumer";
		} else {
			Players[CarNumber-1].animation.Play(CarAnimation[CarNumber-1,1]);
			TargetText.text = "Pickup Coustumer";
			money+=30;
		}
		takeLoad = !takeLoad;
		PText.text =money + "  /  P : " + ParkingAreaLeft;
		Debug.Log(totalParking/2*30-10);
		
		yield return new WaitForSeconds (2);

		_customer.SetActive(false);
		Players [CarNumber - 1].rigidbody.isKinematic= false;
		if (ParkingAreaLeft == 0) {
			if(money <=0)
			{
				Debug.Log("levelFaild");
				levelFailed();}
			else
			{
				if(levelTarget [currentlevel - 1] > money){
					levelFailed();}
				else
					LeveComplete();
			}
		
		}
		
	}
		public void Timeup()
		{
		ShowInterstitial();
        GameStart = false;
		SetActiveItem(new int[]{4});
        Debug.Log("Timeup");
		UnityEngine.UI.Text scoreText =
			GameObject.Find("score_txt").GetComponent<UnityEngine.UI.Text>();
		scoreText.text = "Earn : " + money + " $";
		
     }
	public void levelFailed()
	{
		ShowInterstitial();
		GameStart = false;
		SetActiveItem(new int[]{1});
		Players [CarNumber - 1].rigidbody.isKinematic= true;
		UnityEngine.UI.Text scoreText =
			GameObject.Find("score_txt").GetComponent<UnityEngine.UI.Text>();
		if (money <= 0) {
						money = 0;
				}
		scoreText.text = "Earn : " + money + " $";
		int temp1 = PlayerPrefs.GetInt("TotalScore")+money;
		PlayerPrefs.SetInt("TotalScore", temp1);
		
	}
	public void changeCamera()
    {
		if (camA==true)
		{
			cam_[0].GetComponent<Camera>().enabled =true;
			cam_[1].GetComponent<Camera>().enabled = false;
			cam_[0].GetComponent<AudioListener>().enabled = true;
			cam_[1].GetComponent<AudioListener>().enabled = false;
            camA=!camA;
			Text camText =
				GameObject.Find("CAM").GetComponent<Text>();
			camText.text = "Camera Auto";
		}
		else
		{
			cam_[0].GetComponent<Camera>().enabled =false;
			cam_[1].GetComponent<Camera>().enabled = true;
			cam_[0].GetComponent<AudioListener>().enabled = false;
			cam_[1].GetComponent<AudioListener>().enabled = true;
			camA=!camA;
			Text camText =
				GameObject.Find("CAM").GetComponent<Text>();
			camText.text = "Camera Manual";

		}
       
    }

	public void AD1() {
		Debug.Log ("AD1");
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.BlockyCarParking");
	}
	public void AD2(){
		Debug.Log ("AD2");
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.boatparking");
	}
	public void AD3(){
		Debug.Log ("AD3");
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.sniperjunglehunting");
	}
	public void AD4(){
		Debug.Log ("AD4");
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.BlockyCarParking");
	}
	public void AD5(){
		Debug.Log ("AD5");
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dordelix.ballbalance");
	}

	private GoogleMobileAds.Api.BannerView bannerView;
	private GoogleMobileAds.Api.InterstitialAd interstitial;
	private string admobid;

	private void Achievement()
	{
		int temp1 = PlayerPrefs.GetInt("Car1Level");
		if (temp1>=10) {
			if (Social.localUser.authenticated) {
				Social.ReportProgress (achievement1, 100.0, (bool success) => {
						if (success) {
								Debug.Log ("You've successfully logged in");
						} else {
								Debug.Log ("Login failed for some reason");
						}});
			}
		}
		if (temp1>=20) {
			if (Social.localUser.authenticated) {
				Social.ReportProgress (achievement2, 100.0, (bool success) => {
					if (success) {
						Debug.Log ("You've successfully logged in");
					} else {
						Debug.Log ("Login failed for some reason");
					}});
			}
		}
		int temp2 = PlayerPrefs.GetInt("TotalScore");
		if (temp2>=100000) {
			if (Social.localUser.authenticated) {
				Social.ReportProgress (achievement3, 100.0, (bool success) => {
					if (success) {
						Debug.Log ("You've successfully logged in");
					} else {
						Debug.Log ("Login failed for some reason");
					}});
			}
		}
		if (temp2>=200000) {
			if (Social.localUser.authenticated) {
				Social.ReportProgress (achievement4, 100.0, (bool success) => {
					if (success) {
						Debug.Log ("You've successfully logged in");
					} else {
						Debug.Log ("Login failed for some reason");
					}});
			}
		}
		if (temp2>=500000) {
			if (Social.localUser.authenticated) {
				Social.ReportProgress (achievement5, 100.0, (bool success) => {
					if (success) {
						Debug.Log ("You've successfully logged in");
					} else {
						Debug.Log ("Login failed for some reason");
					}});
			}
		}
	}

	private void RequestBanner()
	{
		#if UNITY_EDITOR
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
		#elif UNITY_ANDROID
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "YOUR_IOS_AD_UNIT_ID";
		#else
		string adUnitId = "unexpected_platform";
		#endif
		
		// Create a 320x50 banner at the top of the screen.
		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
		// Register for ad events.
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;
		// Load a banner ad.
		bannerView.LoadAd(createAdRequest());
	}


	private void RequestInterstitial()
		{

		admobid = PlayerPrefs.GetString ("Admob");

		#if UNITY_EDITOR
		string adUnitId;
		if (admobid == "SG") {
						adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID_1";
				} else {
						adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID_2";
				}
		#elif UNITY_ANDROID
		string adUnitId;
		if (admobid == "SG") {
						adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID_1";
				} else {
						adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID_2";
				}
		#elif UNITY_IPHONE
		string adUnitId = "YOUR_IOS_AD_UNIT_ID";
		#else
		string adUnitId = "unexpected_platform";
		#endif
		
		// Create an interstitial.
		interstitial = new InterstitialAd(adUnitId);
		// Register for ad events.
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());
		}

	// Returns an ad request with custom ad targeting.
	private AdRequest createAdRequest()
		{
		return new AdRequest.Builder()
				.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
				.AddKeyword("game")
				.SetGender(Gender.Male)
				.SetBirthday(new DateTime(1985, 1, 1))
				.TagForChildDirectedTreatment(false)
				.AddExtra("color_bg", "9B30FF")
				.Build();
		}
	private void ShowInterstitial()
	{

		if (interstitial.IsLoaded()) {
			if (admobid == "SG") {
						PlayerPrefs.SetString ("Admob", "Testing");
				} else {
						PlayerPrefs.SetString ("Admob", "SG");
				}
			interstitial.Show();
		} else {
			print("Interstitial is not ready yet.");
		}
	}

	// Ad event handlers.
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		print("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: "
		      + args.Message);
	}
	
	public void HandleAdOpened(object sender, EventArgs args)
	{
		print("HandleAdOpened event received");
	}
	
	void HandleAdClosing(object sender, EventArgs args)
	{
				print ("HandleAdClosing event received");
		}
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		print("HandleAdClosed event received");
	}
	
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		print("HandleAdLeftApplication event received");
	}
	
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		print("HandleInterstitialLoaded event received.");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleInterstitialFailedToLoad event received with message: "
		      + args.Message);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		print("HandleInterstitialOpened event received");
	}

	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		print("HandleInterstitialClosing event received");
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		print("HandleInterstitialClosed event received");
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		print("HandleInterstitialLeftApplication event received");
	}

}
