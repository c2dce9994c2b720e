/*
 * Drives the title scene. Menu navigation is one reactive State value that button handlers set and
 * that outside code can observe through CurrentState. Handlers also write the match choices to
 * PlayerPrefs keys, namely player count, stage, game mode and match length. StartMatch fades out
 * the BGM and then loads the board scene, which presumably reads those keys. Awake publishes the
 * instance and applies the saved graphics and volume settings. Start finds the back buttons by
 * hierarchy path, waits for bootChecker and then plays the intro tweens. Escape in Update maps the
 * current state to a back button and clicks it, so it reuses the same handlers as a tap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using System.Collections;

using UnityStandardAssets.ImageEffects;


public class NewTitleSceneManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so the most recent instance to wake is the one Current returns.
	/// </summary>
	static NewTitleSceneManager current;

    /// <summary>
    /// The stage states carry the player count, so returning from a stage can pick OnePlayer or
    /// TwoPlayer without a separate flag.
    /// </summary>
    public enum State {
        Main,

        OnePlayer,
        OnePlayerStage1,
        OnePlayerStage2,
        OnePlayerStage3,
        OnePlayerStage4,

        TwoPlayer,
        TwoPlayerStage1,
        TwoPlayerStage2,
        TwoPlayerStage3,
        TwoPlayerStage4,

        MatchTypeSelect,

        Customize,
        BodyCustomize,
        TireCustomize,
        WheelCustomize,
        ColorCustomize,
        AbilityList,
        AuraList,
    }
    /// <summary>
    /// Starts at Main. It is disposed in OnDestroy, which completes any subscriptions made through
    /// CurrentState.
    /// </summary>
    readonly ReactiveProperty<State> currentState = new ReactiveProperty<State>(State.Main);
    /// <summary>
    /// The stage state that OnStandard left for the match length panel; back from the panel returns to it.
    /// </summary>
    State stageBeforeMatchType;


	/// <summary>
	/// These stay null until FindButtons runs at the start of Start; Update sends "OnClick" to them
	/// when Escape is pressed.
	/// </summary>
	GameObject backToHomeFromStageSelectButton;
	GameObject backToHomeFromCustomizeButton;
	GameObject backToStageSelectButton;
	GameObject backToCustomizeFromBodyCustomizeButton;
	GameObject backToCustomizeFromTireCustomizeButton;
	GameObject backToCustomizeFromWheelCustomizeButton;
	GameObject backToCustomizeFromColorCustomizeButton;
	GameObject backToCustomizeFromAbilityListButton;
	GameObject backToCustomizeFromAuraListButton;
	
    /// <summary>
    /// Panel for choosing the match length. OnStandard activates it and slides it in, and
    /// StartShortMatch or StartNormalMatch deactivates it.
    /// </summary>
    [SerializeField]
    GameObject matchType;
    
    public BootChecker bootChecker;

    public UITweener[] tweens;
    public UITweener loadingSplash;
    public UITweener   standardTween;
	public UITweener deathMatchTween;

    public GameObject blackPanel;
    public GameObject configWindow;
    public GameObject configButton;
    public GameObject UIPanel;
    Animator configButtonAnim;
    public Camera mainCamera;


    public static NewTitleSceneManager Current {
        get { return current; }
    }

    public IReadOnlyReactiveProperty<State> CurrentState {
        get { return currentState; }
    }
    
	/// <summary>
	/// Writes the same gameMode and Stage keys as the offline path and forces IsDualPlay to 0.
	/// Unlike StartOfflineMatch, it sets no gameType and does not call App.prepareForSinglePlay.
	/// </summary>
	public void StartNetworkMatch(GameMode gameMode, GameStage stage) {
		PlayerPrefs.SetInt("gameMode", (int)gameMode);
		PlayerPrefs.SetInt("Stage", (int)stage);
		PlayerPrefs.SetInt("IsDualPlay", 0);
		
		StartCoroutine("StartMatch");
	}
	
    void Awake() {
        current = this;
        
        // The animator bool "ConfigOn" is turned off when leaving the main menu and on again when
        // returning to it.
        configButtonAnim = configButton.GetComponent<Animator>();

        PNetHelper.PlayTitleBgm();
        LoadAndApplySettings();
    }

    /// <summary>
    /// Returns a level for LoadAndApplySettings: 0 is high, 1 is middle and 2 is low. It changes no
    /// settings itself. OpenGLES2 stays at 2 whatever its shader level. OpenGLES3, Metal and any
    /// other device start at 1 and rise to 0 when the shader level is at least 30. For example,
    /// Metal with shader level 50 gives 0, and a device reporting 25 keeps 1.
    /// </summary>
    public int SetGraphicsBySystemSpecs() {
        int graphicsLevel = 2;

        switch (SystemInfo.graphicsDeviceType) {
        case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2:
            graphicsLevel = 2;
            break;      

        case UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3:
        case UnityEngine.Rendering.GraphicsDeviceType.Metal:
            graphicsLevel = 1;
            break;  

        //else        
        default:
            graphicsLevel = 1;
            break;
        }

        if (graphicsLevel == 1) {
            int graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
            if (graphicsShaderLevel >= 30) {
                graphicsLevel = 0; //High graphics
            }        
        }       
        return graphicsLevel;
    }    

    /// <summary>
    /// A stored value of -1 (the default when nothing is saved) triggers auto-detection. The
    /// detected level is not written back, so detection repeats on every scene load.
    /// </summary>
    void LoadAndApplySettings() {
        //画質関連

        int graphicsSettings = PlayerPrefs.GetInt("graphicsSettings", -1);

        if (graphicsSettings < 0) {
            graphicsSettings = SetGraphicsBySystemSpecs();
        }
     
        // Case 0 leaves both camera effects as configured in the scene. Case 1 enables bloom and
        // destroys blur. Any other value, including 2, destroys both. Destroy takes effect at the
        // end of the frame.
        switch (graphicsSettings) {  
        //High
        case 0:
            break;

        //Middle
        case 1:
            mainCamera.GetComponent<BloomOptimized>().enabled = true;
            Destroy(mainCamera.GetComponent<BlurOptimized>());          
            break;  
            
        //Low
        default:
            Destroy(mainCamera.GetComponent<BloomOptimized>());
            Destroy(mainCamera.GetComponent<BlurOptimized>()); 
            break;          
        }
        
        
        //音量関連
        var bgmVol = PlayerPrefs.GetFloat("bgmVolSettings", 1.0f);
        // The saved BGM volume defaults to 1.0. It is reapplied on each title load, which also
        // undoes the fade-out done by FadeOutBgm.
        PNetHelper.SetBgmVolume(bgmVol);
    }

    public void Update() {
        
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // MatchTypeSelect and any state without a case are ignored, so Escape does nothing
            // while the match length panel is open.
            switch (currentState.Value) {
            case State.Main: 
                PNetHelper.StopBgm();
                // The BGM is stopped before quitting.
                Application.Quit();
                break;
            
            case State.OnePlayer:
            case State.TwoPlayer:
                // Both player-count menus share one back button under "4. Stage Select".
                backToHomeFromStageSelectButton.SendMessage("OnClick");
                break;
            
            case State.Customize: 
                backToHomeFromCustomizeButton.SendMessage("OnClick");
                break;
            
            case State.OnePlayerStage1:
            case State.OnePlayerStage2:
            case State.OnePlayerStage3:
            case State.OnePlayerStage4:
            case State.TwoPlayerStage1:
            case State.TwoPlayerStage2:
            case State.TwoPlayerStage3:
            case State.TwoPlayerStage4:
                // All eight stage states go back through the single button found under "5. Mode
                // Select".
                backToStageSelectButton.SendMessage("OnClick");
                break;
                
            case State.BodyCustomize: 
                backToCustomizeFromBodyCustomizeButton.SendMessage("OnClick");
                break;
            
            case State.TireCustomize:  
            backToCustomizeFromTireCustomizeButton.SendMessage("OnClick");            
            break;
            
            case State.WheelCustomize:
                backToCustomizeFromWheelCustomizeButton.SendMessage("OnClick");
                break;
                
            case State.ColorCustomize:
                backToCustomizeFromColorCustomizeButton.SendMessage("OnClick");
                break;
            
            case State.AbilityList:
                backToCustomizeFromAbilityListButton.SendMessage("OnClick");
                break;

            case State.AuraList:
                backToCustomizeFromAuraListButton.SendMessage("OnClick");
                break;
            }
        }
    }

	/// <summary>
	/// Each lookup walks a fixed chain of object names, so renaming or re-parenting any node makes
	/// FindChild return null and the next step throw. The lookups under "4. Stage Select" and "5.
	/// Mode Select" also depend on child order through GetChild(2).
	/// </summary>
	private void FindButtons() {
		var stageSelect0 = GameObject.Find("4. Stage Select");
		// Third child by index, not by name.
		Transform tweenTrans0 = stageSelect0.transform.GetChild(2);
		
		Transform anchor0 = tweenTrans0.gameObject.transform.FindChild("3. Back");
		Transform tween0 = anchor0.gameObject.transform.FindChild("Tween");
		Transform button0 = tween0.gameObject.transform.FindChild("Button");
		
		backToHomeFromStageSelectButton = button0.gameObject;


		var customize3 = GameObject.Find("6. Customize");
		Transform back3 = customize3.transform.FindChild("Back Button");
		
		Transform anchor3 = back3.gameObject.transform.FindChild("Anchor");
		Transform tween3 = anchor3.gameObject.transform.FindChild("Tween");
		Transform button3 = tween3.gameObject.transform.FindChild("Button");
		
		backToHomeFromCustomizeButton = button3.gameObject;


		var modeSelect4 = GameObject.Find("5. Mode Select");
		Transform tweenTrans4 = modeSelect4.transform.GetChild(2);
		
		Transform anchor4 = tweenTrans4.gameObject.transform.FindChild("3. Back");
		Transform tween4 = anchor4.gameObject.transform.FindChild("Tween");
		Transform button4 = tween4.gameObject.transform.FindChild("Button");
		
		backToStageSelectButton = button4.gameObject;

		
		// The six customize back buttons share the path from "Second Menues", then the submenu
		// name, then Offset, Tween, Panel, Offset and Button. Only the submenu name differs
		// between them.
		var customize5 = GameObject.Find("6. Customize");
		Transform menus5 = customize5.transform.FindChild("Menues");
		Transform anchor5 = menus5.gameObject.transform.FindChild("Anchor");
		Transform secondMenu5 = anchor5.gameObject.transform.FindChild("Second Menues");
		Transform bodyCustomize5 = secondMenu5.gameObject.transform.FindChild("1. Body");
		Transform offset5 = bodyCustomize5.gameObject.transform.FindChild("Offset");
		Transform tween5 = offset5.gameObject.transform.FindChild("Tween");
		Transform panel5 = tween5.gameObject.transform.FindChild("Panel");
		Transform offset52 = panel5.gameObject.transform.FindChild("Offset");
		Transform button5 = offset52.gameObject.transform.FindChild("Button");

		backToCustomizeFromBodyCustomizeButton = button5.gameObject;


		var customize6 = GameObject.Find("6. Customize");
		Transform menus6 = customize6.transform.FindChild("Menues");
		Transform anchor6 = menus6.gameObject.transform.FindChild("Anchor");
		Transform secondMenu6 = anchor6.gameObject.transform.FindChild("Second Menues");
		Transform tireCustomize6 = secondMenu6.gameObject.transform.FindChild("2. Tire");
		Transform offset6 = tireCustomize6.gameObject.transform.FindChild("Offset");
		Transform tween6 = offset6.gameObject.transform.FindChild("Tween");
		Transform panel6 = tween6.gameObject.transform.FindChild("Panel");
		Transform offset62 = panel6.gameObject.transform.FindChild("Offset");
		Transform button6 = offset62.gameObject.transform.FindChild("Button");
		
		backToCustomizeFromTireCustomizeButton = button6.gameObject;


		var customize7 = GameObject.Find("6. Customize");
		Transform menus7 = customize7.transform.FindChild("Menues");
		Transform anchor7 = menus7.gameObject.transform.FindChild("Anchor");
		Transform secondMenu7 = anchor7.gameObject.transform.FindChild("Second Menues");
		Transform wheelCustomize7 = secondMenu7.gameObject.transform.FindChild("3. Wheel");
		Transform offset7 = wheelCustomize7.gameObject.transform.FindChild("Offset");
		Transform tween7 = offset7.gameObject.transform.FindChild("Tween");
		Transform panel7 = tween7.gameObject.transform.FindChild("Panel");
		Transform offset72 = panel7.gameObject.transform.FindChild("Offset");
		Transform button7 = offset72.gameObject.transform.FindChild("Button");
		
		backToCustomizeFromWheelCustomizeButton = button7.gameObject;


		var customize8 = GameObject.Find("6. Customize");
		Transform menus8 = customize8.transform.FindChild("Menues");
		Transform anchor8 = menus8.gameObject.transform.FindChild("Anchor");
		Transform secondMenu8 = anchor8.gameObject.transform.FindChild("Second Menues");
		Transform colorCustomize8 = secondMenu8.gameObject.transform.FindChild("4. Color");
		Transform offset8 = colorCustomize8.gameObject.transform.FindChild("Offset");
		Transform tween8 = offset8.gameObject.transform.FindChild("Tween");
		Transform panel8 = tween8.gameObject.transform.FindChild("Panel");
		Transform offset82 = panel8.gameObject.transform.FindChild("Offset");
		Transform button8 = offset82.gameObject.transform.FindChild("Button");
		
		backToCustomizeFromColorCustomizeButton = button8.gameObject;


		var customize9 = GameObject.Find("6. Customize");
		Transform menus9 = customize9.transform.FindChild("Menues");
		Transform anchor9 = menus9.gameObject.transform.FindChild("Anchor");
		Transform secondMenu9 = anchor9.gameObject.transform.FindChild("Second Menues");
		Transform abilityList9 = secondMenu9.gameObject.transform.FindChild("5. Abilities");
		Transform offset9 = abilityList9.gameObject.transform.FindChild("Offset");
		Transform tween9 = offset9.gameObject.transform.FindChild("Tween");
		Transform panel9 = tween9.gameObject.transform.FindChild("Panel");
		Transform offset92 = panel9.gameObject.transform.FindChild("Offset");
		Transform button9 = offset92.gameObject.transform.FindChild("Button");
		
		backToCustomizeFromAbilityListButton = button9.gameObject;


		var customize10 = GameObject.Find("6. Customize");
		Transform menus10 = customize10.transform.FindChild("Menues");
		Transform anchor10 = menus10.gameObject.transform.FindChild("Anchor");
		Transform secondMenu10 = anchor10.gameObject.transform.FindChild("Second Menues");
		Transform auraList10 = secondMenu10.gameObject.transform.FindChild("6. Auras");
		Transform offset10 = auraList10.gameObject.transform.FindChild("Offset");
		Transform tween10 = offset10.gameObject.transform.FindChild("Tween");
		Transform panel10 = tween10.gameObject.transform.FindChild("Panel");
		Transform offset102 = panel10.gameObject.transform.FindChild("Offset");
		Transform button10 = offset102.gameObject.transform.FindChild("Button");
		
		backToCustomizeFromAuraListButton = button10.gameObject;
	}

	void OnDestroy() {
        // The field is readonly and initialised at declaration, so this check only guards against
        // destruction before field setup.
        if (currentState == null) { 
            return;
        } 

        currentState.Dispose();
    }

    void OnOnePlayer() {
    	currentState.Value = State.OnePlayer;
    	// IsDualPlay is 0 here and 1 in OnTwoPlayers; StartNetworkMatch forces it back to 0.
    	PlayerPrefs.SetInt("IsDualPlay", 0);
    	configButtonAnim.SetBool("ConfigOn", false);
    }

    void OnTwoPlayers() {
        currentState.Value = State.TwoPlayer;
		PlayerPrefs.SetInt("IsDualPlay", 1);
		configButtonAnim.SetBool("ConfigOn", false);		
    }

    void OnStage1() {
        // Any state other than OnePlayer gives the two-player variant. The Stage key is
        // zero-based, so stage 1 stores 0 and stage 4 stores 3.
        currentState.Value = (currentState.Value == State.OnePlayer) ? State.OnePlayerStage1 : State.TwoPlayerStage1;
        PlayerPrefs.SetInt("Stage", 0);
    }

    void OnStage2() {
        currentState.Value = (currentState.Value == State.OnePlayer) ? State.OnePlayerStage2 : State.TwoPlayerStage2;
        PlayerPrefs.SetInt("Stage", 1);
    }

    void OnStage3() {
        currentState.Value = (currentState.Value == State.OnePlayer) ? State.OnePlayerStage3 : State.TwoPlayerStage3;
        PlayerPrefs.SetInt("Stage", 2);
    }

    void OnStage4() {
        currentState.Value = (currentState.Value == State.OnePlayer) ? State.OnePlayerStage4 : State.TwoPlayerStage4;
        PlayerPrefs.SetInt("Stage", 3);
    }


    /// <summary>
    /// Stores gameMode 0 and opens the match length panel instead of starting at once. The current
    /// stage state is remembered so that going back can restore it; for example, OnePlayerStage3
    /// becomes MatchTypeSelect and back returns to OnePlayerStage3. The two mode button tweens are
    /// played backward to hide them.
    /// </summary>
    void OnStandard() {
	    PlayerPrefs.SetInt("gameMode", 0);
    
	    matchType.SetActive(true);
	    matchType.GetComponent<TweenPosition>().Play(true);
	    
	    stageBeforeMatchType = currentState.Value;
	    currentState.Value = State.MatchTypeSelect;
	    
		standardTween.Play(false);
		deathMatchTween.Play(false);
    }

    /// <summary>
    /// Stores gameMode 1 and starts straight away, with no match length panel.
    /// </summary>
    void OnDeathMatch() {
	    PlayerPrefs.SetInt("gameMode", 1);
		StartOfflineMatch(); 
    }

    void OnNetwork() {
	    // In the editor this handler does nothing.
	    if (!Application.isEditor) {
	        PNetHelper.LaunchDashboard();
	    }
    }

    void OnCustomize() {
        // Each customize handler reports its own name as the screen view before switching state.
        PNetHelper.GASendScreenView("OnCustomize");
        currentState.Value = State.Customize;
        configButtonAnim.SetBool("ConfigOn", false);
    }

    void OnBodyCustomize() {
        PNetHelper.GASendScreenView("OnBodyCustomize");
        currentState.Value = State.BodyCustomize; 
    }

    void OnTireCustomize() {
        PNetHelper.GASendScreenView("OnTireCustomize");
        currentState.Value = State.TireCustomize; 
    }

    void OnWheelCustomize() {
        PNetHelper.GASendScreenView("OnWheelCustomize");
        currentState.Value = State.WheelCustomize; 
    }

    void OnColorCustomize() {
        PNetHelper.GASendScreenView("OnColorCustomize");
        currentState.Value = State.ColorCustomize;
    }

    void OnAbilityList() {
        PNetHelper.GASendScreenView("OnAbilityList");
        currentState.Value = State.AbilityList;
    }

    void OnAuraList() {
        PNetHelper.GASendScreenView("OnAuraList");
        currentState.Value = State.AuraList;
    }

    void OnBackToMainMenu() {
    	currentState.Value = State.Main;
    	// Re-shows the config button that the player-count and customize handlers hid.
    	configButtonAnim.SetBool("ConfigOn", true);
    }

    /// <summary>
    /// Stage states return to the matching player count; MatchTypeSelect reverses its tween, returns
    /// to the stage state that OnStandard left and brings the two mode buttons back.
    /// </summary>
    void OnBackToStageSelect() {
        // States without a case leave currentState unchanged.
        switch (currentState.Value) {
        //Box自体が異なる
            case State.OnePlayerStage1:
            case State.OnePlayerStage2:
            case State.OnePlayerStage3:
            case State.OnePlayerStage4:
                currentState.Value = State.OnePlayer;
                break;

            case State.TwoPlayerStage1:
            case State.TwoPlayerStage2:
            case State.TwoPlayerStage3:
            case State.TwoPlayerStage4:
                currentState.Value = State.TwoPlayer;
                break;

            case State.MatchTypeSelect:
               matchType.GetComponent<TweenPosition>().Play(false);
                currentState.Value = stageBeforeMatchType;
                standardTween.Play(true);
                deathMatchTween.Play(true);
                break;
        }
    }

    void OnBackToCustomize() {
    	currentState.Value = State.Customize;
    }

	/// <summary>
	/// Shared by OnDeathMatch, StartShortMatch and StartNormalMatch. It writes gameType 0 and
	/// prepares single play before the coroutine begins its fade.
	/// </summary>
	void StartOfflineMatch() {
	    PlayerPrefs.SetInt("gameType", 0);
	    App.prepareForSinglePlay();
    
	    StartCoroutine("StartMatch");
	}
	
	/// <summary>
	/// Stores matchType 1 for short and 0 for normal, and hides the panel immediately without
	/// reversing its tween.
	/// </summary>
	public void StartShortMatch() {
		PlayerPrefs.SetInt("matchType", 1);
		matchType.SetActive(false);
		StartOfflineMatch();
	}
	public void StartNormalMatch() {
		PlayerPrefs.SetInt("matchType", 0);
		matchType.SetActive(false);
		StartOfflineMatch();
	}
	
	
    /// <summary>
    /// Started by name, so it can also be stopped by name. The splash starts first, and the scene
    /// load waits for the BGM fade to finish.
    /// </summary>
    IEnumerator StartMatch() {
        loadingSplash.Play(true);
        yield return StartCoroutine(FadeOutBgm()); //Bgmのフェードアウトを待つ。
        SceneManager.LoadScene("SimpleBoard");
    }

    /// <summary>
    /// t falls from 1 by the frame delta, so the fade lasts about one second. The volume is the
    /// starting volume times t; for example, 0.8 at t = 0.5 gives 0.4. The loop exits before
    /// reaching exactly zero, so StopBgm ends the track.
    /// </summary>
    IEnumerator FadeOutBgm() {
        float bgmVol = PNetHelper.GetBgmVolume();
        float t = 1f;
        while (t > 0f) {
            PNetHelper.SetBgmVolume(bgmVol*t);
            t -= Time.deltaTime;
            yield return null;
        }   

        PNetHelper.StopBgm();
    }    
    
    IEnumerator Start() {
    	// Runs before the first Update, so the Escape targets exist by the time Escape is read.
    	FindButtons();

        // Polls once per frame; the intro tweens stay idle until bootChecker reports ready.
        while (!bootChecker.IsReady()) {
            yield return null;
        }

        
        foreach(UITweener tween in tweens) {
            tween.Play(true);
        }
    }
    
    /// <summary>
    /// On pause, the BGM stops unless the dashboard is open. On resume, the title BGM restarts only
    /// when PNetHelper reports it stopped.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (pause) {
            if (!PNetHelper.IsDashboardOpen) {
                PNetHelper.StopBgm();
            } 
        } else {
            if (PNetHelper.IsBgmStopped) {
                PNetHelper.PlayTitleBgm();
            }
        }
    }
    
    void OnShowPrivacyPolicy() {
        PNetHelper.ShowPrivacyPolicy();
    }

    /// <summary>
    /// Swaps the main UI for the config window behind the black panel. OnConfigWindowClose restores
    /// exactly these four objects.
    /// </summary>
    public void OnConfigButtonClicked() {
        configButton.SetActive (false);
        blackPanel.SetActive (true);
        configWindow.SetActive (true);
        UIPanel.SetActive (false);
    }

    public void OnConfigWindowClose() {
        configButton.SetActive (true);
        blackPanel.SetActive (false);
        configWindow.SetActive (false);
        UIPanel.SetActive (true);
    }
}
