/*
 * Fills a list cell's three texts from a MoreVo, then downloads the thumbnail in a coroutine and
 * turns the received bytes into a sprite once the request ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>A cell of the more-apps list, filled from one MoreVo.</summary>
public class Item : MonoBehaviour
{
    public Text title;
    public Text description;
    public Text star;
    public Image thumbnail;

    public void SetItem(MoreVo vo)
    {
        title.text = vo.title;
        description.text = vo.description;
        star.text = vo.star;
        StartCoroutine(LoadThumbnail(vo.thumbnailUrl));
    }

    IEnumerator LoadThumbnail(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // If the download fails, the error is logged and the thumbnail keeps whatever sprite it
        // had.
        if (www.error != null)
        {
            Debug.Log(www.error);
            yield break;
        }
        // The 1 by 1 size is only a starting value; in Unity LoadImage resizes the texture to the
        // image.
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(www.bytes);
        thumbnail.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public void DestroyItem()
    {
        Destroy(gameObject);
    }
}
