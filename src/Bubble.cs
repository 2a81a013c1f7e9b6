/*
 * Runs one bubble object from setup to removal. SetBubbleColor builds the visible child objects
 * from prefabs picked by ID and subID. AttachElement adds element overlays, and UpdateEffectID
 * adds element values into effectID. Move steps a fired bubble each frame and asks a delegate
 * about wall contact. Kill, Drop and ShootUp play removal sequences, and Kill and Drop then
 * deactivate the object. ShowingPart, AccessoryPart, their cached transforms and anim are shared
 * state that SetBubbleColor, Defrost and UnLock replace, so later coroutines act on whatever these
 * point to at that moment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class Bubble : MonoBehaviour {

	/// <summary>
	/// Move calls this after each step with the new position. A return of 1 or 2 flips the
	/// horizontal velocity and clamps the bubble to the left or right wall; any other value leaves
	/// motion unchanged.
	/// </summary>
	public delegate int MotionDetectionDelegate(Vector3 position, Bubble b);

	public bool isVisited;

	public bool isAddedToContainer;

	public GameObject ShowingPart;
	public GameObject AccessoryPart;
	public GameObject firePart;
	public GameObject vinePart;
	public GameObject sunPart;
	public GameObject waterPart;
	private GameObject rainbowPart;
	private GameObject dragonPart;

	/// <summary>
	/// Second ID used alongside ID. SetBubbleColor stores 26 here for an ID 26 bubble, and for
	/// chains and locks it keeps the accessory's prefab ID, which UnLock and Defrost later adopt as
	/// the bubble's ID.
	/// </summary>
	public int dataValue = -1;

	/// <summary>
	/// Start at -1 and are passed as a pair to the Effect routines by Kill and the sun methods.
	/// </summary>
	public int _positionX = -1;
	public int _positionY = -1;

	/// <summary>
	/// Move clamps a bubble BUBBLE_RADIUS / 2 = 0.215 inside a wall, and Kill uses this radius to
	/// place leaf effects three rows below.
	/// </summary>
	public static float BUBBLE_RADIUS = 0.43f;
	public static float BUBBLE_COLLIDE_RADIUS = 0.32f;
	public static float BUBBLE_SCALE = 1;

	public int ID;
	public int special;	
	public int subID;
	/// <summary>
	/// DisconnectBubble defrosts neighbours only when KillID is 0, so the default of -1 never
	/// triggers it.
	/// </summary>
	public int KillID = -1;
	public int counterID;
	public Bubble touchedBubble;

	/// <summary>
	/// Sum of element values added by UpdateEffectID (5 adds 1, 6 adds 2, 7 adds 4, 8 adds 8). Kill
	/// switches on the sum, so elements 5 and 7 together give 5, which runs fire and then a leaf
	/// break.
	/// </summary>
	public int effectID;
	/// <summary>
	/// SetBubbleColor sets it to 1 for ID 12 and Defrost clears it. Nonzero values make a neighbour
	/// eligible for Defrost in DisconnectBubble.
	/// </summary>
	public int FrostedState;
	/// <summary>
	/// Level 1 to 3 written as a side effect of IsLock and IsChain, and 0 otherwise after
	/// SetBubbleColor. UnLock does nothing at 0, and DisconnectBubble defrosts with dataValue
	/// instead of ID when it is above 0.
	/// </summary>
	public int Lock;

	public bool markedToKill = false;
	
	public bool isInSpecialList;
	public bool isBounced;

	public bool isForceKill;
	
	/// <summary>
	/// DisconnectBubble removes this bubble from each neighbour's list in turn and skips null
	/// entries; this bubble's own list is left as it is.
	/// </summary>
	public List<Bubble> linkedBubbles;

	public List<Bubble> linkedSpecialList;
	
	/// <summary>
	/// After a locked bubble is killed, UnLockChildren unlocks these one at a time, 0.1 s apart.
	/// </summary>
	public List<Bubble> ChainList;

	public GameplayController gameplayController;
	public MovingQueue movingQueue;

	/// <summary>
	/// Loop condition of Move. Kill and Drop clear it to stop the flight, and ShootUp and the tween
	/// coroutines set it.
	/// </summary>
	public bool isMoving = false;

	Transform m_transform;

	public Transform s_transform;
	Transform a_transform;

	public Animator anim;

	public Rigidbody2D rigid;

	private bool isBlured = false;
	public bool IsBlured
	{
		get
		{
			return isBlured;
		}
		set
		{
			isBlured = value;
		}
	}
	private Sprite origSprite;

	MotionDetectionDelegate motionDelegate;

	public MotionDetectionDelegate MotionDelegate
	{
		set
		{
			motionDelegate = value;
		}
	}

	/// <summary>
	/// Per-frame displacement that Move scales by 1.2; its x component flips on a wall hit.
	/// </summary>
	public Vector2 velocity = new Vector2(0f, 0f);
	public bool metWall = false;
	public Bubble rootDelay;
	/// <summary>
	/// Kill waits dieDelayCount * 0.05 s before scoring, so a count of 4 delays the pop by 0.2 s.
	/// </summary>
	public int dieDelayCount = 0;
	
	/// <summary>
	/// Cached wait objects reused by the coroutines so no new WaitForSeconds is allocated on each
	/// yield.
	/// </summary>
	private WaitForSeconds zeroPointTwentyFive = new WaitForSeconds(0.25f);
	private WaitForSeconds zeroPointOne = new WaitForSeconds(0.1f);
	
	private WaitForSeconds oneSecond = new WaitForSeconds(1f);
	
	private WaitForSeconds zeroPointFive = new WaitForSeconds(0.5f);
	private WaitForSeconds onePointTwo = new WaitForSeconds(1.2f);
	private WaitForSeconds onePointFive = new WaitForSeconds(1.5f);
	private WaitForSeconds onePointEight = new WaitForSeconds(1.8f);
	private WaitForSeconds zeroPointEight = new WaitForSeconds(0.8f);
	private WaitForSeconds twoPointThree = new WaitForSeconds(2.3f);
	private WaitForSeconds zeroPointTwo = new WaitForSeconds(0.2f);
	private WaitForSeconds zeroPointSix = new WaitForSeconds(0.6f);

	/// <summary>
	/// Caches the transform and the Rigidbody2D. rigid may be null here; Drop and ShootUp add one
	/// when needed.
	/// </summary>
	void Awake()
	{
		m_transform = transform;
		rigid = GetComponent<Rigidbody2D>();
	}
	
	/// <summary>
	/// Rebuilds the visuals from scratch. It destroys the old base visual and resets ID, subID,
	/// dataValue, FrostedState and Lock. It then creates a base visual and, depending on the IDs,
	/// one accessory parented under it. GetPrefab can report a replacement ID through newID. Each
	/// call overwrites newID, so the last prefab fetched decides what is written back.
	/// </summary>
	public void SetBubbleColor(int typeId, int special = 0, bool animateTouch = false, int subID = 0, int value = -1)
	{
		if (ShowingPart != null)
			Destroy(ShowingPart);
		
		ID = typeId;
		this.special = special;
		this.subID = subID;
		this.dataValue = value;
		FrostedState = 0;
		Lock = 0;

		int newID = -1;
		
		// ID 26 gets a random base colour from 0 to 3 (the integer Random.Range excludes the
		// maximum), and prefab 26 becomes an accessory 0.2 units forward in z.
		if (ID == 26)
		{
			dataValue = ID;

			ID = Random.Range (0, 4);
			ShowingPart = Instantiate(BubblePrefabManager.GetPrefab(ID, ref newID)) as GameObject;
			s_transform = ShowingPart.transform;
			anim = ShowingPart.GetComponent<Animator>();
			s_transform.position = m_transform.position;
			s_transform.parent = m_transform;
			s_transform.localScale =Vector3.one;
			
			AccessoryPart = Instantiate(BubblePrefabManager.GetPrefab(dataValue, ref newID)) as GameObject;
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0, 0, -0.2f);
			a_transform.parent = s_transform;
            a_transform.localScale =Vector3.one;
		}
		else{
			// In this branch the base keeps the prefab's own scale, while the ID 26 branch forces
			// a scale of one.
			GameObject origin = BubblePrefabManager.GetPrefab(ID, ref newID);
			ShowingPart = Instantiate(origin) as GameObject;
			s_transform = ShowingPart.transform;
			anim = ShowingPart.GetComponent<Animator>();
			s_transform.position = m_transform.position;
			s_transform.parent = m_transform;
			s_transform.localScale = origin.transform.localScale;
		}
		// These subID checks run after either base branch, so subID accessories are added on top
		// of the ID 26 setup as well.
		if (subID == 51)
		{
			AccessoryPart = Instantiate(BubblePrefabManager.GetPrefab(100, ref newID)) as GameObject;
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0.0f, -0.04f, -0.2f);
			a_transform.parent = s_transform;
            a_transform.localScale =Vector3.one;
		}
		else if (subID == 14)
		{
			AccessoryPart = Instantiate(BubblePrefabManager.GetPrefab(200, ref newID)) as GameObject;
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0,0, -0.2f);
			a_transform.parent = s_transform;
            a_transform.localScale =Vector3.one;
		}
		else if (subID == 15)
		{
			AccessoryPart = Instantiate(BubblePrefabManager.GetPrefab(300, ref newID)) as GameObject;
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0,0, -0.2f);
			a_transform.parent = s_transform;
            a_transform.localScale =Vector3.one;
		}else if (subID == 62)
		{
			AccessoryPart = Instantiate(BubblePrefabManager._instance.LanternFill) as GameObject;
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0,0, -0.2f);
			a_transform.parent = s_transform;
            a_transform.localScale =Vector3.one;
		}
		else if (IsChain() || IsLock())
		{
			AccessoryPart = Instantiate(BubblePrefabManager.GetPrefab(dataValue, ref newID)) as GameObject;

			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0, 0, 0.2f);
			a_transform.parent = s_transform;
            a_transform.localScale =Vector3.one;
		}
		// For a chain or lock the replacement ID goes into dataValue, so it is the ID that UnLock
		// later restores. For any other bubble it replaces ID directly.
		if (newID != -1)
		{
			if (IsChain() || IsLock())
				dataValue = newID;
			else
				ID = newID;
		}

		// All four element slots default to the base visual. SetActive(false) on any of them then
		// hides the bubble unless AttachElement later gives that element its own object.
		vinePart = ShowingPart;
		sunPart= ShowingPart;
		firePart = ShowingPart;
		waterPart = ShowingPart;

		// Checked after the newID write-back, so a replacement ID of 12 also starts frosted.
		if (ID == 12) {
			FrostedState = 1;
		}
	}
	
	/// <summary>
	/// Restores the base visual's scale to one.
	/// </summary>
	private void SetPartVisible()
	{
		s_transform.localScale = new Vector3(1, 1, 1);
	}
	
	/// <summary>
	/// Draws from 0 to 3 until the result differs from the current ID. If ID is outside that range,
	/// the first draw is accepted. Only the sprite is swapped, and Rebind resets the animator
	/// against the changed object.
	/// </summary>
	public void ChangeRandomColor()
	{
		int newType = Random.Range(0, 4);
		while(newType == ID)
			newType = Random.Range(0, 4);

		ID = newType;
		
		ShowingPart.GetComponent<SpriteRenderer>().sprite = SpriteManager.GetSprite(ID, 0);
		anim.Rebind();
	}

	/// <summary>
	/// Unity's Destroy is deferred to the end of the frame, so childCount stays stable while the
	/// loop runs. ID 999 and subID -1 match none of the type checks or subID branches in Kill and
	/// Drop.
	/// </summary>
	public void ResetBadBubble()
	{
		for(int i = 0; i < ShowingPart.transform.childCount; i++)
				Destroy(ShowingPart.transform.GetChild(i).gameObject);

		ShowingPart.GetComponent<SpriteRenderer>().sprite = SpriteManager._instance.TransparentBubble;
		ID = 999;
		subID = -1;

	}

	/// <summary>
	/// The parameter shadows the ID field. Values 7, 8, 5 and 6 give vinePart, sunPart, firePart
	/// and waterPart their own child object in place of the shared base visual; any other value
	/// does nothing.
	/// </summary>
	public void AttachElement(int ID)
	{
		int newType = -1;

		if (ID == 7){
			vinePart = Instantiate(BubblePrefabManager.GetPrefab(ID, ref newType)) as GameObject;
			vinePart.transform.position = m_transform.position;
			vinePart.transform.parent = s_transform;
		}
		else if (ID == 8){
			sunPart = Instantiate(BubblePrefabManager.GetPrefab(ID, ref newType)) as GameObject;
			sunPart.transform.position = m_transform.position;
			sunPart.transform.parent = s_transform;
		}
		if (ID == 5)
		{
			firePart = Instantiate(BubblePrefabManager.GetPrefab(ID, ref newType)) as GameObject;
			firePart.transform.position = m_transform.position;
			firePart.transform.parent = s_transform;
			firePart.transform.localScale = Vector3.one;
			// Fire sorts at 0 and water at 1, so water draws over fire when both are attached.
			firePart.GetComponent<SpriteRenderer>().sortingOrder = 0;
		}
		if (ID == 6)
		{
			waterPart = Instantiate(BubblePrefabManager.GetPrefab(ID, ref newType)) as GameObject;
			waterPart.transform.position = m_transform.position;
			waterPart.transform.parent = s_transform;
			waterPart.transform.localScale = Vector3.one;
			waterPart.GetComponent<SpriteRenderer>().sortingOrder = 1;
		}

	}

	/// <summary>
	/// Runs once per frame while isMoving is true.
	/// </summary>
	public IEnumerator Move()
	{
		while(isMoving)
		{
			// A non-zero punchPosition inside this bubble's collider redirects it along
			// ArrowController.anglee. Resetting punchPosition to zero uses the punch up, and
			// destroying the collider stops a second hit.
			if (GetComponent<Collider2D>() != null && GetComponent<Collider2D>().OverlapPoint(ArrowController.punchPosition)
			    && ArrowController.punchPosition != Vector3.zero)
			{
				velocity = gameplayController.GetVelocity(ArrowController.anglee);
				ArrowController.punchPosition = Vector3.zero;
				isBounced = true;
				Destroy(GetComponent<Collider2D>());
			}

			// Each frame moves 1.2 times the velocity, so a velocity of (0.1, 0.2) moves the
			// bubble by (0.12, 0.24).
			m_transform.position = new Vector3(m_transform.position.x + 1.2f * velocity.x, 
			                                   m_transform.position.y + 1.2f * velocity.y, m_transform.position.z);
			
			if (motionDelegate != null)
			{
				int crashdir = motionDelegate(m_transform.position, this);
				if (crashdir == 1)
				{
					AudioClipManager.instance.Bounce();
					velocity.x = -velocity.x;
					metWall = true;
					// The clamp pushes the bubble back inside the wall, so the next step does not
					// report the same wall again.
					m_transform.position = new Vector3(GameplayController.LeftWall + BUBBLE_RADIUS / 2, m_transform.position.y, m_transform.position.z);
				}
				else if (crashdir == 2)
				{
					AudioClipManager.instance.Bounce();
					velocity.x = -velocity.x;
					metWall = true;
					m_transform.position = new Vector3(GameplayController.RightWall - BUBBLE_RADIUS / 2, m_transform.position.y, m_transform.position.z);
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Unlinks this bubble from every neighbour. When isKilled is true it also defrosts frosted
	/// neighbours and handles gift neighbours. Both coroutines are started on this bubble, so they
	/// run only while this object stays active.
	/// </summary>
	public void DisconnectBubble(bool isKilled = false)
	{
		Bubble b = null;
		for (int i = 0; i < linkedBubbles.Count; i++)
        {
			b = linkedBubbles[i];
			
			if (b == null)
				continue;
			
			if (b.linkedBubbles.Contains(this))
			{
				b.linkedBubbles.Remove(this);
			}
			
			// Defrost runs only for a plain kill: this bubble not in the special list, no effect,
			// KillID 0, and a frosted neighbour that is itself not in the special list.
			if (isKilled && !(isInSpecialList) && (effectID == 0) && (b.FrostedState > 0) && (KillID == 0) && (!b.isInSpecialList))
			{
				if (Lock > 0)
				{
					// A locked bubble passes its dataValue, the ID it would become after
					// unlocking, and not its current ID.
					StartCoroutine(b.Defrost(dataValue));
				}
				else
				{
					StartCoroutine(b.Defrost(ID));
				}
			}

			if (isKilled) {
				if(b.ID == 65 || b.ID == 66
				   || b.ID == 67 || b.ID == 68)
				{
					StartCoroutine(GetGift(b));
				}
			}
		}
	}

	/// <summary>
	/// Hides the gift neighbour, plays an explosion that is destroyed after 1 s, and after 0.3 s
	/// shows the neighbour again and hands it to the board's ResetGiftBubble.
	/// </summary>
	IEnumerator GetGift(Bubble b)
	{
		b.gameObject.SetActive(false);
		GameObject effect = Instantiate(BubblePrefabManager._instance.giftExplosion, b.transform.position + new Vector3(0, 0, -1f), Quaternion.identity) as GameObject;
		Destroy(effect, 1f);
		yield return new WaitForSeconds(0.3f);
		b.gameObject.SetActive(true);
		gameplayController._bubbleBoard.ResetGiftBubble(b);
	}

	/// <summary>
	/// Plays IceBreak on the current animator. After 0.25 s it checks FrostedState again, because
	/// it may have been cleared during the wait. It then creates a new base visual from newID 0.1
	/// units forward in z and points s_transform and anim at it. The old ShowingPart object is not
	/// destroyed here.
	/// </summary>
	public IEnumerator Defrost(int newID)
	{
		if (this.FrostedState > 0)
		{
			this.ID = newID;
			this.anim.enabled = true;
			this.anim.Play("IceBreak");

			yield return zeroPointTwentyFive;
			if  (this.FrostedState > 0)
			{
				int tmpID = -1;
				this.ShowingPart = Instantiate(BubblePrefabManager.GetPrefab(newID, ref tmpID)) as GameObject;
				this.ShowingPart.transform.position = this.m_transform.position + new Vector3(0, 0, -0.1f);
				this.ShowingPart.transform.parent = this.m_transform;
				this.ShowingPart.transform.localScale =Vector3.one;
			}
			
			this.FrostedState = 0;
			s_transform = ShowingPart.transform;
			anim = ShowingPart.GetComponent<Animator>();
		}
	}
	
	/// <summary>
	/// Order matters here. LockBreak is played on the old base's animator before anim is switched.
	/// The accessory is then reparented to the bubble root and becomes ShowingPart. AccessoryPart
	/// must be non-null when Lock is above 0.
	/// </summary>
	public void UnLock()
	{
		if (Lock > 0)
		{
			ID = dataValue;
			Lock = 0;
            s_transform.eulerAngles = new Vector3(0, 0, 0);
			AccessoryPart.transform.parent = s_transform.parent;
			
			anim.enabled = true;
			anim.Play("LockBreak");

		    ShowingPart = AccessoryPart;
		    s_transform = ShowingPart.transform;
		    anim = ShowingPart.GetComponent<Animator>();
		    s_transform.localPosition = Vector3.zero;
			s_transform.localScale= Vector3.one;
            AccessoryPart = null;
		}
	}
	
	/// <summary>
	/// Started from Kill on a locked bubble, so it unlocks the ChainList entries one at a time
	/// while the kill sequence goes on.
	/// </summary>
	IEnumerator UnLockChildren()
	{
		for (int i = 0; i < ChainList.Count; i++)
		{
			ChainList[i].UnLock();
			yield return zeroPointOne;
		}
	}

	/// <summary>
	/// After the delay, a face is spawned at the bubble. After 0.5 s it tweens to CFP over 0.6 s
	/// and is destroyed at 0.62 s, just after it arrives. The Kid is found under the current base
	/// visual, so one must exist there. It is detached, registered and moved, then a particle plays
	/// at CFP and the target is updated.
	/// </summary>
	IEnumerator CreateKid(float delay = 0.0f)
	{
		yield return new WaitForSeconds(delay);

		AudioClipManager.instance.UnLockEnd();

		Vector3 facePos = m_transform.position;
		GameObject face = Instantiate(BubblePrefabManager._instance.face, facePos, Quaternion.identity) as GameObject;
		MovingQueue mq = face.GetComponent<MovingQueue>();

		yield return zeroPointFive;
		mq.moveTo(gameplayController.CFP.transform.position, 0.6f);
		Destroy(face, 0.62f);

		Kid kid = s_transform.GetComponentInChildren<Kid>();
		gameplayController.AddKitToKitList(kid);
		AccessoryPart = null;
		kid.transform.parent = null;
		
		kid.transform.localScale = Vector3.one;
		kid.transform.position = facePos + new Vector3(0, -0.2f, -0.5f);
		kid.Move();
		yield return new WaitForSeconds(0.02f);
		GameObject particle_obj = Instantiate(BubblePrefabManager._instance.Particle, gameplayController.CFP.transform.position, Quaternion.identity) as GameObject;
		Destroy(particle_obj, 0.8f);

		gameplayController.UpdateTarget();
	}
	
	/// <summary>
	/// The gameEnded check makes AnnounceDefeated run once even when several bubbles reach this
	/// point.
	/// </summary>
	public IEnumerator ActiveDeath()
	{
		Animator animator = ShowingPart.GetComponent<Animator>();
		animator.enabled = true;
		animator.Play("DeathExplose");
		AudioClipManager.instance.DeathHit();
		yield return new WaitForSeconds(0.8f);
		
		if (!gameplayController.gameEnded)
		{
			gameplayController.gameEnded = true;
			gameplayController.AnnounceDefeated();
		}
	}
	
	/// <summary>
	/// Stops Move, waits the stagger delay and scores. A locked bubble unlocks itself and its
	/// chain, then continues through the pop. ID 13, when result differs from targetPanda, ends in
	/// ActiveDeath and skips deactivation. Otherwise exactly one of three paths runs: a forced
	/// break, a plain burst when effectID is 0 or less, or the effect switch. The object is then
	/// deactivated 1.1 s later.
	/// </summary>
	public IEnumerator Kill(Vector3 lowestPosition, int killLength)
	{
		isMoving = false;
		markedToKill = true;
		yield return new WaitForSeconds(dieDelayCount * 0.05f);
		int point = CalculatePoint(lowestPosition, false, killLength);
        gameplayController.GiveBubblePoint(point);
		if (IsNormalID() == true)
		{
			// Stores the base sprite before the break animation changes it.
			origSprite = ShowingPart.GetComponent<SpriteRenderer>().sprite;
		}

		if (IsLock()) {
			UnLock();
			StartCoroutine(UnLockChildren());
		}
		else {
			if (ID == 13 && GameManager.currentInstance.result != GameManager.currentInstance.targetPanda)
			{
				AudioClipManager.instance.DeathActive();
				StartCoroutine(ActiveDeath());
				yield break;
			}
			if (IsSmoke())
			{
				// Uses the first child's SkeletonAnimation, so a smoke bubble must have one as its
				// first child.
				SkeletonAnimation anim = ShowingPart.transform.GetChild(0).GetComponent<SkeletonAnimation>();
				if(anim.gameObject.activeSelf)
				{
					anim.AnimationName = "smoke_bubble_fade_out";
					anim.Reset();
					yield return new WaitForSeconds(0.9f);
					anim.gameObject.SetActive(false);
				}
			}
		}
		if (isForceKill) {
			int i = 0;
			// A forced kill hides every child and re-enables the base sprite, so Break plays on
			// the bare bubble whatever was attached.
			while(i < s_transform.childCount)
			{
				s_transform.GetChild(i).gameObject.SetActive(false);
				i++;
			}
			s_transform.GetComponent<SpriteRenderer>().enabled = true;
			AudioClipManager.instance.Pop();
			anim.enabled = true;
			anim.Play("Break");
		} else if(effectID <= 0)
		{
			if (subID == 51)
			{
				StartCoroutine(CreateKid(0.01f));
				yield return zeroPointSix;
			}
			else if (subID == 14)
			{
				AccessoryPart.SetActive(false);
                StartCoroutine(gameplayController.ReduceShootTrigger(m_transform.position));
				yield return zeroPointTwo;
			}
			else if (subID == 15)
			{
				AccessoryPart.SetActive(false);
                StartCoroutine(gameplayController.AddShootTrigger(m_transform.position));
				yield return zeroPointTwo;
			}
			else if (subID == 62)
			{
				AccessoryPart.SetActive(false);
				gameplayController.PopLanternFill(ID, m_transform.position);
			}
			// ID 63 hides its sprite and shows its first child for 0.5 s before the burst.
			if (ID == 63)
			{
				ShowingPart.GetComponent<SpriteRenderer>().enabled = false;
				ShowingPart.transform.GetChild(0).gameObject.SetActive(true);
				yield return new WaitForSeconds(0.5f);
			}
			else if(ID == 64)
			{
				gameplayController.bottles.DrainLanterns();
			} 
			// Children of an ID 26 bubble or a cannon are hidden so only the base plays Burst.
			if (dataValue == 26 || IsCannon())
			{
				int i = 0;
				while(i < s_transform.childCount)
				{
					s_transform.GetChild(i).gameObject.SetActive(false);
					i++;
				}
			}
			AudioClipManager.instance.Pop();
			anim.enabled = true;
			anim.Play("Burst");
		}
		else
		switch(effectID)
		{
		// The cases are effectID sums: 3 is fire and water, 5 fire and vine, 6 water and vine, 7
		// fire, water and vine, 9 to 14 add sun, and 15 is all four.
		case 1:
			AudioClipManager.instance.Fire();
			ShowingPart.SetActive(false);
			StartCoroutine(Effect.instance.ActiveFire(_positionX, _positionY, m_transform.parent));
			break;
		case 2:
			HideAllPart();
			AudioClipManager.instance.Water();
			// Two calls with mirrored column ranges, _positionX to 12 and _positionX - 1 to 0,
			// cover the row in both directions.
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX,  12, _positionY,_positionY, 0));
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX - 1, 0, _positionY,_positionY, 0));
			break;

		case 3:
			ShowingPart.SetActive(false);
			AudioClipManager.instance.Fire();
			AudioClipManager.instance.Water();
			StartCoroutine(Effect.instance.ActiveFire(_positionX, _positionY, m_transform.parent));
			yield return new WaitForSeconds(0.6f);
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX, 12, _positionY-1, _positionY+1, 1));
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX-1, 0, _positionY-1, _positionY+1, 1));
			break;
			
		case 4:
			vinePart.SetActive(false);
			AudioClipManager.instance.Vine();
			Effect.instance.BreakLeafBubble(m_transform.position, 0);
			break;
			
		case 5:
			AudioClipManager.instance.Fire();
			ShowingPart.SetActive(false);
			StartCoroutine(Effect.instance.ActiveFire(_positionX, _positionY, m_transform.parent));
			
			yield return zeroPointSix;
			AudioClipManager.instance.Vine();
			Effect.instance.BreakLeafBubble(m_transform.position, 3);
			break;
			
		case 6:
			ShowingPart.SetActive(false);
			AudioClipManager.instance.Water();
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX, 12, _positionY-1, _positionY+1, 0));
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX-1, 0, _positionY-1, _positionY+1, 0));
			yield return oneSecond;
			AudioClipManager.instance.Vine();
			Effect.instance.BreakLeafBubble(m_transform.position, 1);
			break;
			
		case 7:
			HideAllPart();
			AudioClipManager.instance.Vine();
			// Fixed x of -0.2 and a y three rows down: 3 * (0.43 - 0.06) = 1.11 below the bubble.
			Vector3 tmpPosition = new Vector3(-0.2f, m_transform.position.y-3*(Bubble.BUBBLE_RADIUS-0.06f), -3f);
			Effect.instance.BreakLeafBubble(tmpPosition, 2);
			yield return onePointFive;
			AudioClipManager.instance.Water();
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, 12, 0, _positionY-3, _positionY+3, 0));
			yield return onePointFive;
			AudioClipManager.instance.Fire();
			StartCoroutine(Effect.instance.ActiveFireCombineEffect(m_transform, 0, 12, _positionY-3, _positionY+3));
			yield return onePointFive;
			break;
			
		case 8:
			AudioClipManager.instance.Sun();
			ActiveSunEffect();
			yield return zeroPointTwo;
			break;
			
		case 9:
			AudioClipManager.instance.Fire();
			HideAllPart();
			StartCoroutine(Effect.instance.ActiveFire(_positionX, _positionY, m_transform.parent));
			yield return new WaitForSeconds(0.7f);
			AudioClipManager.instance.Sun();
			sunPart.SetActive(true);
			ActiveSunFireEffect();
			yield return new WaitForSeconds(0.7f);
			break;
			
		case 10:
			HideAllPart();
			AudioClipManager.instance.Sun();
			ActiveSunEffect();
			yield return onePointTwo;
			AudioClipManager.instance.Water();
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX, 12, _positionY, _positionY+1, 0));
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX-1, 0, _positionY, _positionY+1, 0));
			yield return oneSecond;
			break;
			
		case 11:
			HideAllPart();
			AudioClipManager.instance.Sun();
			StartCoroutine(Effect.instance.ActiveEarthRun(_positionX, _positionY, m_transform.parent));
			
			yield return onePointEight;
			AudioClipManager.instance.Water();
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, 12, 0, _positionY-3, _positionY+3, 0));
			yield return onePointFive;
			AudioClipManager.instance.Fire();
			StartCoroutine(Effect.instance.ActiveFireCombineEffect(m_transform, 0, 12, _positionY-3, _positionY+3));
			yield return twoPointThree;
			break;
			
		case 12:
			vinePart.SetActive(false);
			AudioClipManager.instance.Sun();
			ActiveSunEffect();

			yield return zeroPointEight;
			AudioClipManager.instance.Vine();
			Effect.instance.BreakLeafBubble(m_transform.position, 0);
			break;
			
		case 13:
			ShowingPart.SetActive(false);
			AudioClipManager.instance.Sun();

			StartCoroutine(Effect.instance.ActiveEarthRun(_positionX, _positionY, m_transform.parent));
			
			yield return onePointEight;
			AudioClipManager.instance.Vine();
			tmpPosition = new Vector3(-0.2f, m_transform.position.y-3*(Bubble.BUBBLE_RADIUS-0.06f), -3f);
			Effect.instance.BreakLeafBubble(tmpPosition, 2);
			
			yield return onePointFive;
			AudioClipManager.instance.Fire();
			StartCoroutine(Effect.instance.ActiveFireCombineEffect(m_transform, 0, 12, _positionY-3, _positionY+3));
			yield return onePointEight;
			break;
			
		case 14:
			ShowingPart.SetActive(false);
			AudioClipManager.instance.Sun();

			StartCoroutine(Effect.instance.ActiveEarthRun(_positionX, _positionY, m_transform.parent));
			
			yield return onePointEight;
			AudioClipManager.instance.Vine();
			tmpPosition = new Vector3(-0.2f, m_transform.position.y-3*(Bubble.BUBBLE_RADIUS-0.06f), -3f);
			Effect.instance.BreakLeafBubble(tmpPosition, 2);
			yield return onePointFive;
			AudioClipManager.instance.Water();
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, 11, 0, _positionY-3, _positionY+3, 0));
			yield return onePointFive;
			break;

		case 15:
			ShowingPart.SetActive(false);
			AudioClipManager.instance.Dragon1();
			Effect.instance.BurstDragon(m_transform.position);
			yield return new WaitForSeconds(0.3f);
			Effect.instance.CreateCrystal();
			yield return new WaitForSeconds(0.2f);
			Effect.instance.EnableBird();
			yield return new WaitForSeconds(0.6f);
			Effect.instance.DisableBird();
			AudioClipManager.instance.Dragon2();
			StartCoroutine(Effect.instance.ActiveFireCombineEffect(m_transform, 5, 0, _positionY - 4, _positionY + 4));
			StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, 6, 12, _positionY - 4, _positionY + 4, 0));
			yield return zeroPointFive;
			AudioClipManager.instance.Dragon2();
			yield return zeroPointFive;
			break;
		case 16:
			// rainbowPart must have been assigned through _rainbowPart for this case.
			rainbowPart.SetActive(false);
			ShowingPart.GetComponent<SpriteRenderer>().enabled = true;

			anim.enabled = true;
			anim.Play("Burst");
			break;
		default: 
			break;
		}
		// Gives the last animation time to finish before the object is deactivated. The
		// ActiveDeath path leaves Kill before this.
		yield return new WaitForSeconds(1.1f);
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the sun overlay and starts the board-wide effect at this bubble's position pair.
	/// </summary>
	public void ActiveSunEffect()
	{
		sunPart.SetActive(false);
		Effect.instance.ActiveEarth(_positionX, _positionY, m_transform.parent);
	}

	public void ActiveSunFireEffect()
	{
		sunPart.SetActive(false);
		Effect.instance.ActiveEarthFire(_positionX, _positionY, m_transform.parent);
	}

	/// <summary>
	/// Element slots that AttachElement never filled still point at ShowingPart, so this can hide
	/// the base visual too. Rainbow and dragon parts only have their renderers disabled, and only
	/// when present.
	/// </summary>
	private void HideAllPart()
	{
		vinePart.SetActive(false);
		firePart.SetActive(false);
		waterPart.SetActive(false);
		sunPart.SetActive(false);
		if (rainbowPart != null)
		{
			rainbowPart.GetComponent<SpriteRenderer>().enabled = false;
		}
		if (dragonPart != null)
		{
			dragonPart.GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// Detaches the bubble, lets physics throw it for 0.8 s and freezes it, then plays Break. The
	/// object is deactivated after a further 1.1 s. Scoring uses the drop formula in
	/// CalculatePoint.
	/// </summary>
	public IEnumerator Drop(Vector3 lowestPostion, int dropLength)
	{
		isMoving = false;
		markedToKill = true;

		if (subID == 51) {
			StartCoroutine(CreateKid());
		} else if(IsABounce()){
			// The colliders are removed so a falling bounce bubble no longer collides with
			// anything.
			if (ShowingPart.GetComponent<CircleCollider2D>() != null)
				Destroy (ShowingPart.GetComponent<CircleCollider2D>());
			if (ShowingPart.GetComponent<BoxCollider2D>() != null)
				Destroy (ShowingPart.GetComponent<BoxCollider2D>());
		} else if (IsSmoke()) {
			SkeletonAnimation ani = ShowingPart.transform.GetChild(0).GetComponent<SkeletonAnimation>();
			if(ani.gameObject.activeSelf)
			{
				ani.gameObject.SetActive(false);
			}
		}

		int point = CalculatePoint(lowestPostion, true, dropLength);
		gameplayController.GiveBubblePoint(point);
		
		// Unparenting lets the Rigidbody2D move the bubble in world space instead of with the
		// board.
		m_transform.parent = null;
		
		if (rigid == null)
		{
			rigid = gameObject.AddComponent<Rigidbody2D>();
            rigid.angularDrag = 0.12f;
		}
		rigid.isKinematic = false;
		// A random impulse of -60 to 60 in x and 60 to 70 in y gives each drop a slightly
		// different arc.
		rigid.AddForce(new Vector2(Random.Range(-60f, 60f), 
		                           Random.Range(60f, 70f)));
		
		yield return zeroPointEight;

		rigid.isKinematic = true;

        if (AccessoryPart != null)
            AccessoryPart.SetActive(false);

		if (ID == 10) {
			AudioClipManager.instance.MetaPop();
		} else if (ID == 11) {
			AudioClipManager.instance.SpikePop();
		} else if(IsABounce()) {
			AudioClipManager.instance.BounceHit();
		}else {
			AudioClipManager.instance.Pop();
		}
		if (IsABounce() || IsCannon()) {
			int i = 0;
			while(i < s_transform.childCount)
			{
				s_transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
				i++;
			}
		}

		// When anim is null, effects 4 and 8 fall back to the animator on the first child of the
		// vine or sun overlay. In every other case anim must already be set.
		if (anim == null)
		{
			if (effectID == 4)
			{
				vinePart.GetComponent<MeshRenderer>().enabled = false;
				anim = vinePart.transform.GetChild(0).GetComponent<Animator>();
			}
			else if (effectID == 8)
			{
				sunPart.GetComponent<MeshRenderer>().enabled = false;
				anim = sunPart.transform.GetChild(0).GetComponent<Animator>();
			}			
		}

		anim.enabled = true;
		anim.Play("Break");

		yield return new WaitForSeconds(0.3f);
		yield return new WaitForSeconds(0.8f);
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Launches the bubble with physics and plays Break after 1 s, without deactivating the object.
	/// Only NORMAL_MODE and ENDLESS_MODE get a force, and endless mode throws wider and higher.
	/// </summary>
	public IEnumerator ShootUp(int point = 0)
	{
		AudioClipManager.instance.Shoot();
		isMoving = true;
        gameplayController.GiveBubblePoint(point);

		// 구슬 화면밖으로 떨어지는 로직
		m_transform.parent = null;

		if (rigid == null)
		{
			rigid = gameObject.AddComponent<Rigidbody2D>();
            rigid.angularDrag = 0.15f;
		}
		rigid.isKinematic = false;

		if( GlobalData.gameMode == GlobalData.GameMode.NORMAL_MODE){
			rigid.AddForce(new Vector2(Random.Range(-20f, 150f), Random.Range(250f, 350f)));
		}
		else if(GlobalData.gameMode == GlobalData.GameMode.ENDLESS_MODE)
		{
			rigid.AddForce(new Vector2(Random.Range(-100f, 150f), Random.Range(300f, 530f)));
		}
		
		yield return oneSecond;
		
		rigid.isKinematic = true;
		
		AudioClipManager.instance.Burst();
		anim.enabled = true;

		anim.Play("Break");
		
		yield return zeroPointTwo;
		
		// Resets the stored combo value and sets eachBubblePoint to 500 after the break starts.
		comboPoint = 0;
		eachBubblePoint = 500;
		
		yield return zeroPointSix;
	}

	/// <summary>
	/// Written by CalculatePoint and ShootUp.
	/// </summary>
	int comboPoint;
	int eachBubblePoint;
	/// <summary>
	/// Pop scoring (isUnlink false): 10, or 510 for subID 51, plus (shootScoredCount - 1) * 10 up
	/// to a count of 7, then a flat 60. A count of 3 gives 10 + 20 = 30, and a count of 0 gives 10
	/// - 10 = 0. Drop scoring: 20, or 510, plus shootDropedCount * 40, so 2 gives 100. comboPoint
	/// is set only when lowestPosition is non-zero.
	/// </summary>
	public int CalculatePoint(Vector3 lowestPosition, bool isUnlink, int count)
	{
		int point = 0;
		int eachPoint = 0;

		if(!isUnlink)
		{
			if (subID == 51)
			{
				point += 510;
				eachBubblePoint = 510;
			}
			else
			{
				point += 10;
				eachBubblePoint = 10;
			}
			if(gameplayController.shootScoredCount <= 7)
			{
				eachPoint = (gameplayController.shootScoredCount - 1) * 10;
				point += eachPoint;
				if(lowestPosition != Vector3.zero && eachPoint > 0)
					comboPoint = count * eachPoint * 10;
			}
			else
			{
				if(lowestPosition != Vector3.zero)
					comboPoint = count * 60 * 10 + 1;
				point += 60;
			}
		}
		else
		{
			if (subID == 51)
			{
				point += 510;
				eachBubblePoint = 520;
			}
			else
			{
				point += 20;
				eachBubblePoint = 20;
			}
			eachPoint = gameplayController.shootDropedCount * 2 * 20;
			point += eachPoint;
			if (lowestPosition != Vector3.zero)
				comboPoint = count * eachPoint * 10 + 2;
		}
		
		return point;
	}

	/// <summary>
	/// StopAllCoroutines stops every coroutine on this component, including a running Move, Kill or
	/// Defrost, before the tween starts.
	/// </summary>
	public void moveTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		StopAllCoroutines();
		StartCoroutine(tweenTo(destination, duration, manipulate));
	}

	/// <summary>
	/// isMoving stays true until the MovingQueue tween finishes.
	/// </summary>
	IEnumerator tweenTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		isMoving = true;
		yield return StartCoroutine(movingQueue.tweenTo(destination, duration, manipulate));
		isMoving = false;
	}

	/// <summary>
	/// Same as moveTo, but the tween works in local space.
	/// </summary>
	public void moveToLocal(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		StopAllCoroutines();
		StartCoroutine(tweenToLocal(destination, duration, manipulate));
	}

	IEnumerator tweenToLocal(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		isMoving = true;
		yield return StartCoroutine(movingQueue.tweenToLocal(destination, duration, manipulate));
		isMoving = false;
	}
	
	/// <summary>
	/// Adds the element's value, for example 5 then 8 gives 1 + 8 = 9. Other IDs add nothing.
	/// Reaching 15 creates the bird once at that moment.
	/// </summary>
	public void UpdateEffectID(int ID)
	{
		switch(ID)
		{
			case 5:
				effectID += 1;
				break;
			case 6:
				effectID += 2;
				break;
			case 7:
				effectID += 4;
				break;
			case 8:
				effectID += 8;
				break;
			default:
				break;
		}
		if(effectID == 15)
			Effect.instance.CreateBird();
	}
	
	/// <summary>
	/// IDs 0 to 3, 69 and 70 count as plain; Kill saves their sprite.
	/// </summary>
	public bool IsNormalID()
	{
		if (ID == 0 || ID == 1 
		    || ID == 2 || ID == 3 
		    || ID == 69 || ID == 70)
			return true;
		return false;
	}

	/// <summary>
	/// Also writes Lock as a side effect: 19, 44 and 47 give 1, 21, 46 and 49 give 2, and 20, 45
	/// and 48 give 3. Other IDs leave Lock unchanged, so each call can rewrite the lock level.
	/// </summary>
	public bool IsLock()
	{
		if (ID == 19 || ID == 44 || ID == 47) {
			Lock = 1;
			return true;
		}
		else if (ID == 21 || ID == 46 || ID == 49) {
			Lock = 2;
			return true;
		}
		else if (ID == 20 || ID == 45 || ID == 48) {
			Lock = 3;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Same side effect as IsLock, for a different set of IDs: 16, 35 and 38 give 1, 18, 37 and 40
	/// give 2, and 17, 36 and 39 give 3.
	/// </summary>
	public bool IsChain()
	{
		if (ID == 16 || ID == 35 || ID == 38) {
			Lock = 1;
			return true;
		}
		else if (ID == 18 || ID == 37 || ID == 40) {
			Lock = 2;
			return true;
		}
		else if (ID == 17 || ID == 36 || ID == 39) {
			Lock = 3;
			return true;
		}
		return false;
	
	}

	/// <summary>
	/// Kill and Drop use this check to strip colliders, choose the sound and hide children.
	/// </summary>
	public bool IsABounce()
	{
		//41 - BouncyTriangle, 42 - BouncyCube, 43 - BouncyHexagon

		if (ID == 22 || ID == 23 || ID == 29 || ID == 30
		    || ID == 33 || ID == 34 || ID == 41 || ID == 42 || ID == 43)
			return true;
		return false;
	}

	public bool IsSmoke()
	{
		//72 - SmokeRed, 73 - SmokeBlue, 76 - SmokeRandom, 77 - SmokeRandomNoTriggerSnake
		if (ID == 72 || ID == 73 || ID == 76
		    || ID == 77)
			return true;
		return false;
	}

	/// <summary>
	/// IDs 78 to 83; Kill and Drop hide the children of these bubbles before the break.
	/// </summary>
	public bool IsCannon()
	{
		if (ID == 78 || ID == 79 || ID == 80
		    || ID == 81 || ID == 82 || ID == 83)
			return true;
		return false;

	}

	/// <summary>
	/// Lets other code set the private rainbowPart, which HideAllPart and effect case 16 use.
	/// </summary>
	public GameObject _rainbowPart {
		get {
			return this.rainbowPart;
		}
		set {
			rainbowPart = value;
		}
	}

	/// <summary>
	/// Lets other code set the private dragonPart, which HideAllPart checks for null before
	/// disabling its renderer.
	/// </summary>
	public GameObject _dragonPart {
		get {
			return this.dragonPart;
		}
		set {
			dragonPart = value;
		}
	}
}
