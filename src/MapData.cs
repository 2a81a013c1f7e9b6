/*
 * Loads one level's settings from a JSON resource into public fields: star targets, move count,
 * special-bubble fill rates, the two forced first bubbles, the grid bubbles, and per-row colour
 * lists for a cannon and for random bubbles. LoadData reads every attribute as a string and parses
 * it; the cannon and random chance strings must be assigned before AnalysicCanonData and
 * AnalysicRandomData run, since those split them by comma into lists of colour codes.
 * LoadEndlessMapData resets only the start side and map height.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using MiniJSON;
using System.Xml.Serialization;

using System.Globalization;

public class MapData
{
    public bool isStartWithLeft;
    public int[] targets;
    public int moves;
    public int mapSizeY;

    public float bombFill;
    public float horzFill;
    public float snakeFill;
    public float fireFill;

    public int forcedFirstBubble;
    public int forcedSecondBubble;

    public int target;

    /// <summary>
    /// Each entry is {x, y, typeID, subType, value} in that order.
    /// </summary>
    public List<int[]> bubbleData;

    /// <summary>
    /// Six rows of {range, freq, colour codes...}.
    /// </summary>
    public List<List<int>> canon;
    /// <summary>
    /// One row of colour codes per comma-separated entry of the random chance lists.
    /// </summary>
    public List<List<int>> randomlist;
    List<int> listY;

    public string gift;
    string cannonRange;
    string cannonFreq;
    string cannonPinkChance;
    string cannonPurpleChance;
    string cannonGreenChance;
    string cannonYellowChance;
    string cannonBlueChance;
    string cannonRedChance;
    string randomRedChance;
    string randomBlueChance;
    string randomGreenChance;
    string randomYellowChance;
    string randomPurpleChance;
    string randomPinkChance;


    public TutorialItem tutorial;

    public void LoadData(int level)
    {
        // Ten levels per chapter with ids 1 to 10: level 23 gives Level_3_3, while level 20 gives
        // chapter 3, id 0, corrected to Level_2_10.
        int chapter = level / 10 + 1;
        int id = level % 10;
        if (id == 0)
        {
            chapter--;
            id = 10;
        }
        StringBuilder sb = new StringBuilder("levels/json/Level_");
        sb.Append(chapter);
        sb.Append("_");
        sb.Append(id);
        
        // Resources.Load returns null for a path that does not exist, in which case reading
        // ta.text throws.
        TextAsset ta = (TextAsset)Resources.Load(sb.ToString(), typeof(TextAsset));
        // Every attribute is cast to string; a key absent from the level throws
        // KeyNotFoundException and a non-string value throws InvalidCastException.
        var dict = Json.Deserialize(ta.text) as Dictionary<string, object>;
        var dictlevel = dict["Level"] as Dictionary<string, object>;
        var bubbleList = dictlevel["Bubble"] as List<object>;

        this.isStartWithLeft = true;

        this.targets = new int[3];
        this.targets[0] = int.Parse((string)dictlevel["@star1"]);
        this.targets[1] = int.Parse((string)dictlevel["@star2"]);
        this.targets[2] = int.Parse((string)dictlevel["@star3"]);
        
        this.moves = int.Parse((string)dictlevel["@remainingBubble"]);
        
        this.gift = (string)dictlevel["@giftBubbleDatabase"];

        this.cannonRange = (string)dictlevel["@cannonRange"];
        this.cannonFreq = (string)dictlevel["@cannonFreq"];
        this.cannonPinkChance = (string)dictlevel["@cannonPinkChance"];
        this.cannonPurpleChance = (string)dictlevel["@cannonPurpleChance"];
        this.cannonGreenChance = (string)dictlevel["@cannonGreenChance"];
        this.cannonYellowChance = (string)dictlevel["@cannonYellowChance"];
        this.cannonBlueChance = (string)dictlevel["@cannonBlueChance"];
        this.cannonRedChance = (string)dictlevel["@cannonRedChance"];
        this.AnalysicCanonData();

        this.randomRedChance = (string)dictlevel["@randomRedChance"];
        this.randomBlueChance = (string)dictlevel["@randomBlueChance"];
        this.randomGreenChance = (string)dictlevel["@randomGreenChance"];
        this.randomYellowChance = (string)dictlevel["@randomYellowChance"];
        this.randomPurpleChance = (string)dictlevel["@randomPurpleChance"];
        this.randomPinkChance = (string)dictlevel["@randomPinkChance"];
        this.AnalysicRandomData();

        // Invariant culture makes decimal points parse the same under every device locale; the
        // int.Parse calls use the current culture.
        this.bombFill = float.Parse((string)dictlevel["@bombFill"], CultureInfo.InvariantCulture);
        this.horzFill = float.Parse((string)dictlevel["@horzFill"], CultureInfo.InvariantCulture);
        this.snakeFill = float.Parse((string)dictlevel["@snakeFill"], CultureInfo.InvariantCulture);
        this.fireFill = float.Parse((string)dictlevel["@fireFill"], CultureInfo.InvariantCulture);

        this.forcedFirstBubble = int.Parse((string)dictlevel["@forcedFirstBubble"]);
        // Values outside 0..4 other than 69 and 70 are replaced by a random 0..3, since integer
        // Random.Range excludes 4; a 4 survives only when given in the data.
        if (this.forcedFirstBubble < 0 || this.forcedFirstBubble > 4)
        {
            if (this.forcedFirstBubble != 69 && this.forcedFirstBubble != 70)
            {
                this.forcedFirstBubble = UnityEngine.Random.Range(0, 4);
            }           
        }
        this.forcedSecondBubble = int.Parse((string)dictlevel["@forcedSecondBubble"]);
        if (this.forcedSecondBubble < 0 || this.forcedSecondBubble > 4)
        {
            if (this.forcedSecondBubble != 69 && this.forcedSecondBubble != 70)
            {
                this.forcedSecondBubble = UnityEngine.Random.Range(0, 4);
            }
                
        }

        this.bubbleData = new List<int[]>();
        for (int i = 0; i < bubbleList.Count; i++)
        {
            var bubble = bubbleList[i] as Dictionary<string, object>;
            int typeID = int.Parse((string)bubble["@typeID"]);
            int subType = int.Parse((string)bubble["@normalBubbleSubType"]);
            int x = int.Parse((string)bubble["@grid_x"]);
            int y = int.Parse((string)bubble["@grid_y"]);
            int value = int.Parse((string)bubble["@dataValue"]);
            // Subtype 51 bubbles are counted onto target, starting from whatever value target
            // already holds.
            if (subType == 51)
            {
                this.target++;
            }
            // mapSizeY ends as the largest grid_y seen, or its earlier value if that is larger.
            if (y > this.mapSizeY)
            {
                this.mapSizeY = y;
            }
            this.bubbleData.Add(new int[] { x, y, typeID, subType, value });
        }

    }

    private void AnalysicRandomData()
    {
        // Split yields an entry per comma-separated field, so an empty attribute gives one empty
        // entry, which is not "0" and therefore counts as present.
        string[] pinks = randomPinkChance.Split(new char[]{','});
        string[] purples = randomPurpleChance.Split(new char[]{','});
        string[] greens = randomGreenChance.Split(new char[]{','});
        string[] yellows = randomYellowChance.Split(new char[]{','});
        string[] reds = randomRedChance.Split(new char[]{','});
        string[] blues = randomBlueChance.Split(new char[]{','});

        randomlist = new List<List<int>>();
        // Row count follows the pink list; every other list must have at least as many entries or
        // indexing throws.
        for (int i = 0; i < pinks.Length; i++)
        {
            List<int> row = new List<int>();
            // Any entry other than exactly "0" adds its code, so "0.0" still counts; codes go in
            // fixed order blue 0, red 1, yellow 2, green 3, purple 69, pink 70. Example: blue
            // "10", red "0", yellow "5", the rest "0" gives {0, 2}.
            if (!blues[i].Equals("0"))
            {
                row.Add(0);
            }
            if (!reds[i].Equals("0"))
            {
                row.Add(1);
            }
            if (!yellows[i].Equals("0"))
            {
                row.Add(2);
            }
            if (!greens[i].Equals("0"))
            {
                row.Add(3);
            }
            if (!purples[i].Equals("0"))
            {
                row.Add(69);
            }
            if (!pinks[i].Equals("0"))
            {
                row.Add(70);
            }
            randomlist.Add(row);
        }
    }

    private void AnalysicCanonData()
    {
        string[] ranges = cannonRange.Split(new char[]{','});
        string[] freqs = cannonFreq.Split(new char[]{','});
        string[] pinks = cannonPinkChance.Split(new char[]{','});
        string[] purples = cannonPurpleChance.Split(new char[]{','});
        string[] greens = cannonGreenChance.Split(new char[]{','});
        string[] yellows = cannonYellowChance.Split(new char[]{','});
        string[] reds = cannonRedChance.Split(new char[]{','});
        string[] blues = cannonBlueChance.Split(new char[]{','});

        canon = new List<List<int>>();
        // Always six rows, so each cannon list needs at least six comma-separated entries.
        for (int i = 0; i < 6; i++ )
        {
            List<int> row = new List<int>();
            // Range and frequency come first, so colour codes start at index 2.
            row.Add(int.Parse(ranges[i]));
            row.Add(int.Parse(freqs[i]));
            if(!blues[i].Equals("0")){
                row.Add(0);
            }
            if(!reds[i].Equals("0")){
                row.Add(1);
            }
            if(!yellows[i].Equals("0")){
                row.Add(2);
            }
            if(!greens[i].Equals("0")){
                row.Add(3);
            }
            if(!purples[i].Equals("0")){
                row.Add(69);
            }
            if(!pinks[i].Equals("0")){
                row.Add(70);
            }
            canon.Add(row);
        }
    }

    public void LoadEndlessMapData(){
        // All other fields keep their current values.
        this.isStartWithLeft = false;
        this.mapSizeY = 0;
    }

}
