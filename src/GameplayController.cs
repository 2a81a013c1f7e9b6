using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a level: loads it onto the board, shoots the loaded bubble where the player taps, pops the
/// groups and the cells that elements light, drops what no longer hangs from row 0, and ends the
/// level in a win once every kid is saved or in a loss when the shots run out.
/// </summary>
public class GameplayController : MonoBehaviour
{
    public static GameplayController Instance;
    public static float LeftWall = -2.9f;
    public static float RightWall = 2.9f;
    public static float scaleRate = 1f;
    /// <summary>Distance a shot bubble flies each frame, before Bubble.Move's own factor.</summary>
    public static float SHOOT_SPEED = 0.25f;
    /// <summary>Shots the "more turns" power-up adds.</summary>
    public static int MORE_TURNS = 5;
    /// <summary>Points each unused shot gives at a win.</summary>
    public static int SHOOT_UP_POINT = 500;

    public BubbleBoard _bubbleBoard;
    public GameObject BubblePrefab;
    public Bottle bottles;
    public BoosterManager booster;
    public PowerUpController powerUp;
    public GameObject CFP;
    public GameObject lanternFillEffect;
    public Transform PosLoadedPosition;
    public Transform PosWaitingPosition;
    public Text scoreText;
    public Text shotsText;
    public Text kidsText;
    public GameObject winPanel;
    public GameObject losePanel;

    public int State = GameState.Playing;
    public bool isShooting;
    public bool IsSuperAim;
    public bool gameEnded;
    public bool gamePaused;
    public Bubble _loadedBubble;
    public Bubble _postWaitingBubble;
    public int shootScoredCount;
    public int shootDropedCount;
    /// <summary>Shots left, the loaded bubble's among them.</summary>
    public int shots;

    MapData mapData;
    int queued;
    bool bubbleSwapping;
    List<Bubble> leaving = new List<Bubble>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GameManager manager = GameManager.currentInstance;
        manager.ResetStatus();
        mapData = new MapData();
        mapData.LoadData(GlobalData.GetCurrentLevel());
        manager.StarTargets = mapData.targets;
        manager.bombFill = mapData.bombFill;
        manager.horzFill = mapData.horzFill;
        manager.snakeFill = mapData.snakeFill;
        manager.fireFill = mapData.fireFill;
        manager.forcedFirstBubble = mapData.forcedFirstBubble;
        manager.forcedSecondBubble = mapData.forcedSecondBubble;
        manager.targetPanda = mapData.target;
        shots = mapData.moves;

        foreach (int[] data in mapData.bubbleData)
        {
            // {x, y, typeID, subType, value}
            Bubble bubble = SpawnBubble();
            bubble.SetBubbleColor(data[2], 0, false, data[3], data[4]);
            _bubbleBoard.AddBubble(bubble, data[0], data[1]);
            if (bubble.IsCannon())
            {
                // Cannons 78 to 83 take rows 0 to 5: {range, freq, colours...}.
                List<int> row = mapData.canon[bubble.ID - 78];
                CannonBubbleManager cannon = bubble.ShowingPart.GetComponentInChildren<CannonBubbleManager>();
                cannon._OrgPositionX = data[0];
                cannon._OrgPositionY = data[1];
                cannon.range = row[0];
                cannon.freq = row[1];
                cannon.randomrange = row.GetRange(2, row.Count - 2).ToArray();
            }
        }
        List<Bubble> bubbles = _bubbleBoard.GetBubbleList();
        // A lock opens the chains of its own kind (the same Lock number).
        foreach (Bubble lockBubble in bubbles)
        {
            if (!lockBubble.IsLock())
                continue;
            lockBubble.ChainList = new List<Bubble>();
            foreach (Bubble chain in bubbles)
            {
                if (chain.IsChain() && chain.Lock == lockBubble.Lock)
                    lockBubble.ChainList.Add(chain);
            }
        }

        Reload();
        bottles.ShowBottles();
        bottles.AppearBottles();
        booster.ShowBooster();
        bool badboon = false, death = false, drain = false;
        foreach (Bubble bubble in bubbles)
        {
            badboon |= bubble.subID == 14;
            death |= bubble.ID == 13;
            drain |= bubble.ID == 64;
        }
        int badType = 0;
        if (badboon)
            badType = 14;
        else if (death)
            badType = 13;
        else if (drain)
            badType = 64;
        booster.SetActiveAntiBooster(badType);
        powerUp.UpdatePower();
    }

    /// <summary>A bubble from the pool, or a new one, taken out of the pool and made ready.</summary>
    Bubble SpawnBubble()
    {
        GameObject obj = ObjectPool.instance.GetObjectForType(BubblePrefab.name, false);
        obj.transform.SetParent(null, false);
        foreach (Transform child in obj.transform)
            Destroy(child.gameObject);
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        Bubble bubble = obj.GetComponent<Bubble>();
        bubble.gameplayController = this;
        bubble.linkedBubbles.Clear();
        bubble.ChainList.Clear();
        bubble.effectID = 0;
        bubble.markedToKill = false;
        bubble.isMoving = false;
        bubble.dieDelayCount = 0;
        bubble.IsBlured = false;
        return bubble;
    }

    /// <summary>The colour of the next shot: the forced two first, then one from the random rows in turn.</summary>
    int NextColor()
    {
        int n = queued++;
        if (n == 0)
            return GameManager.currentInstance.forcedFirstBubble;
        if (n == 1)
            return GameManager.currentInstance.forcedSecondBubble;
        List<int> row = mapData.randomlist[(n - 2) % mapData.randomlist.Count];
        return row.Count > 0 ? row[Random.Range(0, row.Count)] : Random.Range(0, 4);
    }

    Bubble QueueBubble(Transform place)
    {
        Bubble bubble = SpawnBubble();
        bubble.SetBubbleColor(NextColor());
        bubble.transform.position = place.position;
        float scale = Bubble.BUBBLE_SCALE * _bubbleBoard.transform.localScale.x;
        bubble.transform.localScale = new Vector3(scale, scale, 1);
        return bubble;
    }

    /// <summary>The waiting bubble becomes the loaded one, and the next from the queue waits while shots remain.</summary>
    void Reload()
    {
        _loadedBubble = null;
        if (shots >= 1)
        {
            _loadedBubble = _postWaitingBubble != null ? _postWaitingBubble : QueueBubble(PosLoadedPosition);
            _loadedBubble.transform.position = PosLoadedPosition.position;
            _postWaitingBubble = null;
        }
        else if (_postWaitingBubble != null)
        {
            Retire(_postWaitingBubble);
            _postWaitingBubble = null;
        }
        if (shots >= 2)
            _postWaitingBubble = QueueBubble(PosWaitingPosition);
    }

    void Retire(Bubble bubble)
    {
        bubble.gameObject.SetActive(false);
        ObjectPool.instance.PoolObject(bubble.gameObject);
    }

    void Update()
    {
        scoreText.text = GameManager.currentInstance.CurrentScore.ToString();
        shotsText.text = shots.ToString();
        kidsText.text = GameManager.currentInstance.result + "/" + GameManager.currentInstance.targetPanda;
        PopLitBubbles();
        // Bubbles that have left the board go back to the pool once their last effect has hidden them.
        foreach (Bubble bubble in new List<Bubble>(leaving))
        {
            if (bubble.gameObject.activeSelf)
                continue;
            leaving.Remove(bubble);
            ObjectPool.instance.PoolObject(bubble.gameObject);
        }
        CheckOutcome();

        if (!Input.GetMouseButtonDown(0) || gameEnded || gamePaused || isShooting || _loadedBubble == null
            || State == GameState.LanternEffect || State == GameState.WaitingLastEffect)
            return;
        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        point.z = _loadedBubble.transform.position.z;
        float radius = Bubble.BUBBLE_RADIUS * scaleRate;
        if (Vector3.Distance(point, _loadedBubble.transform.position) < radius)
            SwapBubbles();
        else if (point.y > _loadedBubble.transform.position.y + radius)
            Shoot(point);
    }

    /// <summary>A tap on the loaded bubble swaps it with the waiting one, unless swapping is locked.</summary>
    void SwapBubbles()
    {
        if (bubbleSwapping || _postWaitingBubble == null || State == 100 || State == 101)
            return;
        Bubble loaded = _loadedBubble;
        _loadedBubble = _postWaitingBubble;
        _postWaitingBubble = loaded;
        _loadedBubble.transform.position = PosLoadedPosition.position;
        _postWaitingBubble.transform.position = PosWaitingPosition.position;
    }

    public void SetBubbleSwapping(bool locked)
    {
        bubbleSwapping = locked;
    }

    void Shoot(Vector3 point)
    {
        Bubble shot = _loadedBubble;
        Vector3 direction = point - shot.transform.position;
        shot.velocity = GetVelocity(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
        shot.metWall = false;
        shot.MotionDelegate = MotionDetection;
        shot.isMoving = true;
        isShooting = true;
        shots--;
        _loadedBubble = null;
        bottles.EffectID = 0;
        if (State == 100 || State == 101)
            State = GameState.Playing;
        booster.SetInteractable(false);
        AudioClipManager.instance.Shoot();
        shot.StartCoroutine(shot.Move());
    }

    /// <summary>The per-frame velocity of a shot at that angle, in degrees from the right.</summary>
    public Vector2 GetVelocity(float angle)
    {
        float rad = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * SHOOT_SPEED * scaleRate;
    }

    /// <summary>
    /// Called each frame of a shot's flight: 1 at the left wall, 2 at the right. On touching a board
    /// bubble or the top, the shot snaps into the nearest free cell, stops and resolves.
    /// </summary>
    int MotionDetection(Vector3 position, Bubble bubble)
    {
        Vector3 local = _bubbleBoard.transform.InverseTransformPoint(position);
        // Bubbles touch when their centres are a cell apart.
        float reach = Bubble.BUBBLE_RADIUS;
        bool touched = local.y >= 0;
        foreach (Bubble other in _bubbleBoard.GetBubbleList())
        {
            if (!other.markedToKill && Vector3.Distance(other.transform.localPosition, new Vector3(local.x, local.y, other.transform.localPosition.z)) < reach)
                touched = true;
        }
        if (touched)
        {
            int x, y;
            _bubbleBoard.NearestFreeCell(local, out x, out y);
            bubble.isMoving = false;
            bubble.MotionDelegate = null;
            _bubbleBoard.AddBubble(bubble, x, y);
            StartCoroutine(ResolveShot(bubble));
            return 0;
        }
        float radius = Bubble.BUBBLE_RADIUS * scaleRate / 2;
        if (position.x < LeftWall + radius && bubble.velocity.x < 0)
            return 1;
        if (position.x > RightWall - radius && bubble.velocity.x > 0)
            return 2;
        return 0;
    }

    /// <summary>The bubbles of that ID joined to start through bubbles of the same ID.</summary>
    List<Bubble> Group(Bubble start, int id)
    {
        List<Bubble> group = new List<Bubble> { start };
        for (int i = 0; i < group.Count; i++)
        {
            foreach (Bubble neighbour in _bubbleBoard.Neighbours(group[i]._positionX, group[i]._positionY))
            {
                if (neighbour.ID == id && neighbour.IsNormalID() && !neighbour.markedToKill && !group.Contains(neighbour))
                    group.Add(neighbour);
            }
        }
        return group;
    }

    IEnumerator ResolveShot(Bubble shot)
    {
        List<Bubble> popping = new List<Bubble>();
        if (shot.effectID == 16)
        {
            // A rainbow joins each colour beside it.
            foreach (Bubble neighbour in _bubbleBoard.Neighbours(shot._positionX, shot._positionY))
            {
                if (!neighbour.IsNormalID() || popping.Contains(neighbour))
                    continue;
                List<Bubble> group = Group(neighbour, neighbour.ID);
                if (group.Count < 2)
                    continue;
                foreach (Bubble member in group)
                {
                    if (!popping.Contains(member))
                        popping.Add(member);
                }
            }
            if (popping.Count > 0)
                popping.Insert(0, shot);
        }
        else if (shot.IsNormalID())
        {
            List<Bubble> group = Group(shot, shot.ID);
            if (group.Count >= 3)
                popping.AddRange(group);
        }
        // A bubble with an element always bursts, lighting its cells.
        if (shot.effectID > 0 && shot.effectID != 16 && !popping.Contains(shot))
            popping.Insert(0, shot);

        shootScoredCount = popping.Count > 0 ? shootScoredCount + 1 : 0;
        Vector3 lowest = LowestPosition(popping);
        foreach (Bubble bubble in popping)
        {
            bubble.dieDelayCount = Mathf.RoundToInt(Vector3.Distance(bubble.transform.localPosition, shot.transform.localPosition) / Bubble.BUBBLE_RADIUS);
            PopBubble(bubble, lowest, popping.Count);
        }

        // Waits for the pops and the cells the elements light, which pop what they reach.
        float waited = 0;
        while (!gameEnded && waited < 15f && (LitEffects().Count > 0 || StillPopping()))
        {
            waited += Time.deltaTime;
            yield return null;
        }

        List<Bubble> floating = _bubbleBoard.GetFloatingBubbles();
        shootDropedCount = floating.Count > 0 ? shootDropedCount + 1 : 0;
        Vector3 lowestDrop = LowestPosition(floating);
        foreach (Bubble bubble in floating)
        {
            _bubbleBoard.RemoveBubble(bubble);
            bubble.DisconnectBubble();
            leaving.Add(bubble);
            bubble.StartCoroutine(bubble.Drop(lowestDrop, floating.Count));
        }

        powerUp.UpdatePower();
        foreach (Bubble bubble in _bubbleBoard.GetBubbleList())
        {
            if (bubble.IsCannon())
                bubble.ShowingPart.GetComponentInChildren<CannonBubbleManager>().Randomchance();
        }

        if (IsSuperAim)
        {
            // Super aim lasts one shot: the board shows its own colours again.
            IsSuperAim = false;
            booster.UpdateColor(-1, string.Empty, 1);
        }
        booster.SetInteractable(true);
        if (State == GameState.Playing && !gameEnded)
            Reload();
        isShooting = false;
    }

    /// <summary>The position of the lowest of the bubbles (the first of equals), or zero when there are none.</summary>
    static Vector3 LowestPosition(List<Bubble> bubbles)
    {
        if (bubbles.Count == 0)
            return Vector3.zero;
        Bubble lowest = bubbles[0];
        foreach (Bubble bubble in bubbles)
        {
            if (bubble.transform.position.y < lowest.transform.position.y)
                lowest = bubble;
        }
        return lowest.transform.position;
    }

    /// <summary>Whether a popped bubble is still on its way out.</summary>
    bool StillPopping()
    {
        foreach (Bubble bubble in leaving)
        {
            if (bubble.gameObject.activeSelf && bubble.markedToKill && !bubble.isMoving && bubble.ID != 13)
                return true;
        }
        return false;
    }

    /// <summary>Takes a bubble off the board and pops it: its lantern fills by its rate and the power meter by one.</summary>
    void PopBubble(Bubble bubble, Vector3 lowest, int count)
    {
        _bubbleBoard.RemoveBubble(bubble);
        bubble.DisconnectBubble(true);
        leaving.Add(bubble);
        if (bubble.ID >= 0 && bubble.ID <= 3)
            UpdateBottleStatus(bubble.ID, false);
        powerUp.progress += 1;
        bubble.StartCoroutine(bubble.Kill(lowest, count));
    }

    /// <summary>The element effects lighting cells of the board now.</summary>
    List<Transform> LitEffects()
    {
        List<Transform> effects = new List<Transform>();
        string lit = Effect.instance.effect.name + "(Clone)";
        foreach (Transform child in _bubbleBoard.transform)
        {
            if (child.gameObject.activeSelf && child.name == lit)
                effects.Add(child);
        }
        return effects;
    }

    /// <summary>Pops each board bubble in a cell an element effect lights.</summary>
    void PopLitBubbles()
    {
        foreach (Transform effect in LitEffects())
        {
            int x, y;
            _bubbleBoard.PositionToIndex(effect.localPosition, out x, out y);
            Bubble bubble = _bubbleBoard.GetBubble(x, y);
            // A gift showing its burst is hidden for a moment; it pops once it is back.
            if (bubble != null && bubble.gameObject.activeSelf && !bubble.markedToKill && !bubble.isMoving)
                PopBubble(bubble, Vector3.zero, 1);
        }
    }

    void CheckOutcome()
    {
        if (gameEnded || isShooting)
            return;
        GameManager manager = GameManager.currentInstance;
        if (manager.isCompleted)
        {
            StartCoroutine(Win());
        }
        else if (shots <= 0)
        {
            // With every kid saved the last flight is still on its way to complete the level.
            if (manager.result >= manager.targetPanda && manager.targetPanda > 0)
            {
                State = GameState.WaitingLastEffect;
            }
            else
            {
                gameEnded = true;
                AnnounceDefeated();
            }
        }
    }

    /// <summary>Finished: the unused shots fly up for their points and the next level unlocks.</summary>
    IEnumerator Win()
    {
        gameEnded = true;
        State = GameState.Finished;
        int level = GlobalData.GetCurrentLevel();
        PlayerPrefs.SetInt("LevelUnlocked-" + (level + 1), 1);
        PlayerPrefs.Save();
        winPanel.SetActive(true);
        List<Bubble> unused = new List<Bubble>();
        if (_loadedBubble != null)
            unused.Add(_loadedBubble);
        if (_postWaitingBubble != null)
            unused.Add(_postWaitingBubble);
        while (unused.Count < shots)
            unused.Add(QueueBubble(PosLoadedPosition));
        _loadedBubble = null;
        _postWaitingBubble = null;
        shots = 0;
        foreach (Bubble bubble in unused)
        {
            bubble.StartCoroutine(bubble.ShootUp(SHOOT_UP_POINT));
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void AnnounceDefeated()
    {
        State = GameState.Failed;
        losePanel.SetActive(true);
    }

    public void GiveBubblePoint(int point)
    {
        GameManager.currentInstance.CurrentScore += point;
    }

    /// <summary>One more kid saved.</summary>
    public void UpdateTarget()
    {
        GameManager.currentInstance.result++;
    }

    /// <summary>Once its flight is over, the saved kid joins the others in KitList.</summary>
    public void AddKitToKitList(Kid kit)
    {
        StartCoroutine(KeepKit(kit));
    }

    IEnumerator KeepKit(Kid kit)
    {
        // Kid.Move waits 0.9 s and lands by NonActiveObj 2.8 s later.
        yield return new WaitForSeconds(3.8f);
        if (kit != null)
            kit.SetParent();
    }

    /// <summary>A badboon takes one shot.</summary>
    public IEnumerator ReduceShootTrigger(Vector3 position)
    {
        yield return null;
        if (shots > 0)
            shots--;
    }

    /// <summary>A shot-adding bubble gives one more.</summary>
    public IEnumerator AddShootTrigger(Vector3 position)
    {
        yield return null;
        shots++;
    }

    public void PopLanternFill(int ID, Vector3 position)
    {
        bottles.StartCoroutine(bottles.PopLanternFill(ID, position, lanternFillEffect));
    }

    /// <summary>
    /// Colour 0 blue, 1 red, 2 yellow, 3 green, as Bottle.GetParticle maps them: full fills the
    /// lantern to the top, else it fills by the level's rate for that colour.
    /// </summary>
    public void UpdateBottleStatus(int colour, bool full)
    {
        GameManager manager = GameManager.currentInstance;
        Image water;
        float rate;
        switch (colour)
        {
            case 0: water = bottles.blueWater; rate = manager.horzFill; break;
            case 1: water = bottles.redWater; rate = manager.bombFill; break;
            case 2: water = bottles.yellowWater; rate = manager.fireFill; break;
            case 3: water = bottles.greenWater; rate = manager.snakeFill; break;
            default: return;
        }
        water.fillAmount = full ? 1f : Mathf.Min(1f, water.fillAmount + rate);
    }

    /// <summary>A lantern's element (5 to 8) goes onto the loaded bubble, and play goes back on.</summary>
    public void UpdateLoadedBubble(int ID)
    {
        if (_loadedBubble != null)
        {
            _loadedBubble.AttachElement(ID);
            _loadedBubble.UpdateEffectID(ID);
        }
        State = GameState.Playing;
    }

    /// <summary>The bubbles waiting to be shot after the loaded one.</summary>
    public List<Bubble> GetQueueBubble()
    {
        List<Bubble> queue = new List<Bubble>();
        if (_postWaitingBubble != null)
            queue.Add(_postWaitingBubble);
        return queue;
    }

    /// <summary>0 bomb: fire on the loaded bubble; 1 wild: a rainbow; 2 upgrade arrow: super aim; 3 more turns.</summary>
    public void PowerUp(int power)
    {
        if (gameEnded || _loadedBubble == null)
            return;
        switch (power)
        {
            case 0:
                _loadedBubble.AttachElement(5);
                _loadedBubble.UpdateEffectID(5);
                break;
            case 1:
                if (State == 100 || State == 101)
                    break;
                int newID = -1;
                GameObject rainbowPrefab = BubblePrefabManager.GetPrefab(9, ref newID);
                _loadedBubble._rainbowPart = Instantiate(rainbowPrefab);
                _loadedBubble._rainbowPart.transform.position = _loadedBubble.transform.position;
                _loadedBubble._rainbowPart.transform.SetParent(_loadedBubble.ShowingPart.transform, true);
                _loadedBubble._rainbowPart.transform.localScale = rainbowPrefab.transform.localScale;
                _loadedBubble.effectID = 16;
                _loadedBubble.ShowingPart.GetComponent<SpriteRenderer>().enabled = false;
                State = 101;
                break;
            case 2:
                IsSuperAim = true;
                booster.UpdateColor(_loadedBubble.ID, _loadedBubble.ShowingPart.name, _loadedBubble.effectID);
                break;
            case 3:
                shots += MORE_TURNS;
                if (_postWaitingBubble == null)
                    _postWaitingBubble = QueueBubble(PosWaitingPosition);
                break;
        }
    }
}
