/*
 * Drives four colored lantern bottles (red, blue, green, yellow) tied to GameManager fill
 * counters. Full bottles can be spent on the loaded bubble, and empty ones open a purchase popup.
 * Using a bottle runs a timed coroutine that plays effects, drains the bottle's water image and
 * calls GameplayController.UpdateLoadedBubble, with bubble swapping locked until it ends. EffectID
 * records spent colors as bits so CheckValid can refuse a second use of the same color.
 * PopLanternFill sends a particle from a board position to a bottle and then reports the fill
 * through UpdateBottleStatus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Configurations;

public class Bottle : MonoBehaviour {
	public GameObject bottleRed;
	public GameObject bottleBlue;
	public GameObject bottleGreen;
	public GameObject bottleYellow;

	public Animation redAnim;
	public Animation blueAnim;
	public Animation greenAnim;
	public Animation yellowAnim;

	public Image redWater;
	public Image blueWater;
	public Image greenWater;
	public Image yellowWater;

	public GameObject redEffect;
	public GameObject blueEffect;
	public GameObject greenEffect;
	public GameObject yellowEffect;

	public GameObject lastEffect;

	public GameObject ParticleRed;
	public GameObject ParticleBlue;
	public GameObject ParticleYellow;
	public GameObject ParticleGreen;

	public RectTransform redLight, blueLight, greenLight, yellowLight;

	public GameObject RedDrainExplosion;
	public GameObject BlueDrainExplosion;
	public GameObject GreenDrainExplosion;
	public GameObject YellowDrainExplosion;

	public GameplayController gamePlayController;

	public BoosterManager booster;
	public Image BoosterIcon;

	/// <summary>
	/// Bit set of colors already spent: red adds 1, blue 2, green 4, yellow 8. CheckValid reads it,
	/// and the shown code only ever adds to it.
	/// </summary>
	public int EffectID;

	/// <summary>
	/// Static, so shared by every Bottle instance; together with lastLevel it gates the lantern
	/// tutorial at the end of UseBottleInside.
	/// </summary>
	public static bool isShowed;
	public static int lastLevel = 0;

	private GameObject OldTargetTrail = null;

	/// <summary>
	/// Enables each bottle whose counter is positive: bombFill for red, fireFill for yellow,
	/// snakeFill for green and horzFill for blue.
	/// </summary>
	public void ShowBottles() {
		GameManager manager = GameManager.currentInstance;

		if (manager.bombFill > 0) {
			bottleRed.SetActive(true);
		}

		if (manager.fireFill > 0) {
			bottleYellow.SetActive(true);
		}

		if (manager.snakeFill > 0) {
			bottleGreen.SetActive(true);
		}

		if (manager.horzFill > 0) {
			bottleBlue.SetActive(true);
		}

	}

	/// <summary>
	/// Uses the same fill-to-color mapping as ShowBottles, playing each color's appear clip instead
	/// of activating the object.
	/// </summary>
	public void AppearBottles() {
		GameManager manager = GameManager.currentInstance;

		if (manager.bombFill > 0) {
			redAnim.Play("RedAppear");
		}

		if (manager.fireFill > 0) {
			yellowAnim.Play("YellowAppear");
		}

		if (manager.snakeFill > 0) {
			greenAnim.Play("GreenAppear");
		}

		if (manager.horzFill > 0) {
			blueAnim.Play("BlueAppear");
		}
	}

	/// <summary>
	/// type selects the color: 1 red, 2 blue, 3 green, 4 yellow. Input is ignored after the game is
	/// finished or failed, or while a shot is in flight.
	/// </summary>
	public void UseBottle(int type) {
		if(gamePlayController.State == GameState.Finished || gamePlayController.State == GameState.Failed || gamePlayController.isShooting){
			return;
		}	
		// The tap sound plays before the fullness check, so it also plays when the shop popup
		// opens.
		AudioClipManager.instance.LanternTap();
		switch (type) {
		case 1:
			// Compares against 0.999 rather than 1 so a fill that is a float hair short of full
			// still counts as full.
			if(redWater.fillAmount >= 0.999f){
				if(!CheckValid(1)){
					return;
				}
				redEffect.transform.position = bottleRed.transform.position;
				StartCoroutine(UseBottleInside(redEffect, 5, redAnim, redLight, redWater, ParticleRed, "RedDeactive"));
				// Passes the loaded bubble's ID and showing-part name with the color number, while
				// the coroutine started just above runs over the next frames.
				booster.UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, 1);

				gamePlayController.State = GameState.LanternEffect;
				EffectID += 1;
			}else{
				// Bottle not full: offers that color's fill item, using the enum value as the
				// index into the sprite, description and price tables.
				Configurations.BoosterItem boosterItem = Configurations.BoosterItem.LANDTERNFILL_RED;
				BoosterIcon.sprite = SpriteManager._instance.helps[(int)boosterItem];
				string description = SpriteManager._instance.descs[(int)boosterItem];
				booster.shop.ShowBuyBoosterPopup (boosterItem, CoinManager.BOOSTER_PRICE [(int)boosterItem], SpriteManager._instance.helps [(int)boosterItem], description);
			}
				break;
		case 2:
			if(blueWater.fillAmount >= 0.999f){
				if(!CheckValid(2)){
					return;
				}
				blueEffect.transform.position = bottleBlue.transform.position;
				StartCoroutine(UseBottleInside(blueEffect, 6, blueAnim, blueLight, blueWater, ParticleBlue, "BlueDeactive"));
				booster.UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, 2);
				gamePlayController.State = GameState.LanternEffect;
				EffectID += 2;
			}else{
				Configurations.BoosterItem boosterItem = Configurations.BoosterItem.LANDTERNFILL_BLUE;
				BoosterIcon.sprite = SpriteManager._instance.helps[(int)boosterItem];
				string description = SpriteManager._instance.descs[(int)boosterItem];
				booster.shop.ShowBuyBoosterPopup (boosterItem, CoinManager.BOOSTER_PRICE [(int)boosterItem], SpriteManager._instance.helps[(int)boosterItem], description);
			}
				break;
		case 3:
			if(greenWater.fillAmount >= 0.999f){
				if(!CheckValid(3)){
					return;
				}
				greenEffect.transform.position = bottleGreen.transform.position;
				StartCoroutine(UseBottleInside(greenEffect, 7, greenAnim, greenLight, greenWater, ParticleGreen, "GreenDeactive"));
				booster.UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, 3);
				gamePlayController.State = GameState.LanternEffect;
				EffectID += 4;
			}else{
				Configurations.BoosterItem boosterItem = Configurations.BoosterItem.LANDTERNFILL_GREEN;
				BoosterIcon.sprite = SpriteManager._instance.helps[(int)boosterItem];
				string description = SpriteManager._instance.descs[(int)boosterItem];
				booster.shop.ShowBuyBoosterPopup (boosterItem, CoinManager.BOOSTER_PRICE [(int)boosterItem], SpriteManager._instance.helps[(int)boosterItem], description);
			}
				
				break;
		case 4:
			if(yellowWater.fillAmount >= 0.999f){
				if(!CheckValid(4)){
					return;
				}
				yellowEffect.transform.position = bottleYellow.transform.position;
				StartCoroutine(UseBottleInside(yellowEffect, 8, yellowAnim, yellowLight, yellowWater, ParticleYellow, "YellowDeactive"));
				booster.UpdateColor(gamePlayController._loadedBubble.ID, gamePlayController._loadedBubble.ShowingPart.name, 4);
				gamePlayController.State = GameState.LanternEffect;
				EffectID += 8;
			}else{
				Configurations.BoosterItem boosterItem = Configurations.BoosterItem.LANDTERNFILL_YELLOW;
				BoosterIcon.sprite = SpriteManager._instance.helps[(int)boosterItem];
				string description = SpriteManager._instance.descs[(int)boosterItem];
				booster.shop.ShowBuyBoosterPopup (boosterItem, CoinManager.BOOSTER_PRICE [(int)boosterItem], SpriteManager._instance.helps[(int)boosterItem], description);
			}
				break;
		}
	}

	/// <summary>
	/// Runs one bottle use over about 2.8 s: 0.45 s of the effect at the water, then particle,
	/// deactive clip and drain; 1.3 s later lastEffect shows and the loaded bubble becomes ID (5 to
	/// 8 from UseBottle); after 1.05 s all effects hide. Bubble swapping stays locked from start to
	/// finish.
	/// </summary>
	IEnumerator UseBottleInside(GameObject obj, int ID, Animation anim, RectTransform light, Image water, GameObject particle, string deactive) {
		gamePlayController.SetBubbleSwapping(true);
		
		obj.transform.position = water.gameObject.transform.position;
		obj.SetActive(true);
		yield return new WaitForSeconds(0.45f);

		particle.transform.position = water.gameObject.transform.position;
		particle.SetActive(true);

		anim.Play (deactive);
		StartCoroutine (Reset (water));
		
		yield return new WaitForSeconds(1.3f);

		lastEffect.SetActive(true);
		gamePlayController.UpdateLoadedBubble(ID);

		yield return new WaitForSeconds(1.05f);
		obj.SetActive(false);
		particle.SetActive(false);
		lastEffect.SetActive(false);
		gamePlayController.SetBubbleSwapping(false);

		// The tutorial counter drops on every use. The tutorial shows only when it reaches zero or
		// below, isShowed is false and the current level differs from lastLevel.
		TutorialController.instance.FillLantern--;
		if(lastLevel != GlobalData.GetCurrentLevel() && !isShowed && TutorialController.instance.FillLantern <= 0){
			yield return new WaitForSeconds(0.4f);
			TutorialController.instance.ShowTutorial(GlobalData.GetCurrentLevel(), TutorialAppear.laternIsFull);
		}
	}

	/// <summary>
	/// Lowers the fill by 0.02 every 0.02 s, so a full bottle takes 50 steps, about one second plus
	/// frame delays. The last step can leave the fill slightly below zero, which ends the loop.
	/// </summary>
	IEnumerator Reset(Image water) {
		while (water.fillAmount > 0) {
			water.fillAmount -= 0.02f;
			yield return new WaitForSeconds(0.02f);
		}
	}

	/// <summary>
	/// Shows effect at Pos, spawns the color particle after 0.3 s, and 1.3 s later reports the
	/// bottle fill and hides the effect. The particle is destroyed half a second after that.
	/// </summary>
	public IEnumerator PopLanternFill(int ID, Vector3 Pos, GameObject effect)
	{
		effect.SetActive (true);
		effect.transform.position = Pos;
		yield return new WaitForSeconds(0.3f);
		GameObject particle = GetParticle(ID, Pos);
		particle.SetActive (true);
		yield return new WaitForSeconds(1.3f);
		gamePlayController.UpdateBottleStatus (ID, true);
		effect.SetActive (false);
		Destroy(particle, 0.5f);
	}

	/// <summary>
	/// ID numbering here differs from UseBottle's: 0 blue, 1 red, 2 yellow, 3 green. The particle's
	/// EffectSettings target is set to the matching bottle. Any other ID returns null.
	/// </summary>
	private GameObject GetParticle(int ID, Vector3 Pos){
		GameObject particle = null;
		if(ID == 0){
			particle = Instantiate(BubblePrefabManager._instance.BlueParticle, Pos, Quaternion.identity) as GameObject;
			EffectSettings effect = particle.GetComponent<EffectSettings>();
			effect.Target = bottleBlue;
		}else if(ID == 1){
			particle = Instantiate(BubblePrefabManager._instance.RedParticle, Pos, Quaternion.identity) as GameObject;
			EffectSettings effect = particle.GetComponent<EffectSettings>();
			effect.Target = bottleRed;
		}else if(ID == 2){
			particle = Instantiate(BubblePrefabManager._instance.YellowParticle, Pos, Quaternion.identity) as GameObject;
			EffectSettings effect = particle.GetComponent<EffectSettings>();
			effect.Target = bottleYellow;
		}else if(ID == 3){
			particle = Instantiate(BubblePrefabManager._instance.GreenParticle, Pos, Quaternion.identity) as GameObject;
			EffectSettings effect = particle.GetComponent<EffectSettings>();
			effect.Target = bottleGreen;
		}
		return particle;
	}

	/// <summary>
	/// Empties each bottle that has a positive counter, using the same mapping as ShowBottles. Each
	/// bottle runs its own coroutine, so all drain at the same time.
	/// </summary>
	public void DrainLanterns() {
		GameManager manager = GameManager.currentInstance;

		if (manager.bombFill > 0) {
			StartCoroutine(DrainLantern(RedDrainExplosion, redAnim, redWater, "RedDeactive"));
		}

		if (manager.fireFill > 0) {
			StartCoroutine(DrainLantern(YellowDrainExplosion, yellowAnim, yellowWater, "YellowDeactive"));
		}

		if (manager.snakeFill > 0) {
			StartCoroutine(DrainLantern(GreenDrainExplosion, greenAnim, greenWater, "GreenDeactive"));
		}

		if (manager.horzFill > 0) {
			StartCoroutine(DrainLantern(BlueDrainExplosion, blueAnim, blueWater, "BlueDeactive"));
		}
	}

	/// <summary>
	/// The explosion plays at the water for 1.5 s while Reset drains the image on its own
	/// coroutine.
	/// </summary>
	IEnumerator DrainLantern(GameObject explosion, Animation anim, Image water, string deactive) {
		explosion.transform.position = water.transform.position;
		explosion.SetActive(true);
		anim.Play (deactive);
		StartCoroutine (Reset (water));
		yield return new WaitForSeconds(1.5f);
		explosion.SetActive(false);
	}

	/// <summary>
	/// Each test checks one bit of EffectID. For example, EffectID 5 (red and green): type 2 gives
	/// 5 % 4 = 1, not above 1, so blue is allowed; type 3 gives 5 % 8 = 5 &gt; 3, so green is
	/// refused.
	/// </summary>
	bool CheckValid(int type)
	{
		if(gamePlayController.State == GameState.WaitingLastEffect){
			return false;
		}
		if(type == 1 && EffectID % 2 == 1){
			return false;
		}
		if(type == 2 && EffectID >= 2 && EffectID % 4 > 1){
			return false;
		}
		if(type == 3 && EffectID >= 4 && EffectID % 8 > 3){
			return false;
		}
		// Eight is the highest bit, and the shown code only builds EffectID from 1, 2, 4 and 8, so
		// any value of 8 or more means yellow is spent.
		if(type == 4 && EffectID >= 8){
			return false;
		}
		return true;
	}
}
