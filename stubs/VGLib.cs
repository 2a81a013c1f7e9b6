// Stand-in for the VGLib promotion and analytics SDK (VGLib.vgLib): instead of asking its server it
// reads the answer from a JSON file in the working directory when one is there (smartMoreApps,
// moreApps, dataInfo, rateUrl, packageName), loads the fullscreen image that dataInfo names, and
// prints each event and screen it is sent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class VGLib : MonoBehaviour
{
    public static VGLib vgLib;
    public static string file = "promotions.json";

    public List<SmartMoreApp> smartMoreApps = new List<SmartMoreApp>();
    public List<MoreVo> MoreApp = new List<MoreVo>();
    public Texture2D FullSceenImage;
    public AdvertiseVo dataInfo = new AdvertiseVo();
    public string RateURL = string.Empty;
    public string packageName = string.Empty;
    public Analytics GA = new Analytics();

    public class Analytics
    {
        public void LogScreen(string screen) => Console.WriteLine("VGLib screen: " + screen);
    }

    /// <summary>The file's shape: what the server would answer.</summary>
    class Answer
    {
        public List<SmartMoreApp> smartMoreApps;
        public List<MoreVo> moreApps;
        public AdvertiseVo dataInfo;
        public string rateUrl;
        public string packageName;
    }

    /// <summary>One SDK a run: a later copy, as a scene is loaded again, removes itself.</summary>
    void Awake()
    {
        if (vgLib != null && vgLib != this)
        {
            Destroy(gameObject);
            return;
        }
        vgLib = this;
        DontDestroyOnLoad(gameObject);
        if (!File.Exists(file)) return;
        Answer answer = JsonMapper.ToObject<Answer>(File.ReadAllText(file));
        smartMoreApps = answer.smartMoreApps ?? smartMoreApps;
        MoreApp = answer.moreApps ?? MoreApp;
        dataInfo = answer.dataInfo ?? dataInfo;
        RateURL = answer.rateUrl ?? RateURL;
        packageName = answer.packageName ?? packageName;
        if (!string.IsNullOrEmpty(dataInfo.thumbnailUrl)) StartCoroutine(LoadFullScreen(dataInfo.thumbnailUrl));
    }

    IEnumerator LoadFullScreen(string url)
    {
        WWW www = new WWW(url);
        if (!www.isDone) yield return www;
        Texture2D texture = new Texture2D(1, 1);
        if (www.error == null && texture.LoadImage(www.bytes)) FullSceenImage = texture;
        else Console.WriteLine("VGLib: no fullscreen image at " + url);
    }

    public void SendEvent(string action, string category, string label) =>
        Console.WriteLine("VGLib event: " + action + " / " + category + " / " + label);
}
