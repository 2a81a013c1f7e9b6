/*
 * Shows one promoted app. LoadItem turns on the loading indicator and starts a coroutine that
 * downloads imageUrl, decodes it into a sprite and calls SetSprite to show it with the download
 * button. OnClickItem opens appUrl and reports a click event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SmartMoreAppItem : MonoBehaviour
{
	public string appUrl = string.Empty;
	public string imageUrl = string.Empty;
	[HideInInspector]
	public Sprite icon;
	public UnityEngine.UI.Image imageAds;
	public GameObject downloadBtn;
	public GameObject loading;

	public void LoadItem()
	{
		// An empty imageUrl leaves the item with no image and the loading indicator untouched.
		if (!string.IsNullOrEmpty(imageUrl))
		{
			loading.SetActive(true);
			StartCoroutine(LoadIcon(imageUrl));
		}
	}

	IEnumerator LoadIcon(string URL)
	{
		// Only a URL whose last dot sits four characters from the end, as in "icon.png", is loaded;
		// any other URL ends the load with no request.
		if (URL.LastIndexOf('.') != URL.Length - 4)
		{
			loading.SetActive(false);
			yield break;
		}

		WWW imgurl = new WWW (URL);
		yield return imgurl;

		if (imgurl.error == null) {
			// The 1x1 size is only a starting size; LoadImage resizes the texture to the decoded
			// image.
			Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24 , false);
			texture.LoadImage(imgurl.bytes);
			icon = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
			SetSprite (icon);
			imgurl.Dispose ();
		} else {
			Debug.Log (imgurl.error);
			imgurl.Dispose ();
		}
	}

	public void SetSprite(Sprite newSprite)
	{
		imageAds.sprite = icon;
		loading.SetActive(false);
		downloadBtn.SetActive(true);
	}

	public void OnClickItem()
	{
		// With an empty appUrl a click neither opens anything nor sends the event.
		if (!string.IsNullOrEmpty(appUrl))
		{
			Application.OpenURL(appUrl);
			VGLib.vgLib.SendEvent("More App Click", "More App", "Download");
		}
	}

}
