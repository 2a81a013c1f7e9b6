/*
 * Shows the assigned get-coin button only while CartController reports an internet connection.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetActiveGetCoinEnough : MonoBehaviour
{
    public GameObject buttonGetCoin;

    /// <summary>
    /// Runs on every enable, so reopening the object rechecks connectivity.
    /// </summary>
    private void OnEnable()
    {
        if (!CartController.IsInternetConnection())
        {
            buttonGetCoin.SetActive(false);
        }
        else
        {
            buttonGetCoin.SetActive(true);
        }
    }
	
}
