/*
 * Drives the title menu: it plays boot logos, switches between child menu pages under the "Scenes"
 * object, routes button names into page changes, store pages and game launches, and loads the game
 * scene while fading the music. Start fills the scenes table from the children of "Scenes" and
 * only then sets started, so Update and its Escape handling, which look pages up by name, do
 * nothing before that. changeScene is the central router, called directly or through onButtonDown;
 * it fades out the MenuButton children of the current page, fades in those of the next, and blocks
 * further changes with changeTimer while the fades run. When the external dashboard opens, the
 * cameras are disabled and isWaitingDashboard is set, and Update restores them once it closes.
 * Launch buttons write game settings to PlayerPrefs before loadScene starts the switch to another
 * Unity scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TitleSubSceneManager : MonoBehaviour {
	public bool titleDebugMenu;
	public bool allBikePartsUnlocked;
	public bool debugDualPlayUnlocked;
	
	public GameObject sampleBike;
	public GameObject sampleBikeCamera;
	public GameObject keyLight;
	public GameObject fillLight;
	public GameObject backLight;
	public GameObject customizeSubScene;
	/// <summary>
	/// Static, so a value set before a scene reload survives it; Awake consumes it once by ending
	/// the game through PNetHelper and then clearing it.
	/// </summary>
	public static bool ShouldCallEndGame = false;
	/// <summary>
	/// Set when a store page is opened from the info box; on the next dashboard close Update clears
	/// it instead of returning to the title page.
	/// </summary>
	public static bool DoNothingWhenDashboardClose = false;
	public AnimationClip[] AnimationClips;
    public GUIQuadObj logo;
    public GUIQuadObj groupBody;
    public GUIQuadObj groupTires;
    public GUIQuadObj groupWheels;
    public GUIQuadObj groupSelect;
	public GUIQuadObj telsatixLogo;
	public GUIQuadObj valtaraLogo;
	public InfoBox infoBox;
    public CustomizeMenu partsBeltFlow;
    public GUIQuadObj dualPlay;
    public GUIQuadObj dualPlayLocked;
    public GUIQuadObj dualPlayIcon;
	public CustomizeMenu CustomizeMenu;
	public Camera guiCameraL1;

	public GameObject blackMask;
	
    /// <summary>
    /// Counts down in Update; while it is above zero, changeScene returns immediately, so presses
    /// during a 0.55-second fade are dropped.
    /// </summary>
    private float changeTimer;
    /// <summary>
    /// Static, so the full logo sequence plays only on the first load of this scene in a process;
    /// later loads use a short delay instead.
    /// </summary>
    private static bool isFirstBoot = true;
    private AudioClip changeSceneSound;
    /// <summary>
    /// Maps each child name under "Scenes" to its GameObject; a missing name yields null, so a
    /// button name that is not a page leaves nextScene null and changes no page.
    /// </summary>
    private System.Collections.Hashtable scenes = new System.Collections.Hashtable();
    /// <summary>
    /// Main camera mask captured in Awake so that EnableCamera can restore it after DisableCamera
    /// has set the mask to zero.
    /// </summary>
    private int cullingMask;
    private GameObject currentScene;
    private bool isWaitingDashboard = false;
	/// <summary>
	/// Set when the info box is closed through its return button, exposed through infoBoxReturned,
	/// and cleared by LateUpdate once the press ends.
	/// </summary>
	private bool _infoBoxReturned = false;
    private bool started = false;
	private static ScreenOrientation lastScreenOrientation;
    private static TitleSubSceneManager sharedInstance;
	private static bool isDualPlayUnlocked;
	const float groupChangeSec = 0.35f;

    public bool infoBoxReturned {
        get { return _infoBoxReturned; }
    }

	public static ScreenOrientation LastScreenOrientation {
		get { return lastScreenOrientation;}
	}

    /// <summary>
    /// Lazily finds the first TitleSubSceneManager in the scene; when none exists,
    /// FindObjectsOfType returns an empty array and the [0] index throws.
    /// </summary>
    public static TitleSubSceneManager SharedInstance {
        get { 
			if(sharedInstance == null)
			{
				sharedInstance = (TitleSubSceneManager)FindObjectsOfType(typeof(TitleSubSceneManager))[0];
			}
			return sharedInstance;
		}
    }

    private void Awake() {
		// The handler is registered on every Awake and removed in OnDestroy.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;

		if (titleDebugMenu){
			Debug.LogWarning("title debug menu is enabled");
		}
		if (allBikePartsUnlocked){
			Debug.LogWarning("all bike parts are unlocked");
			BikePartInfo.allBikePartsUnlocked = allBikePartsUnlocked;
		}
		if (debugDualPlayUnlocked){
			Debug.LogWarning("dual play is unlocked");
		}
		changeSceneSound = LB2Resources.ChangeSceneSound;
		
		RetrieveIsDualPlayUnlocked();
		
		if (ShouldCallEndGame)
		{
			PNetHelper.EndGame();
			ShouldCallEndGame = false;
		}
	
		/***************** footer bar **************/
		GameObject footerBarLQ = GameObject.Instantiate(LB2Resources.BackgroundLQ) as GameObject;
		// The instantiated footer background is scaled to half size and given an unlit material
		// built from a game texture.
		footerBarLQ.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		footerBarLQ.GetComponent<Renderer>().material = LB2Materials.GameUnlitMaterial(LB2Resources.GameTextureA);

        // Captured at the end of Awake so EnableCamera restores exactly this mask later.
        cullingMask = Camera.main.cullingMask;
    }

    private IEnumerator Start() {
        Application.targetFrameRate = 60;

        // Must run before started is set, because Update and changeScene index this table by page
        // name.
        foreach(Transform child in GameObject.Find("Scenes").transform) {
            scenes[child.gameObject.name] = child.gameObject;
        }

		// The first logo fades in over 0.4s, holds for 0.8s and fades out over 0.4s (1.6s in all);
		// the second waits 1.8s and then runs the same 1.6s, ending at 3.4s, so the 3.8s wait
		// leaves 0.4s of blank screen before the menu appears.
		if (isFirstBoot) {
			telsatixLogo.Visible = true;
			valtaraLogo.Visible = true;

			telsatixLogo.Tint = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			telsatixLogo.AnimateTo(0.4f, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 1.0f), "easing", Ani.AnimationEasingType.SinusoidalEasing);
			telsatixLogo.AnimateTo(0.8f);
			telsatixLogo.AnimateTo(0.4f, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", Ani.AnimationEasingType.SinusoidalEasing);
			telsatixLogo.StartAnimation(Ani.Animate.OneShot);

			valtaraLogo.AnimateTo(1.8f);
			valtaraLogo.AnimateTo(0.4f, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 1.0f), "easing", Ani.AnimationEasingType.SinusoidalEasing);
			valtaraLogo.AnimateTo(0.8f);
			valtaraLogo.AnimateTo(0.4f, null, null, null, "Tint", new Color(1.0f, 1.0f, 1.0f, 0.0f), "easing", Ani.AnimationEasingType.SinusoidalEasing);
			valtaraLogo.StartAnimation(Ani.Animate.OneShot);
			yield return new WaitForSeconds(3.8f);
			
			telsatixLogo.Enabled = false;
			valtaraLogo.Enabled = false;
			
			isFirstBoot = false;
		}
		else{
			// On later loads only the first logo is hidden, and a 0.4s wait takes the place of the
			// sequence.
			telsatixLogo.Visible = false;
			yield return new WaitForSeconds(0.4f);
		}

		// Update stays idle until this point, and the black mask is lifted only after the logos
		// finish.
		started = true;
		blackMask.SetActive(false);
		PNetHelper.PlayTitleBgm();
      
        changeScene("title");
        sampleBikeCamera.SendMessage("ChangeIntoAutoviewMode");

        // After the 0.1s wait, EnableCamera restores the mask captured in Awake and turns the GUI
        // camera back on.
        yield return new WaitForSeconds(0.1f);
        EnableCamera();

		RetrieveIsDualPlayUnlocked();
    }

    private void Update() {
        if(!started) return;

        //如果在Title按下esc, 輸出結束遊戲的event
        if(Input.GetKeyDown(KeyCode.Escape) == true && currentScene == scenes["title"])
        {
            Application.Quit();
        }


		// A three-way choice is made every frame: when unlocked, the playable button shows;
		// otherwise, if the privacy policy is accepted and the platform is not Android, the locked
		// button and its icon show; otherwise all three are hidden.
		if (isDualPlayUnlocked){
			dualPlay.Visible = true;
			dualPlay.Enabled = true;
			dualPlayLocked.Visible = false;
			dualPlayLocked.Enabled = false;
			dualPlayIcon.Visible = false;
		} else if (PNetHelper.HasAcceptanceOfPrivacyPolicy() && Application.platform != RuntimePlatform.Android) {
			dualPlay.Visible = false;
			dualPlay.Enabled = false;
			dualPlayLocked.Visible = true;
			dualPlayLocked.Enabled = true;
			dualPlayIcon.Visible = true;
		} else {
			dualPlay.Visible = false;
			dualPlay.Enabled = false;
			dualPlayLocked.Visible = false;
			dualPlayLocked.Enabled = false;
			dualPlayIcon.Visible = false;
		}
		
		// On iPad the screen follows the orientation PNetHelper reports, but only for the two
		// landscape values, and the resulting orientation is stored for LastScreenOrientation.
		if(GuiHelper.IsIPad){
			switch (PNetHelper.ScreenOrientation){
			case ScreenOrientation.LandscapeLeft:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;
			case ScreenOrientation.LandscapeRight:
				Screen.orientation = ScreenOrientation.LandscapeRight;
				break;				
			}
			lastScreenOrientation = Screen.orientation;
		}

        changeTimer -= Time.deltaTime;

        // Detects the dashboard opening from any source, not only the launch button in
        // changeScene, so the cameras go dark whichever way it was opened.
        if(PNetHelper.IsDashboardOpen && !isWaitingDashboard) {
            DisableCamera();
            isWaitingDashboard = true;
        }
        // On close, a started game session is reported to App; otherwise the page resets unless a
        // store page was opened, the cameras return, and lock states, coin count, prices and the
        // dual-play flag are reloaded.
        if(isWaitingDashboard && !PNetHelper.IsDashboardOpen) {
            if(PNetHelper.IsGameStarted) {
                App.SessionDidStart();
            } else {
				if(DoNothingWhenDashboardClose){
					DoNothingWhenDashboardClose = false;
				}
				else{
                	changeScene("title");
				}
                EnableCamera();
				


				CustomizeMenu.SharedInstance.UpdateLockState();
				CustomizeMenu.SharedInstance.infoBox.UpdateLockState();
				LBCoinManager.Current.UpdateLBCoinNum();
				LBCoinManager.Current.SetPrices();
				
				RetrieveIsDualPlayUnlocked();
            }
            isWaitingDashboard = false;
        }
		
		
		
		// Escape steps back one level: customize and the two mode pages go to title, and each
		// stage page goes to its own mode page; on the title page the check above has already
		// quit.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if( currentScene == scenes["customize"] ||
				currentScene == scenes["singlePlay"] ||
				currentScene == scenes["dualPlay"]){
				
				onButtonDown("title");
			}
			else if( currentScene == scenes["singlePlayStage1"] ||
				currentScene == scenes["singlePlayStage2"] ){
				
				onButtonDown("singlePlay");
			}
			else if( currentScene == scenes["dualPlayStage1"] ||
				currentScene == scenes["dualPlayStage2"] ){
				
				onButtonDown("dualPlay");
			}
			
		}

        App.Update();
    }

	/// <summary>
	/// Keeps _infoBoxReturned set while the mouse button is held and no touch ended this frame, and
	/// clears it on the first frame where either condition fails, so one press reports the return
	/// for its whole duration.
	/// </summary>
	void LateUpdate(){
		if(Input.GetMouseButton(0) && !Array.Exists(Input.touches, t => t.phase == TouchPhase.Ended)){
			return;
		}
		_infoBoxReturned = false;
	}

    /// <summary>
    /// The debug panel is drawn only when titleDebugMenu is on and no dashboard is pending; its
    /// buttons form a 200-pixel column 10 pixels from the right edge, spaced 40 pixels apart.
    /// </summary>
    private void OnGUI() {
        if(titleDebugMenu == true) {
            if(isWaitingDashboard) return;

            if (GUI.Button(new Rect(Screen.width - 210, 10f, 200f, 30f), "clear save data")) {
				AppConfig.ClearSavedData();
            }

            // The label marks the current mode with an asterisk, and clicking flips the stored int
            // between 0 and 1 by computing 1 minus its value.
            if (GUI.Button(new Rect(Screen.width - 210, 50f, 200f, 30f), (PlayerPrefs.GetInt("dummyPlayer", 0) != 0 ? "*dummy normal" : " dummy*normal"))) {
                PlayerPrefs.SetInt("dummyPlayer", 1 - PlayerPrefs.GetInt("dummyPlayer", 0));
            }

            if (GUI.Button(new Rect(Screen.width - 210, 90f, 200f, 30f), (App.isEnableCheatAchievement == false ? "cheet ach on >off" : "cheet ach >on off"))) {
                App.isEnableCheatAchievement = !App.isEnableCheatAchievement;
            }

			// Each toggle reads the Light component's enabled state and writes the result back on
			// every GUI pass.
			keyLight.GetComponent<Light>().enabled = GUI.Toggle(new Rect(Screen.width - 210, 130f, 200f, 30f), keyLight.GetComponent<Light>().enabled, "key light");
			fillLight.GetComponent<Light>().enabled = GUI.Toggle(new Rect(Screen.width - 210, 170f, 200f, 30f), fillLight.GetComponent<Light>().enabled, "fill light");
			backLight.GetComponent<Light>().enabled = GUI.Toggle(new Rect(Screen.width - 210, 210f, 200f, 30f), backLight.GetComponent<Light>().enabled, "back light");
		}
	}

    private void DisableCamera() {
        // A zero mask makes the main camera render nothing while the dashboard is shown.
        Camera.main.cullingMask = 0;
        guiCameraL1.enabled = false;
    }

    private void EnableCamera() {
        Camera.main.cullingMask = cullingMask;
        guiCameraL1.enabled = true;
    }

    /// <summary>
    /// Returns at once while a fade is running. Otherwise the name is handled in order: the
    /// info-box actions when the box is showing; else the customize group and color buttons, the
    /// dual-play key purchase, the return aliases, the dashboard launch, the title and customize
    /// mode switches and the eight stage launches; finally, unless ignoreNextScene is set, the page
    /// named by buttonName is faded in.
    /// </summary>
    public void changeScene(string buttonName) {
        if(0 < changeTimer) return;

        // Looked up before any handling; it stays null for action-only names, so they cause no
        // page change.
        GameObject nextScene = (GameObject)scenes[buttonName];
		bool ignoreNextScene = false;

		// While the info box is showing only its two buttons act, and the page never changes
		// because the page switch lives in the else branch.
		if(infoBox.IsShowing){
			if (buttonName == "infoReturn"){
				infoBox.Close();
				ignoreNextScene = true;
				_infoBoxReturned = true;
			}
			// Opens the store page for the selected item; unlisted item types open nothing, but
			// the flag is still set, so the next dashboard close keeps the current page.
			if (buttonName == "infoPurchaseOn"){
				switch (InfoBox.SelectedItemType){
					case ItemType.BodyD:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.body.d");
						break;
					case ItemType.BodyE:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.body.e");
						break;
					case ItemType.BodyF:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.body.f");
						break;
					case ItemType.BodyG:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.body.g");
						break;
					case ItemType.BodyH:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.body.h");
						break;
					case ItemType.BodyI:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.body.i");
						break;
					case ItemType.BodyJ:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.body.j");
						break;
					case ItemType.BodyK:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.body.k");
						break;
					case ItemType.BodyL:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.body.l");
						break;
					case ItemType.BodyM:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.body.m");
						break;
					case ItemType.BodyN:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.body.n");
						break;
					case ItemType.BodyO:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.body.o");
						break;
					case ItemType.BodyP:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.body.p");
						break;
					case ItemType.BodyQ:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.body.q");
						break;
					case ItemType.TireD:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.tire.d");
						break;
					case ItemType.TireE:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.tire.e");
						break;
					case ItemType.TireF:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.tire.f");
						break;
					case ItemType.TireG:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.tire.g");
						break;
					case ItemType.WheelG:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.wheel.g");
						break;
					case ItemType.WheelH:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.wheel.h");
						break;
					case ItemType.WheelI:
						PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.bikeparts.n.wheel.i");
						break;
				} 
				DoNothingWhenDashboardClose = true;
			}
			
			
		}else{
			if(customizeSubScene.activeSelf){

	        	// Each group button slides the highlight to its tab over 0.35s only when
	        	// ChangeGroup reports a change, and never switches page.
	        	if (buttonName == "groupBody"){
					if(partsBeltFlow.ChangeGroup(0)){
						groupSelect.AnimateTo(groupChangeSec, null, null, null, "Location", groupBody.Location - new Vector2(0, 0), "easing", Ani.AnimationEasingType.LinearEasing);
		            	groupSelect.StartAnimation(Ani.Animate.OneShot);
					}
					ignoreNextScene = true;
	        	}
	        	if (buttonName == "groupTires"){
					if(partsBeltFlow.ChangeGroup(1)){
						groupSelect.AnimateTo(groupChangeSec, null, null, null, "Location", groupTires.Location - new Vector2(0, 0), "easing", Ani.AnimationEasingType.LinearEasing);
		            	groupSelect.StartAnimation(Ani.Animate.OneShot);
					}
					ignoreNextScene = true;
	        	}
	        	if (buttonName == "groupWheels"){
					if(partsBeltFlow.ChangeGroup(2)){
						groupSelect.AnimateTo(groupChangeSec, null, null, null, "Location", groupWheels.Location - new Vector2(0, 0), "easing", Ani.AnimationEasingType.LinearEasing);
		            	groupSelect.StartAnimation(Ani.Animate.OneShot);
					}
					ignoreNextScene = true;
	        	}
				if (buttonName == "changeColor"){

					// Cycles through four colors: index 3 plus 1 gives 4, and 4 % 4 wraps back to
					// 0. The choice is saved at once and the sample bike repaints.
					int colorId = (int)(AppConfig.SharedInstance.PlayerConfig.PlayerColorIndex) + 1;
					colorId %= 4;
					App.SetPlayerColorIndex((PlayerColorIndex)colorId);
					AppConfig.SaveConfig();
					sampleBike.SendMessage("ApplyColor");
				}


			}

			// When no key is owned the store page opens; otherwise the unlock flag is re-read.
			if (buttonName == "dualPlayLocked" || buttonName == "dualPlayLockIcon"){
				if (PNetHelper.GetQuantityOfItem(ItemType.TwoPlayersUnlockKey) <= 0){
					PNetHelper.LaunchMerchandiseDetail("com.telsatix.lightbike2.keys.2players");
				} else {
					RetrieveIsDualPlayUnlocked();
				}			
	        }

	        // Each alias is rewritten to the real page name, so the title and customize checks
	        // below and the page switch treat it as that page.
	        if (buttonName == "returnToTitle") {
	            nextScene = (GameObject)scenes["title"];
	            buttonName = nextScene.name;
	        }

	        if (buttonName == "returnToSinglePlay") {
	            nextScene = (GameObject)scenes["singlePlay"];
	            buttonName = nextScene.name;
	        }

	        if (buttonName == "returnToDualPlay") {
	            nextScene = (GameObject)scenes["dualPlay"];
	            buttonName = nextScene.name;
	        }

	        // The cameras are disabled and the dashboard launched only on the first request, while
	        // isWaitingDashboard is set either way so that Update restores the cameras on close.
	        if (buttonName == "pankia") {
	            if(isWaitingDashboard == false) {
	                DisableCamera();
	                PNetHelper.LaunchDashboard();
				}
	            isWaitingDashboard = true;
	        }
			
		    // Entering title hides the customize view and puts the bike camera in auto view;
		    // entering customize shows it and frees the camera.
		    if (buttonName == "title"){
				customizeSubScene.SetActive(false);	    
				sampleBikeCamera.SendMessage("ChangeIntoAutoviewMode");
		    }
		    if (buttonName == "customize"){
		      	customizeSubScene.SetActive(true);
		        sampleBikeCamera.SendMessage("ChangeIntoFreeMode");
		    }

			// single normal1
			if (buttonName == "singlePlayStage1Standard"){
            	// Each launch block resets the player config, writes gameMode, gameType, Stage (0
            	// or 1) and IsDualPlay (0 or 1) to PlayerPrefs, then starts loading SimpleBoard;
            	// the eight blocks differ only in these values.
            	App.prepareForSinglePlay();
                AppConfig.SharedInstance.PlayerConfig.Setup(0);
                
                PlayerPrefs.SetInt("gameMode", (int)GameMode.Standard );
                PlayerPrefs.SetInt("gameType", (int)PlayerType.Single );
                PlayerPrefs.SetInt("Stage", 0 );
                PlayerPrefs.SetInt("IsDualPlay", 0 );
                loadScene("SimpleBoard");
            }

			// singleP normalDeathMatch1
			if (buttonName == "singlePlayStage1DeathMatch"){
            	App.prepareForSinglePlay();
                AppConfig.SharedInstance.PlayerConfig.Setup(0);
                
                PlayerPrefs.SetInt("gameMode", (int)GameMode.DeathMatch );
                PlayerPrefs.SetInt("gameType", (int)PlayerType.Single );
                PlayerPrefs.SetInt("Stage", 0 );
                PlayerPrefs.SetInt("IsDualPlay", 0 );
                loadScene("SimpleBoard");
            }

			// singleP normalStandard2
			if (buttonName == "singlePlayStage2Standard"){
            	App.prepareForSinglePlay();
                AppConfig.SharedInstance.PlayerConfig.Setup(0);
                
                PlayerPrefs.SetInt("gameMode", (int)GameMode.Standard );
                PlayerPrefs.SetInt("gameType", (int)PlayerType.Single );
                PlayerPrefs.SetInt("Stage", 1 );
                PlayerPrefs.SetInt("IsDualPlay", 0 );
                loadScene("SimpleBoard");
            }

			// singleP normalDeathMatch2
			if (buttonName == "singlePlayStage2DeathMatch"){
            	App.prepareForSinglePlay();
                AppConfig.SharedInstance.PlayerConfig.Setup(0);
                
                PlayerPrefs.SetInt("gameMode", (int)GameMode.DeathMatch );
                PlayerPrefs.SetInt("gameType", (int)PlayerType.Single );
                PlayerPrefs.SetInt("Stage", 1 );
                PlayerPrefs.SetInt("IsDualPlay", 0 );
                loadScene("SimpleBoard");
            }

			// dualP normal1
			if (buttonName == "dualPlayStage1Standard"){
            	App.prepareForSinglePlay();
                AppConfig.SharedInstance.PlayerConfig.Setup(0);
                
                PlayerPrefs.SetInt("gameMode", (int)GameMode.Standard );
                PlayerPrefs.SetInt("gameType", (int)PlayerType.Single );
                PlayerPrefs.SetInt("Stage", 0 );
                PlayerPrefs.SetInt("IsDualPlay", 1 );
                loadScene("SimpleBoard");
            }

			// dualP normalDeathMatch1
			if (buttonName == "dualPlayStage1DeathMatch"){
            	App.prepareForSinglePlay();
                AppConfig.SharedInstance.PlayerConfig.Setup(0);
                
                PlayerPrefs.SetInt("gameMode", (int)GameMode.DeathMatch );
                PlayerPrefs.SetInt("gameType", (int)PlayerType.Single );
                PlayerPrefs.SetInt("Stage", 0 );
                PlayerPrefs.SetInt("IsDualPlay", 1 );
                loadScene("SimpleBoard");
            }

			// dualP normalStandard2
			if (buttonName == "dualPlayStage2Standard"){
            	App.prepareForSinglePlay();
                AppConfig.SharedInstance.PlayerConfig.Setup(0);
                
                PlayerPrefs.SetInt("gameMode", (int)GameMode.Standard );
                PlayerPrefs.SetInt("gameType", (int)PlayerType.Single );
                PlayerPrefs.SetInt("Stage", 1 );
                PlayerPrefs.SetInt("IsDualPlay", 1 );
                loadScene("SimpleBoard");
            }

			// dualP normalDeathMatch2
			if (buttonName == "dualPlayStage2DeathMatch"){
            	App.prepareForSinglePlay();
                AppConfig.SharedInstance.PlayerConfig.Setup(0);
                
                PlayerPrefs.SetInt("gameMode", (int)GameMode.DeathMatch );
                PlayerPrefs.SetInt("gameType", (int)PlayerType.Single );
                PlayerPrefs.SetInt("Stage", 1 );
                PlayerPrefs.SetInt("IsDualPlay", 1 );
                loadScene("SimpleBoard");
            }
   
		            

			// Set by the group buttons, which change the parts belt in place instead of switching
			// page.
			if(ignoreNextScene){
				return;
			}
		
	        // Pressing the button of the page already shown does nothing.
	        if (nextScene != null && nextScene != currentScene) {
	            if (currentScene != null) {
	                // Disable current menu GuiQuadObjects
	                foreach(Transform obj in currentScene.transform) {
	                    MenuButton menuButton = (MenuButton)obj.gameObject.GetComponent(typeof(MenuButton));
	                    // Children named logo stay visible when leaving a page.
	                    if (menuButton != null && obj.gameObject.name != "logo") {
	                        menuButton.fadeOut();
	                        // changeTimer is set only when at least one MenuButton fades, so a
	                        // page without buttons allows an immediate next change.
	                        changeTimer = 0.55f;
	                    }
	                }
	            }

	            // Enable next menu GuiQuadObjects
	            if (nextScene != null) {
	                foreach(Transform obj in nextScene.transform) {
	                    MenuButton menuButton = (MenuButton)obj.gameObject.GetComponent(typeof(MenuButton));
	                    if (menuButton != null) {
	                        menuButton.fadeIn();
	                        changeTimer = 0.55f;
	                    }
	                }
	            }

                currentScene = nextScene;
	        }
		}

    }

    public void onButtonDown(string buttonName) {
        changeScene(buttonName);

        // The change sound plays on the main camera's AudioSource even when changeScene ignored
        // the press, for example during a fade.
        Camera.main.GetComponent<AudioSource>().clip = changeSceneSound;
        Camera.main.GetComponent<AudioSource>().Play();
    }

    public void loadScene(string sceneName) {
        // Searches the whole scene for an object named logo; Find returns null when there is none,
        // and the GetComponent call after it then throws.
        GameObject logo = GameObject.Find("logo");
        MenuButton logoButton = (MenuButton)logo.gameObject.GetComponent(typeof(MenuButton));
        if (logoButton != null) {
            logoButton.fadeOut();
        }

		EnableCamera(); // because fadeout character while stage is displayed

        // Fades the menu while the music fades and the scene loads.
        fadeoutButtons();
        StartCoroutine(_loadScene(sceneName));
    }

	/// <summary>
	/// Static entry for a completed login: refreshes the dual-play flag and checks the free bike
	/// parts through LoginManager.
	/// </summary>
	public static void LogIn(){
		RetrieveIsDualPlayUnlocked();
		CheckAllChargeFreeBikeParts();
	}

	static void CheckAllChargeFreeBikeParts(){
		LoginManager.CheckAllChargeFreeBikeParts();
	}

    public static void RetrieveIsDualPlayUnlocked(){
		// Resets the cached flag to false; Update reads it every frame to choose which dual-play
		// buttons show.
		isDualPlayUnlocked = false;
    }

    private void fadeoutButtons() {
        // Requires currentScene to be set, which changeScene does from Start onward.
        foreach(Transform obj in currentScene.transform) {
            MenuButton menuButton = (MenuButton)obj.gameObject.GetComponent(typeof(MenuButton));
            if (menuButton != null) {
                menuButton.fadeOut();
                changeTimer = 0.55f;
            }
        }
    }

    /// <summary>
    /// Runs for about one second: each frame lowers the BGM volume by the frame time, floored at 0,
    /// so a volume of 1 reaches 0 as the loop ends; the music then stops and the named scene
    /// replaces this one.
    /// </summary>
    private IEnumerator _loadScene(string sceneName) {
		float t = 1.0f;
		
        while(0 < t) {
            t -= Time.deltaTime;
            float volume = PNetHelper.GetBgmVolume();
            volume -= Time.deltaTime;
            volume = Mathf.Max(volume, 0.0f);
            PNetHelper.SetBgmVolume(volume);
            yield return 0;
        }
        PNetHelper.StopBgm();
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }
	
	private void SceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode){
		// Runs for every scene load while this object exists, but only a scene named "New Title"
		// with a logged-in user refreshes the unlock state and free parts.
		if (scene.name == "New Title"){
			if (PNetHelper.IsLoggedIn){
				RetrieveIsDualPlayUnlocked();
				CheckAllChargeFreeBikeParts();
			}
		}
	}

    private void OnDestroy() {
        // Pairs with the subscription in Awake so the static sceneLoaded event no longer calls
        // this manager after it is destroyed.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneLoaded;
    }

    void OnApplicationPause(bool pause) {
        // On pause the BGM stops unless the dashboard is open; on resume the title BGM restarts
        // only if it was stopped.
        if(pause) {
            if(!PNetHelper.IsDashboardOpen) {
                PNetHelper.StopBgm();
            }
        }
        else {
            if(PNetHelper.IsBgmStopped) {
                PNetHelper.PlayTitleBgm();
            }
        }
    }
}
