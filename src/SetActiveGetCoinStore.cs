/*
 * Toggles the get-coin button by CartController's internet check whenever this object becomes
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetActiveGetCoinStore : MonoBehaviour
{
    public GameObject buttonGetCoin;

    /// <summary>
    /// Each activation re-evaluates the connection, not just the first.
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
