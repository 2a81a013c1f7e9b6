/*
 * Spawns and recycles short-lived visual effects on a hexagonal bubble board: bursts around a
 * cell, sweeps across columns, vine bursts, and one-off bird and burst prefabs. Board cells become
 * positions through gameplayController._bubbleBoard.IndexToPosition. Odd rows are offset by half a
 * cell, so which columns are neighbors depends on y % 2. Burst sprites share one pool,
 * EffectBubbles: a spawner dequeues an object and plays an Animator state, then HiddenEffect
 * deactivates it after a delay and puts it back. Vines instead use one cached slot per type in the
 * Tree fields, and the IEnumerator methods must be run with StartCoroutine so their waves are
 * staggered.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using LitJson;
using System.Collections.Generic;

/*
 * 爆破特效类
 * 插入默认大象
 * 飞翔大象
 * 爆破钻石
 * 创建水晶(未使用)
 * 创建藤蔓爆破
 * 创建燃烧蔓延爆破
 */
public class Effect : MonoBehaviour {

    /// <summary>
    /// Set in Awake so other scripts reach the component through Effect.instance; if several Effect
    /// components wake, the last one is kept.
    /// </summary>
    public static Effect instance;
	/// <summary>
	/// Supplies _bubbleBoard, whose IndexToPosition maps every (column, row) used below to a
	/// position; it must be assigned before any burst method runs.
	/// </summary>
	public GameplayController gameplayController;
    /// <summary>
    /// Tree1Green, Tree3Green, Tree11Green and Tree3Red are the cached vine objects for types 0, 1,
    /// 2 and 3; Spawner reuses one when it is inactive and HiddenEffect stores the finished object
    /// back into it.
    /// </summary>
    public GameObject Tree1Green;
    public GameObject Tree3Green;
    public GameObject Tree11Green;
    public GameObject Tree3Red;
    /// <summary>
    /// Prefab for every pooled burst sprite; it needs a SpriteRenderer and an Animator with the
    /// FireActive, EarthActive, SunExplore, WaterActive and WaterExplore states that the spawners
    /// play.
    /// </summary>
    public GameObject effect;
    /// <summary>
    /// Indexed by vine type 0–3 in BreakLeafBubble, so it needs at least four entries.
    /// </summary>
    public GameObject[] LeafPrefabs; // 藤蔓
    public GameObject BirdPrefab; // 大象
    public GameObject Bird2;//爆炸火花
    public GameObject bird3;//爆炸泡泡
    /// <summary>
    /// InsBird2 reads elements 0 and 1, so at least two are needed.
    /// </summary>
    public GameObject[] birds;//爆炸通花
    public GameObject Crystal; // 水晶
    public GameObject DragonBurst; // 钻石爆炸
    public GameObject Particle;
    public GameObject CombineFirstEffect;
    /// <summary>
    /// Pool of finished burst objects shared by every burst method; HiddenEffect enqueues with type
    /// -1 and the spawners dequeue.
    /// </summary>
    public Queue<GameObject> EffectBubbles = new Queue<GameObject>();
	public SkeletonAnimation bird;

    private float BIRD_FLY_TIME = 2f;
    /// <summary>
    /// Seconds a vine stays visible before HiddenEffect hides it.
    /// </summary>
    private float VINE_TIME = 2f;
    /// <summary>
    /// Holds the most recent object from BirdFlying or BurstDragon; each call overwrites it.
    /// </summary>
    private GameObject tmp;
    private GameObject newPrefab;
    public GameObject Bird2NewPrefab;
    public GameObject bird4Prefab;
    public GameObject bird5Prefab;

    private void Awake()
    {
        instance = this;
    }
    public void CreateBird()
    {
        InsBird2();
    }
    /// <summary>
    /// Instantiates four prefabs, each at its prefab's own position, and keeps the references in
    /// newPrefab, Bird2NewPrefab, bird4Prefab and bird5Prefab, replacing earlier ones; nothing here
    /// hides or destroys them.
    /// </summary>
    public void InsBird2() // 生成默认大象（123）
    {
        newPrefab = Instantiate(Bird2, Bird2.transform.position, Quaternion.identity);
        Bird2NewPrefab = Instantiate(bird3, bird3.transform.position, Quaternion.identity);
        bird4Prefab = Instantiate(birds[0], birds[0].transform.position, Quaternion.identity);
        bird5Prefab = Instantiate(birds[1], birds[1].transform.position, Quaternion.identity);
    }
    /// <summary>
    /// EnableBird and DisableBird only forward to the BirdFly singleton, which must exist in the
    /// scene.
    /// </summary>
    public void EnableBird()
    {
        BirdFly.instance.FlyGo();
    }
    public void DisableBird()
    {
        BirdFly.instance.disableGo();
    }
    /// <summary>
    /// Fire burst in three waves 0.15 s apart: the center cell, then its six neighbors, then the
    /// twelve cells two steps away, each sprite rotated by its direction from the center.
    /// </summary>
    public IEnumerator ActiveFire(int x, int y , Transform parent) //火焰爆炸
    {
        CreateFireBall(x, y, 0, parent);
        yield return new WaitForSeconds(0.15f);
        // Neighbors on rows y±1 shift with parity: for y = 4 (even) the upper neighbors of x = 5
        // are columns 4 and 5; for y = 5 (odd) they are 5 and 6.
        int rx = x - 1;
        int ry = y;
        CreateFireBall(rx, ry, 90, parent);
        rx = x - (1 - (y % 2 == 0 ? 0 : 1));
        ry = y + 1;
        CreateFireBall(rx, ry, 0, parent);
        rx = x + (y % 2 == 0 ? 0 : 1);
        ry = y + 1;
        CreateFireBall(rx, ry, 0, parent);
        rx = x + 1;
        ry = y;
        CreateFireBall(rx, ry, -90, parent);
        rx = x + (y % 2 == 0 ? 0 : 1);
        ry = y - 1;
        CreateFireBall(rx, ry, 180, parent);
        rx = x - (1 - (y % 2 == 0 ? 0 : 1));
        ry = y - 1;
        CreateFireBall(rx, ry, 180, parent);
        // Second ring: cells two columns away on row y, columns x-1..x+1 on rows y±2, and the
        // parity-shifted outer columns on rows y±1 (x-2 and x+1 for even y, x-1 and x+2 for odd
        // y).
        yield return new WaitForSeconds(0.15f);
        rx = x - 2;
        ry = y;
        CreateFireBall(rx, ry, 90,  parent);
        rx = x - (1 - (y % 2 == 0 ? -1 : 0));
        ry = y + 1;
        CreateFireBall(rx, ry, 40 , parent);
        rx = x - 1;
        ry = y + 2;
        CreateFireBall(rx, ry, 20 , parent);
        rx = x;
        ry = y + 2;
        CreateFireBall(rx, ry, 0 , parent);
        rx = x + 1;
        ry = y + 2;
        CreateFireBall(rx, ry, -20 , parent);
        rx = x + (y % 2 == 0 ? 1 : 2);
        ry = y + 1;
        CreateFireBall(rx, ry, -40 , parent);
        rx = x + 2;
        ry = y;
        CreateFireBall(rx, ry, -90 , parent);
        rx = x + (y % 2 == 0 ? 1 : 2);
        ry = y - 1;
        CreateFireBall(rx, ry, 230 , parent);
        rx = x + 1;
        ry = y - 2;
        CreateFireBall(rx, ry, 210 , parent);
        rx = x;
        ry = y - 2;
        CreateFireBall(rx, ry, 180 , parent);
        rx = x - 1;
        ry = y - 2;
        CreateFireBall(rx, ry, 150 , parent);
        rx = x - (1 - (y % 2 == 0 ? -1 : 0));
        ry = y - 1;
        CreateFireBall(rx, ry, 130 , parent);
    }
    /// <summary>
    /// Shows one rotated fire sprite at a board cell and returns it to the pool after 0.9 s; there
    /// is no bounds check, so cells off the board still get a sprite.
    /// </summary>
    public void CreateFireBall(int x, int y, int angle, Transform parent)
    {
        Vector3 position = gameplayController._bubbleBoard.IndexToPosition(x, y);
        GameObject obj = null;
        // Only an inactive pooled object is reused; if the dequeued one is still showing, a new
        // instance is made instead.
        if (EffectBubbles.Count > 0)
        {
            obj = EffectBubbles.Dequeue();
        }
        if (obj != null)
        {
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
            }
            else
            {
                obj = Instantiate(effect, position, Quaternion.Euler(new Vector3(0, 0, angle))) as GameObject;
            }
        }
        else
        {
            obj = Instantiate(effect, position, Quaternion.Euler(new Vector3(0, 0, angle))) as GameObject;
        }
        obj.GetComponent<SpriteRenderer>().sortingOrder = 2;
        // The parent is set first and then localPosition, so IndexToPosition's result is treated
        // as local to parent.
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = position;
        // Rotation is set again because a pooled object keeps whatever angle it had from its last
        // use.
        obj.transform.eulerAngles = new Vector3(0, 0, angle);
        Animator anim = obj.GetComponent<Animator>();
        anim.enabled = true;
        anim.Play("FireActive");
        StartCoroutine(HiddenEffect(-1, obj, 0.9f));
    }
    /// <summary>
    /// Plays CombineFirstEffect at the center and waits 0.85 s. It then spreads SunExplore sprites
    /// outward: the center, ring one, ring two, then nine more waves, each 0.15 s apart. The
    /// CombineFirstEffect object is not pooled or hidden here.
    /// </summary>
    public IEnumerator ActiveEarthRun(int x, int y, Transform parent)
    {
        Vector3 pos = gameplayController._bubbleBoard.IndexToPosition(x, y);
        GameObject obj = Instantiate(CombineFirstEffect, pos, Quaternion.identity) as GameObject;
        obj.GetComponent<SpriteRenderer>().sortingOrder = 2;
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = pos;
        yield return new WaitForSeconds(0.85f);
        CreateEarthBall(x, y,  parent, 3);
        yield return new WaitForSeconds(0.15f);
        int rx = x - 1;
        int ry = y;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x - (1 - (y % 2 == 0 ? 0 : 1));
        ry = y + 1;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x + (y % 2 == 0 ? 0 : 1);
        ry = y + 1;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x + 1;
        ry = y;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x + (y % 2 == 0 ? 0 : 1);
        ry = y - 1;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x - (1 - (y % 2 == 0 ? 0 : 1));
        ry = y - 1;
        CreateEarthBall(rx, ry,  parent, 3);
        yield return new WaitForSeconds(0.15f);
        rx = x - 2;
        ry = y;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x - (2 - (y % 2 == 0 ? 0 : 1));
        ry = y + 1;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x - 1;
        ry = y + 2;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x;
        ry = y + 2;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x + 1;
        ry = y + 2;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x + (1 + (y % 2 == 0 ? 0 : 1));
        ry = y + 1;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x + 2;
        ry = y;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x + (1 + (y % 2 == 0 ? 0 : 1));
        ry = y - 1;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x + 1;
        ry = y - 2;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x;
        ry = y - 2;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x - 1;
        ry = y - 2;
        CreateEarthBall(rx, ry,  parent, 3);
        rx = x - (2 - (y % 2 == 0 ? 0 : 1));
        ry = y - 1;
        CreateEarthBall(rx, ry,  parent, 3);
        yield return new WaitForSeconds(0.15f);
        // Waves i = 3..11 add cells at distance i on rows y-3..y+3, left and right, so the band
        // widens by one column per side each wave. Example: for even y and i = 3, row y+1 gets x-3
        // and x+2, just outside ring two's x-2 and x+1. The default type 3 drops cells past the
        // board's horizontal edges.
        for (int i = 3; i < 12; i++)
        {
            rx = x - i;
            ry = y;
            CreateEarthBall(rx, ry,  parent);
            rx = x - (i - (y % 2 == 0 ? 0 : 1));
            ry = y + 1;
            CreateEarthBall(rx, ry,  parent);
            rx = x - (i - 1);
            ry = y + 2;
            CreateEarthBall(rx, ry,  parent);
            rx = x - (i - 1 - (y % 2 == 0 ? 0 : 1));
            ry = y + 3;
            CreateEarthBall(rx, ry,  parent);
            rx = x - (i - 1 - (y % 2 == 0 ? 0 : 1));
            ry = y - 3;
            CreateEarthBall(rx, ry,  parent);
            rx = x - (i - 1);
            ry = y - 2;
            CreateEarthBall(rx, ry,  parent);
            rx = x - (i - (y % 2 == 0 ? 0 : 1));
            ry = y - 1;
            CreateEarthBall(rx, ry,  parent);
            rx = x + (i - 2 + (y % 2 == 0 ? 0 : 1));
            ry = y + 3;
            CreateEarthBall(rx, ry,  parent);
            rx = x + (i - 1);
            ry = y + 2;
            CreateEarthBall(rx, ry,  parent);
            rx = x + (i - 1 + (y % 2 == 0 ? 0 : 1));
            ry = y + 1;
            CreateEarthBall(rx, ry,  parent);
            rx = x + i;
            ry = y;
            CreateEarthBall(rx, ry,  parent);
            rx = x + (i - 1 + (y % 2 == 0 ? 0 : 1));
            ry = y - 1;
            CreateEarthBall(rx, ry,  parent);
            rx = x + (i - 1);
            ry = y - 2;
            CreateEarthBall(rx, ry,  parent);
            rx = x + (i - 2 + (y % 2 == 0 ? 0 : 1));
            ry = y - 3;
            CreateEarthBall(rx, ry,  parent);
            // Rows y±3 first appear at i = 3, with outer cells x-2 and x+1 for even y (x-1 and x+2
            // for odd). These four calls fill the inner columns x-1 and x (x and x+1 for odd y),
            // so those rows have no gap.
            if (i == 3)
            {
                rx = x - (1 - (y % 2 == 0 ? 0 : 1));
                ry = y + 3;
                CreateEarthBall(rx, ry, parent);
                rx = x + (y % 2 == 0 ? 0 : 1);
                ry = y + 3;
                CreateEarthBall(rx, ry, parent);
                rx = x + (y % 2 == 0 ? 0 : 1);
                ry = y - 3;
                CreateEarthBall(rx, ry,  parent);
                rx = x - (1 - (y % 2 == 0 ? 0 : 1));
                ry = y - 3;
                CreateEarthBall(rx, ry, parent);
            }
            yield return new WaitForSeconds(0.15f);
        }
    }
    /// <summary>
    /// Center and six neighbors all at once with type 1, which plays EarthActive and skips the
    /// bounds check.
    /// </summary>
    public void ActiveEarth(int x, int y, Transform parent)
    {
        CreateEarthBall(x, y, parent, 1);
        int tx = x - 1;
        int ty = y;
        CreateEarthBall(tx, ty, parent, 1);
        tx = x - (1 - (y % 2 == 0 ? 0 : 1));
        ty = y + 1;
        CreateEarthBall(tx, ty, parent, 1);
        tx = x + (y % 2 == 0 ? 0 : 1);
        ty = y + 1;
        CreateEarthBall(tx, ty, parent, 1);
        tx = x + 1;
        ty = y;
        CreateEarthBall(tx, ty, parent, 1);
        tx = x + (y % 2 == 0 ? 0 : 1);
        ty = y - 1;
        CreateEarthBall(tx, ty, parent, 1);
        tx = x - (1 - (y % 2 == 0 ? 0 : 1));
        ty = y - 1;
        CreateEarthBall(tx, ty, parent, 1);
    }
    //土系特效
    public void ActiveEarthFire(int x, int y, Transform parent)
    {
        // Center, ring one and ring two, nineteen cells at once, with type 2; like type 1 it plays
        // EarthActive and skips the bounds check.
        CreateEarthBall(x, y, parent , 2);
        int tx = x - 1;
        int ty = y;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x - (1 - (y % 2 == 0 ? 0 : 1));
        ty = y + 1;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x + (y % 2 == 0 ? 0 : 1);
        ty = y + 1;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x + 1;
        ty = y;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x + (y % 2 == 0 ? 0 : 1);
        ty = y - 1;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x - (1 - (y % 2 == 0 ? 0 : 1));
        ty = y - 1;
        CreateEarthBall(tx, ty, parent , 2);

        tx = x - 2;
        ty = y;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x - (2 - (y % 2 == 0 ? 0 : 1));
        ty = y + 1;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x - 1;
        ty = y + 2;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x;
        ty = y + 2;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x + 1;
        ty = y + 2;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x + (1 + (y % 2 == 0 ? 0 : 1));
        ty = y + 1;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x + 2;
        ty = y;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x + (1 + (y % 2 == 0 ? 0 : 1));
        ty = y - 1;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x + 1;
        ty = y - 2;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x;
        ty = y - 2;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x - 1;
        ty = y - 2;
        CreateEarthBall(tx, ty, parent , 2);
        tx = x - (2 - (y % 2 == 0 ? 0 : 1));
        ty = y - 1;
        CreateEarthBall(tx, ty, parent , 2);
    }

    /// <summary>
    /// Type 3 plays SunExplore and skips cells whose board x lies outside 0..12 *
    /// Bubble.BUBBLE_RADIUS; any other type plays EarthActive with no check. The sprite returns to
    /// the pool after 1.5 s.
    /// </summary>
    public void CreateEarthBall(int x, int y, Transform parent, int type = 3)
    {
        Vector3 position = gameplayController._bubbleBoard.IndexToPosition(x, y);
        if (type == 3)
        {
            // The bound is tested on the unparented board position; for example, with a radius of
            // 0.5 the limit is 6, so a cell at x = 6.2 is dropped.
            if (position.x < 0 || position.x > 12 * Bubble.BUBBLE_RADIUS)
            {
                return;
            }
        }
        GameObject obj = null;
        if (EffectBubbles.Count > 0)
        {
            obj = EffectBubbles.Dequeue();
        }
        if (obj != null)
        {
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
            }
            else
            {
                obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
            }
        }
        else
        {
            obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
        }
        obj.GetComponent<SpriteRenderer>().sortingOrder = 2;
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = position;
        // Reset to zero so a pooled object last used as a rotated fire sprite appears upright.
        obj.transform.eulerAngles = new Vector3(0, 0, 0);
        Animator anim = obj.GetComponent<Animator>();
        anim.enabled = true;
        if (type == 3)
        {
            anim.Play("SunExplore");
        }
        else
        {
            anim.Play("EarthActive");
        }
        StartCoroutine(HiddenEffect(-1, obj, 1.5f));
    }

    /// <summary>
    /// Picks LeafPrefabs[type] for types 1–3 and LeafPrefabs[0] for anything else, then spawns at
    /// pos with z forced to -3. The type is passed on unchanged, so only 0–3 get a cached slot.
    /// </summary>
    public void BreakLeafBubble(Vector3 pos,  int type) //创建藤蔓，上
    {
        GameObject prefab = LeafPrefabs[0]; //藤蔓
        Vector3 posi = new Vector3(pos.x, pos.y, -3);
        if (type == 1)
        {
            prefab = LeafPrefabs[1]; //藤蔓
            Spawner(type, posi, prefab, VINE_TIME);
        }
        else if (type == 2)
        {
            prefab = LeafPrefabs[2]; //藤蔓
            Spawner(type, posi, prefab, VINE_TIME);
        }
        else if (type == 3)
        {
            prefab = LeafPrefabs[3]; //藤蔓
            Spawner(type, posi, prefab, VINE_TIME);
        }
        else {
            Spawner(type, posi, prefab, VINE_TIME);
        }
    }

    /// <summary>
    /// Uses the per-type cached object when it exists and is inactive; otherwise it instantiates
    /// prefab. With a parent the position is local, without one it is world. The slot still points
    /// at the object while it is shown, which is why an active one forces a new instance.
    /// </summary>
    private void Spawner(int type, Vector3 pos, GameObject prefab, float TIME, GameObject parent = null)
    {
        GameObject obj = null;
        if (type == 0)
        {
            if (Tree1Green != null)
            {
                obj = Tree1Green;
            }
        }
        else if (type == 1)
        {
            if (Tree3Green != null)
            {
                obj = Tree3Green;
            }
        }
        else if (type == 2)
        {
            if (Tree11Green != null)
            {
                obj = Tree11Green;
            }
        }
        else if (type == 3)
        {
            if (Tree3Red != null)
            {
                obj = Tree3Red;
            }
        }
        if (obj != null)
        {
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
            }
            else
            {
                obj = Instantiate(prefab) as GameObject;
            }
        }
        else
        {
            obj = Instantiate(prefab) as GameObject;
        }
        if (parent != null)
        {
            obj.transform.parent = parent.transform;
            obj.transform.localPosition = pos;
        }
        else
        {
            obj.transform.position = pos;
        }
        StartCoroutine(HiddenEffect(type, obj, TIME));
    }
    /// <summary>
    /// After waitTime deactivates obj, then files it by type: -1 goes into the EffectBubbles pool,
    /// 0–3 into the matching Tree slot (replacing what was there), and any other type is only
    /// deactivated.
    /// </summary>
    private IEnumerator HiddenEffect(int type, GameObject obj, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        obj.SetActive(false);
        if (type == -1)
        {
            EffectBubbles.Enqueue(obj);
        }
        else if (type == 0)
        {
            Tree1Green = obj;
        }
        else if (type == 1)
        {
            Tree3Green = obj;
        }
        else if (type == 2)
        {
            Tree11Green = obj;
        }
        else if (type == 3)
        {
            Tree3Red = obj;
        }
    }

    /// <summary>
    /// Instantiates BirdPrefab at the prefab's own position and returns its SkeletonAnimation for
    /// the caller to drive; GetComponent yields null if the prefab has none.
    /// </summary>
    public SkeletonAnimation BirdFlying() //大象翅膀飞翔
    {
        tmp = Instantiate(BirdPrefab, BirdPrefab.transform.position, Quaternion.identity);
        SkeletonAnimation skeleton = tmp.GetComponent<SkeletonAnimation>();
        return skeleton;
    }
    /// <summary>
    /// One-off instance at Pos; it is not pooled or hidden here.
    /// </summary>
    public void BurstDragon(Vector3 Pos) // 水晶爆炸特效
    {
        tmp = Instantiate(DragonBurst, Pos, Quaternion.identity);
    }
    public void CreateCrystal() // 创建水晶否
    {
    }


    /// <summary>
    /// Sweeps fire sprites column by column from fromColumn to toColumn, filling rows
    /// fromRow..toRow in each, 0.15 s per column, parented to m_transform's parent rather than
    /// m_transform. Example: fromColumn 5, toColumn 2 and rows 1..3 give columns 5, 4, 3, 2: twelve
    /// sprites over four waves.
    /// </summary>
    public IEnumerator ActiveFireCombineEffect(Transform m_transform, int fromColumn, int toColumn, int fromRow, int toRow)
    { //三魔球合成火焰方向特效
        // The direction chooses the loop order and the sprite angle: 270 when columns increase, 90
        // when they decrease. If fromRow > toRow, no sprites appear but each column still waits.
        if (fromColumn <= toColumn)
        {
            for (int i = fromColumn; i <= toColumn; i++)
            {
                for (int j = fromRow; j <= toRow; j++)
                {
                    Vector3 position = gameplayController._bubbleBoard.IndexToPosition(i, j);
                    GameObject obj = null;
                    if (EffectBubbles.Count > 0)
                    {
                        obj = EffectBubbles.Dequeue();
                    }
                    if (obj != null)
                    {
                        if (!obj.activeSelf)
                        {
                            obj.SetActive(true);
                        }
                        else
                        {
                            obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
                        }
                    }
                    else
                    {
                        obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
                    }
                    obj.transform.parent = m_transform.parent;
                    obj.transform.localPosition = position;
                    obj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 270));
                    Animator anim = obj.GetComponent<Animator>();
                    anim.enabled = true;
                    anim.Play("FireActive");
                    // Returned to the pool after 1 s.
                    StartCoroutine(HiddenEffect(-1, obj, 1f));
                }
                yield return new WaitForSeconds(0.15f);
            }
        }
        else
        {
            for (int i = fromColumn; i >= toColumn; i--)
            {
                for (int j = fromRow; j <= toRow; j++)
                {
                    Vector3 position = gameplayController._bubbleBoard.IndexToPosition(i, j);
                    GameObject obj = null;
                    if (EffectBubbles.Count > 0)
                    {
                        obj = EffectBubbles.Dequeue();
                    }
                    if (obj != null)
                    {
                        if (!obj.activeSelf)
                        {
                            obj.SetActive(true);
                        }
                        else
                        {
                            obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
                        }
                    }
                    else
                    {
                        obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
                    }
                    obj.transform.parent = m_transform.parent;
                    obj.transform.localPosition = position;
                    obj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    Animator anim = obj.GetComponent<Animator>();
                    anim.enabled = true;
                    anim.Play("FireActive");
                    StartCoroutine(HiddenEffect(-1, obj, 1f));
                }
                yield return new WaitForSeconds(0.15f);
            }
        }
    }
	/// <summary>
	/// Same sweep as ActiveFireCombineEffect with upright sprites; type 0 plays WaterActive, any
	/// other value plays WaterExplore, and sprites go back to the pool after 1.4 s.
	/// </summary>
	public IEnumerator ActiveWaterCombineEffect(Transform m_transform, int fromCol, int toCol, int fromRow, int toRow , int type = 0)
    { //三魔球合成水行方向特效
        if (fromCol <= toCol)
        {
            for (int i = fromCol; i <= toCol; i++)
            {
                for (int j = fromRow; j <= toRow; j++)
                {
                    Vector3 position = gameplayController._bubbleBoard.IndexToPosition(i, j);
                    GameObject obj = null;
                    if (EffectBubbles.Count > 0)
                    {
                        obj = EffectBubbles.Dequeue();
                    }
                    if (obj != null)
                    {
                        if (!obj.activeSelf)
                        {
                            obj.SetActive(true);
                        }
                        else
                        {
                            obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
                        }
                    }
                    else
                    {
                        obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
                    }
                    obj.transform.parent = m_transform.parent;
                    obj.transform.localPosition = position;
                    // Zero rotation clears any angle a pooled fire sprite carried.
                    obj.transform.eulerAngles = new Vector3(0, 0, 0);
                    Animator anim = obj.GetComponent<Animator>();
                    anim.enabled = true;
                    if (type == 0)
                    {
                        anim.Play("WaterActive");
                    }
                    else
                    {
                        anim.Play("WaterExplore");
                    }
                    StartCoroutine(HiddenEffect(-1, obj, 1.4f));
                }
                yield return new WaitForSeconds(0.15f);
            }
        }
        else
        {
            for (int i = fromCol; i >= toCol; i--)
            {
                for (int j = fromRow; j <= toRow; j++)
                {
                    Vector3 position = gameplayController._bubbleBoard.IndexToPosition(i, j);
                    GameObject obj = null;
                    if (EffectBubbles.Count > 0)
                    {
                        obj = EffectBubbles.Dequeue();
                    }
                    if (obj != null)
                    {
                        if (!obj.activeSelf)
                        {
                            obj.SetActive(true);
                        }
                        else
                        {
                            obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
                        }
                    }
                    else
                    {
                        obj = Instantiate(effect, position, Quaternion.identity) as GameObject;
                    }
                    obj.transform.parent = m_transform.parent;
                    obj.transform.localPosition = position;
                    obj.transform.eulerAngles = new Vector3(0, 0, 0);
                    Animator anim = obj.GetComponent<Animator>();
                    anim.enabled = true;
                    if (type == 0)
                    {
                        anim.Play("WaterActive");
                    }
                    else
                    {
                        anim.Play("WaterExplore");
                    }
                    StartCoroutine(HiddenEffect(-1, obj, 1.4f));
                }
                yield return new WaitForSeconds(0.15f);
            }
        }
    }
}
