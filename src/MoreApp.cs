/*
 * Builds the promoted-apps panel from the entries in VGLib.vgLib.MoreApp. ShowMoreApp resets the
 * item list and starts the Spawner coroutine, which sizes the Container for the device orientation
 * and then instantiates one item per entry, one per frame, placing them in pairs that share a
 * column (landscape) or a row (portrait). The tmp and mrect fields are scratch space that each
 * insert overwrites. HideMoreApp has every spawned item destroy itself and then hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreApp : MonoBehaviour {

  public List<GameObject> MoreAppItem;
  public GameObject[] ItemPrefab;

  public GameObject Container;
  private GameObject tmp;
  private RectTransform mrect;
  private float dtsize;

  IEnumerator Spawner()
  {
    // Size the container for at least eight entries, even when fewer exist.
    int count = 8;
    if (count < VGLib.vgLib.MoreApp.Count)
    {
      count = VGLib.vgLib.MoreApp.Count;
    }

    // Pairs are rounded up and each is 295 units wide, so 8 entries give (4+0)*295 = 1180 and 9
    // entries give (4+1)*295 = 1475.
    dtsize = (count / 2 + count % 2) * 295;

    mrect = Container.GetComponent<RectTransform>();
    if (Input.deviceOrientation == DeviceOrientation.LandscapeRight || Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
    {
      mrect.sizeDelta = new Vector2(dtsize - 140f, mrect.sizeDelta.y);
      mrect.anchoredPosition = new Vector2(dtsize / 2, mrect.anchoredPosition.y);
      int d = 0;
      for (int i=0; i<VGLib.vgLib.MoreApp.Count; i++)
      {
        // Even indices use the first prefab as is; odd indices use the second prefab with its
        // offset mirrored (hs = -1). d only advances after an odd index, so items 0 and 1 share
        // slot 0, items 2 and 3 share slot 1, and so on.
        if (i % 2 == 0)
        {
          InsItemHorizontal(i, d, ItemPrefab[0], true, 1);
        }
        else
        {
          InsItemHorizontal(i, d, ItemPrefab[1], true, -1);
          d++;
        }
        yield return new WaitForEndOfFrame();
      }

    }
    else
    {
      mrect.sizeDelta = new Vector2(mrect.sizeDelta.x, dtsize + 10f);
      mrect.anchoredPosition = new Vector2(mrect.anchoredPosition.x, -dtsize / 2 - 140f);
      int d = 0;
      for (int i=0; i<VGLib.vgLib.MoreApp.Count; i++)
      {
        if (i % 2 == 0)
        {
          InsItemVerticle(i, d, ItemPrefab[0], true, 1);
        }
        else
        {
          InsItemVerticle(i, d, ItemPrefab[1], true, -1);
          d++;
        }
        yield return new WaitForEndOfFrame();
      }

    }
    
  }
  void InsItemHorizontal(int index, int d, GameObject prefab, bool b, int hs)
  {
    tmp = Instantiate(prefab) as GameObject;
    mrect = tmp.GetComponent<RectTransform>();
    mrect.SetParent(Container.transform, false);
    // Column x comes from the pair slot; y keeps the prefab's value, negated for the second item
    // of a pair.
    mrect.anchoredPosition = new Vector2(d * 295, hs * mrect.anchoredPosition.y);
    if (hs < 0)
    {
      mrect.offsetMax = new Vector2(mrect.offsetMax.x, -20f);
      mrect.offsetMin = new Vector2(mrect.offsetMin.x, 10f);
    }
    
    if (b)
    {
      tmp.GetComponent<Item>().SetItem(VGLib.vgLib.MoreApp[index]);
    }
    MoreAppItem.Add(tmp);
  }
  void InsItemVerticle(int index, int d, GameObject prefab, bool b, int hs)
  {
    tmp = Instantiate(prefab) as GameObject;
    mrect = tmp.GetComponent<RectTransform>();
    mrect.SetParent(Container.transform, false);
    // Rows step down 295 per pair slot; x is the prefab's value, negated for the second item of a
    // pair.
    mrect.anchoredPosition = new Vector2(hs * mrect.anchoredPosition.x, -d * 295);
    if (hs < 0)
    {
      mrect.offsetMax = new Vector2(-20f, mrect.offsetMax.y);
      mrect.offsetMin = new Vector2(10f, mrect.offsetMin.y);
    }
    if (b)
    {
      tmp.GetComponent<Item>().SetItem(VGLib.vgLib.MoreApp[index]);
    }
    MoreAppItem.Add(tmp);
  }
  public void HideMoreApp()
  {
    for (int a=0; a<MoreAppItem.Count; a++)
    {
      MoreAppItem[a].GetComponent<Item>().DestroyItem();
    }
    this.gameObject.SetActive(false);
  }
  public void ShowMoreApp()
  {
    // A fresh list, so HideMoreApp only touches items from this showing.
    MoreAppItem = new List<GameObject>();
    StartCoroutine(Spawner());
  }
}
