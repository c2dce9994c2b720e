/*
 * Decides at launch whether to show a news splash. It waits for datastore data and shows a freshly
 * downloaded image when the splash type differs from the saved one; otherwise, or on any failure,
 * it goes to the title scene.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;


public class SplashController : MonoBehaviour 
{
    public GameObject newsSplash;
    public GameObject failedConnWindow;

    public RawImage splashImg;
    private const string SPLASH_URL = "http://splash.example/launch_splash.png";

    void Start()
    {
        // Any error, including no data within 4 seconds, shows the failure window and loads the
        // title 3 seconds later.
        CloudDatastore.Instance
            .ObserveNextData()
            .Timeout(TimeSpan.FromSeconds(4))
            .DoOnError( (Exception e) => 
                {
                    failedConnWindow.SetActive(true);
                    // AddTo ties the timer and each subscription to this component's GameObject,
                    // disposing them when it is destroyed.
                    Observable.Timer(TimeSpan.FromSeconds(3))
                        .Subscribe((x) =>
                            {
                                this.OnCloseButtonClicked();
                            })
                        .AddTo(this);
                })
            .Subscribe((data) =>
                {
                    string splashType = data.GetSplashType();
                    // With the default of " ", a first launch loads the splash for any other type.
                    if( PlayerPrefs.GetString("SplashType", " ") != splashType)
                    {
                        LoadSplash(splashType);
                    }
                    else{
                        this.OnCloseButtonClicked();
                    }
                })
            .AddTo(this);
    }
    
    /// <summary>
    /// splashType is only saved here; the image always comes from the fixed SPLASH_URL, with a 5
    /// second timeout handled like the one in Start.
    /// </summary>
    private void LoadSplash(string splashType)
    {
        Texture2D tex = new Texture2D(480, 320);
        ObservableWWW.GetWWW(SPLASH_URL)
            .Timeout(TimeSpan.FromSeconds(5))
            .DoOnError( (Exception e) => 
                {
                    failedConnWindow.SetActive(true);
                    Observable.Timer(TimeSpan.FromSeconds(3))
                        .Subscribe((x) =>
                            {
                                this.OnCloseButtonClicked();
                            })
                        .AddTo(this);
                })
            .Subscribe((w) =>
                {
                    if (String.IsNullOrEmpty(w.error))
                    {
                        w.LoadImageIntoTexture(tex);
                        splashImg.texture = tex;
                        newsSplash.SetActive(true);
                        // Saved once shown, so only a change of type shows the splash again, and a
                        // splash that failed to load is tried on the next launch.
                        PlayerPrefs.SetString("SplashType", splashType);
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        failedConnWindow.SetActive(true);
                        // A response that carries an error waits only 1 second before moving on.
                        Observable.Timer(TimeSpan.FromSeconds(1))
                            .Subscribe((x) =>
                                {
                                    this.OnCloseButtonClicked();
                                })
                            .AddTo(this);
                    }
                })
            .AddTo(this);
    }

    /// <summary>
    /// Loads the title scene; the splash's close and every failure path end here.
    /// </summary>
    public void OnCloseButtonClicked()
    {
        SceneManager.LoadScene("New Title");
        newsSplash.SetActive(false);
    }
}
