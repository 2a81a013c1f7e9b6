/*
 * Drives the home-screen promotions: a full-screen image, the MoreApp list and a smart more-apps
 * panel. Each show stores HomeScene.home.state in LastState before switching to MOREAPP, and the
 * matching hide restores it. isFirstTime is static, so it survives scene reloads, and once cleared
 * it is never set again here.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class VGAdsController : MonoBehaviour {

  public GameObject FullScreen, MoreApp, SmartMoreApp;
  
  public enum HomeState {NOTHING, FULLSCREEN, MOREAPP};
  public Configurations.State LastState;
  public static bool isFirstTime = true;

  Sprite sprite = null;

  void Start()
  {
    // The key evaluates to "LevelUnlocked-2".
    bool b = Utilities.PlayerPrefs.GetBool ("LevelUnlocked-" + 2, false);
    if (b && VGLib.vgLib.smartMoreApps.Count > 0 && isFirstTime) {
      isFirstTime = false;
      ShowSmartMoreApps ();
    }
    // If the smart panel branch already cleared isFirstTime, this returns without showing
    // anything, so at most one of the two popups appears.
    ShowFullScreen ();
  }

	void Update () {

	}
  
  void ShowFullScreen()
  {
    if (isFirstTime && VGLib.vgLib.FullSceenImage != null)
    {
      isFirstTime = false;
      HomeScene.home.state = Configurations.State.FULLSCREEN;

      // Sprite covers the whole texture with a centered pivot.
      sprite = Sprite.Create(VGLib.vgLib.FullSceenImage, new Rect(0, 0, VGLib.vgLib.FullSceenImage.width, VGLib.vgLib.FullSceenImage.height), new Vector2(0.5f, 0.5f));

      FullScreen.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
      FullScreen.SetActive(true);

      VGLib.vgLib.GA.LogScreen("Home Fullscreen");
    }
  }
  public void ClickImageFull()
  {
    VGLib.vgLib.SendEvent ("Click Fullscreen", "Advertisment", "Download");

    Application.OpenURL(VGLib.vgLib.dataInfo.appUrl);
    
    CloseFullScreen();
  }

  public void CloseFullScreen()
  {
    // Frees the downloaded texture, the sprite built from it and the popup object itself.
    Destroy(VGLib.vgLib.FullSceenImage);
    Destroy(sprite);
    Destroy(FullScreen);
    HomeScene.home.state = Configurations.State.NOTHING;
  }

  public void MoreAppShow()
  {
    LastState = HomeScene.home.state;
    HomeScene.home.state = Configurations.State.MOREAPP;
    MoreApp.SetActive(true);
    MoreApp.GetComponent<MoreApp>().ShowMoreApp();
    // Audio stays paused until MoreAppHide resumes it.
    AudioClipManager.instance.Pause();
  }

  public void MoreAppHide()
  {
    HomeScene.home.state = LastState;
    // HideMoreApp also deactivates the panel's own GameObject.
    MoreApp.GetComponent<MoreApp>().HideMoreApp();
    AudioClipManager.instance.Play();
  }

  public void ExitOK()
  {
    Application.Quit();
  }

  public void ShowSmartMoreApps()
  {
    LastState = HomeScene.home.state;
    HomeScene.home.state = Configurations.State.MOREAPP;
    SmartMoreApp.SetActive(true);
  }

  public void HideSmartMoreApps()
  {
    SmartMoreApp.SetActive(false);
    HomeScene.home.state = LastState;
    AudioClipManager.instance.Play();
  }

}
