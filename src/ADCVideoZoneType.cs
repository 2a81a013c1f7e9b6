/*
 * Enumerates video zone kinds: none, interstitial and V4VC.
 */
using UnityEngine;

public enum ADCVideoZoneType
{
	None,
    Interstitial,
    V4VC
};
