/*
 * Holds the global state for a level run: score, combo, resource and fill counters, forced bubble
 * choices, star targets, and a table of forty fixed positions. The static currentInstance is set
 * in the constructor and again in Awake, and other scripts read the state through it. Awake also
 * fills kitPos, and ResetStatus puts the counters back to their starting values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using LitJson;
using Spine.Unity;
using DG.Tweening;
using staticVal;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Both the constructor and Awake assign it, so whichever of these ran last decides which
    /// GameManager it holds.
    /// </summary>
    public static GameManager currentInstance;

    #region Gameplay Variables
    //score, combo count and resources that will collide with P
    public int CurrentScore, CurrentHighScore, EndlessLastScore, EndlessTargetScore, ComboCount, CurrentResource;
    /// <summary>
    /// Starts at 1, and ResetStatus restores 1 rather than 0.
    /// </summary>
    public int RequiredResource = 1;
    public float bombFill;
    public float horzFill;
    public float snakeFill;
    public float fireFill;
    //answer -1,用来制定第一泡
    public int forcedFirstBubble = -1;
    //answer -1,用来制定第二泡
    public int forcedSecondBubble = -1;
    public int targetPanda;
    public int result;
    public int ind;
    public bool isCompleted = false;
    public string sui = string.Empty;

    public int[] StarTargets = new int[3];
    #endregion
    /// <summary>
    /// Forty entries, indexes 0–39, all filled by SetKitPosition; any other index throws.
    /// </summary>
    public Vector3[] kitPos = new Vector3[40];
    #region 这一行直接写死位置

    public GameManager()
    {
        currentInstance = this;
    }

    void Awake()
    {
        //initial instance var
        currentInstance = this;
        SetKitPosition();
    }
    /// <summary>
    /// Restores the counters and the forced-bubble markers; ind, isCompleted and kitPos are left as
    /// they are. StarTargets gets a new three-element array, so code holding the old array keeps
    /// its values.
    /// </summary>
    public void ResetStatus()
    {
        CurrentScore = 0;
        CurrentHighScore = 0;
        EndlessLastScore = 0;
        EndlessTargetScore = 0;
        ComboCount = 0;
        CurrentResource = 0;
        RequiredResource = 1;
        bombFill = 0;
        horzFill = 0;
        snakeFill = 0;
        fireFill = 0;
        forcedFirstBubble = -1;
        forcedSecondBubble = -1;
        targetPanda = 0;
        result = 0;
        sui = string.Empty;
        StarTargets = new int[3];
    }

    /// <summary>
    /// Fills all forty entries with fixed values: 0–9 are distinct, 10–14 repeat at 20–24 and
    /// 30–34, and 15–19, 25–29 and 35–39 are all (0.8, -2, 0).
    /// </summary>
    public void SetKitPosition() {
        kitPos[0] = new Vector3(0.6f, -2.3f , 0);
        kitPos[1] = new Vector3(1f, -2.5f, 0);
        kitPos[2] = new Vector3(0.9f, -2.1f, 0);
        kitPos[3] = new Vector3(1.3f, -2f, 0);
        kitPos[4] = new Vector3(1.35f, -2.2f, 0);
        kitPos[5] = new Vector3(1.5f, -2.6f, 0);
        kitPos[6] = new Vector3(1.1f, -1.85f, 0);
        kitPos[7] = new Vector3(1.6f, -1.5f, 0);
        kitPos[8] = new Vector3(1.35f, -1.52f, 0);
        kitPos[9] = new Vector3(0.8f, -1.5f, 0);

        kitPos[10] = new Vector3(0.7f, -2.5f, 0);
        kitPos[11] = new Vector3(1.7f, -2.3f, 0);
        kitPos[12] = new Vector3(1.7f, -2.1f, 0);
        kitPos[13] = new Vector3(0.6f, -2f, 0);
        kitPos[14] = new Vector3(1.7f, -2.5f, 0);

        kitPos[15] = new Vector3(0.8f, -2f, 0);
        kitPos[16] = new Vector3(0.8f, -2f, 0);
        kitPos[17] = new Vector3(0.8f, -2f, 0);
        kitPos[18] = new Vector3(0.8f, -2f, 0);
        kitPos[19] = new Vector3(0.8f, -2f, 0);

        kitPos[20] = new Vector3(0.7f, -2.5f, 0);
        kitPos[21] = new Vector3(1.7f, -2.3f, 0);
        kitPos[22] = new Vector3(1.7f, -2.1f, 0);
        kitPos[23] = new Vector3(0.6f, -2f, 0);
        kitPos[24] = new Vector3(1.7f, -2.5f, 0);

        kitPos[25] = new Vector3(0.8f, -2f, 0);
        kitPos[26] = new Vector3(0.8f, -2f, 0);
        kitPos[27] = new Vector3(0.8f, -2f, 0);
        kitPos[28] = new Vector3(0.8f, -2f, 0);
        kitPos[29] = new Vector3(0.8f, -2f, 0);

        kitPos[30] = new Vector3(0.7f, -2.5f, 0);
        kitPos[31] = new Vector3(1.7f, -2.3f, 0);
        kitPos[32] = new Vector3(1.7f, -2.1f, 0);
        kitPos[33] = new Vector3(0.6f, -2f, 0);
        kitPos[34] = new Vector3(1.7f, -2.5f, 0);

        kitPos[35] = new Vector3(0.8f, -2f, 0);
        kitPos[36] = new Vector3(0.8f, -2f, 0);
        kitPos[37] = new Vector3(0.8f, -2f, 0);
        kitPos[38] = new Vector3(0.8f, -2f, 0);
        kitPos[39] = new Vector3(0.8f, -2f, 0);
    }
    #endregion	
}
