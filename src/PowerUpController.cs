/*
 * Shows a 0 to 20 power value on a slider and the power-up buttons, and spends it when a power is
 * chosen from a selection panel that pauses gameplay while open.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpController : MonoBehaviour {

	public Slider PowerFiller;
	public Button PowerButton;
	public GameObject PowerUpSelectPanel;
	public Button BtnBomb;
	public Button BtnWild;
	public Button BtnUpgradeArrow;
	public Button BtnMoreTurn;
	/// <summary>
	/// Reaching 10 enables bomb and wild, reaching 20 also enables upgrade arrow and more turn;
	/// UpdatePower clamps it at 20.
	/// </summary>
	public float progress = 0f;
	private bool gameplayStatePaused;


    private void UpdateF()
    {
        {
            if (GameplayController.Instance.gameEnded)
            {
                ActivePowerButton(-1);
                return;
            }
            if (GameplayController.Instance.gamePaused)
            {
                return;
            }
            if (progress < 20.0f)
            {
                UpdatePower();
            }
        }
    }

	public void UpdatePower(){
		 
		if (GameplayController.Instance.gameEnded) {
			ActivePowerButton(-1);
			return;
		}
		if (GameplayController.Instance.gamePaused) {
			// While paused the slider and buttons keep their current state.
			return;
		}
        PowerFiller.value = progress;

		if (progress >= 20.0f) {
			progress = 20.0f;
			ActivePowerButton(1);
		} else if (progress >= 10.0f) {
			ActivePowerButton(0);
		} else {
			ActivePowerButton(-1);
		}
	}

	/// <summary>
	/// A negative phase disables every button; 0 enables all but upgrade arrow and more turn; 1 or
	/// more enables all.
	/// </summary>
	private void ActivePowerButton(int phase){
		if (phase >= 0) {
			PowerButton.interactable = true;
			if (phase >= 0) {
				BtnBomb.interactable = true;
				BtnWild.interactable = true;
			} else {
				BtnBomb.interactable = false;
				BtnWild.interactable = false;
			}
			if (phase >= 1) {
				BtnUpgradeArrow.interactable = true;
				BtnMoreTurn.interactable = true;
			} else {
				BtnUpgradeArrow.interactable = false;
				BtnMoreTurn.interactable = false;
			}
		} else {
			PowerButton.interactable = false;
			BtnBomb.interactable = false;
			BtnWild.interactable = false;
			BtnUpgradeArrow.interactable = false;
			BtnMoreTurn.interactable = false;
		}
	}

	public void ShowPowerPanel(){
		PowerUpSelectPanel.SetActive (true);
		PowerButton.interactable = false;
		// Saves the previous paused state so hiding the panel restores it instead of always
		// unpausing.
		gameplayStatePaused = GameplayController.Instance.gamePaused;
		GameplayController.Instance.gamePaused = true;
	}

	public void HidePowerPanel(){
		PowerUpSelectPanel.SetActive (false);
		// Restoring before UpdatePower matters, since UpdatePower returns early while paused.
		GameplayController.Instance.gamePaused = gameplayStatePaused;
		UpdatePower ();
	}

	public void ChoosePower(int power){
		GameplayController.Instance.PowerUp (power);
		if (power == 0 || power == 1) {
			// Powers 0 and 1 cost 10 and powers 2 and 3 use everything: from 20, choosing 0 leaves
			// 10, which keeps bomb and wild enabled. Other values leave progress unchanged.
			progress = progress - 10.0f;
		} else if (power == 2 || power == 3) {
			progress = 0.0f;
		}
		HidePowerPanel ();
		UpdatePower ();
	}

	public PowerUpController () {
	
	}
	
}
