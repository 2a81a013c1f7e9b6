using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The grid of bubbles. Row 0 is the top and rows grow downward; odd rows sit half a cell to the
/// right, so even rows hold columns 0 to 12 and odd rows 0 to 11. Positions are local to the board.
/// </summary>
public class BubbleBoard : MonoBehaviour
{
    public const int COLUMNS = 13;
    Dictionary<int, Bubble> cells = new Dictionary<int, Bubble>();

    static int Key(int x, int y)
    {
        return y * COLUMNS + x;
    }

    public static float RowHeight()
    {
        // Each row is BUBBLE_RADIUS - 0.06 = 0.37 below the one above.
        return Bubble.BUBBLE_RADIUS - 0.06f;
    }

    public Vector3 IndexToPosition(int x, int y)
    {
        float shift = y % 2 == 0 ? 0 : Bubble.BUBBLE_RADIUS / 2;
        return new Vector3(x * Bubble.BUBBLE_RADIUS + shift, -y * RowHeight(), 0);
    }

    static bool OnBoard(int x, int y)
    {
        return y >= 0 && x >= 0 && x < (y % 2 == 0 ? COLUMNS : COLUMNS - 1);
    }

    /// <summary>A cell on the board with no bubble in it.</summary>
    public bool IsValidPosition(int x, int y)
    {
        return OnBoard(x, y) && !cells.ContainsKey(Key(x, y));
    }

    public Bubble GetBubble(int x, int y)
    {
        Bubble bubble;
        return OnBoard(x, y) && cells.TryGetValue(Key(x, y), out bubble) ? bubble : null;
    }

    /// <summary>The cell nearest a board-local position, on the board or not.</summary>
    public void PositionToIndex(Vector3 position, out int x, out int y)
    {
        y = Mathf.RoundToInt(-position.y / RowHeight());
        x = Mathf.RoundToInt((position.x - (y % 2 == 0 ? 0 : Bubble.BUBBLE_RADIUS / 2)) / Bubble.BUBBLE_RADIUS);
    }

    /// <summary>
    /// The free cell nearest a board-local position, in its row or the rows beside it, that a bubble
    /// can hang in: in row 0 or beside another bubble.
    /// </summary>
    public void NearestFreeCell(Vector3 position, out int bestX, out int bestY)
    {
        int row;
        PositionToIndex(position, out bestX, out row);
        bestY = row;
        float best = float.MaxValue;
        for (int y = Mathf.Max(0, row - 1); y <= row + 1; y++)
        {
            for (int x = 0; x < COLUMNS; x++)
            {
                float distance = Vector3.Distance(IndexToPosition(x, y), position);
                if (IsValidPosition(x, y) && (y == 0 || Neighbours(x, y).Count > 0) && distance < best)
                {
                    best = distance;
                    bestX = x;
                    bestY = y;
                }
            }
        }
    }

    /// <summary>The six cells around (x, y): same row, row below, row above, as CannonBubbleManager walks them.</summary>
    public List<Bubble> Neighbours(int x, int y)
    {
        int left = x - (y % 2 == 0 ? 1 : 0);
        int right = x + (y % 2 == 0 ? 0 : 1);
        List<Bubble> found = new List<Bubble>();
        foreach (Bubble b in new Bubble[] { GetBubble(x - 1, y), GetBubble(x + 1, y), GetBubble(left, y + 1),
            GetBubble(right, y + 1), GetBubble(left, y - 1), GetBubble(right, y - 1) })
        {
            if (b != null)
                found.Add(b);
        }
        return found;
    }

    /// <summary>Puts the bubble into that cell where it is now, linked with its neighbours; it flies in by itself.</summary>
    public void AddCannonBubble(Bubble bubble, int x, int y)
    {
        bubble.gameplayController = GameplayController.Instance;
        bubble.transform.SetParent(transform, true);
        bubble.transform.localScale = new Vector3(Bubble.BUBBLE_SCALE, Bubble.BUBBLE_SCALE, 1);
        bubble._positionX = x;
        bubble._positionY = y;
        cells[Key(x, y)] = bubble;
        foreach (Bubble neighbour in Neighbours(x, y))
        {
            if (neighbour == bubble)
                continue;
            if (!bubble.linkedBubbles.Contains(neighbour))
                bubble.linkedBubbles.Add(neighbour);
            if (!neighbour.linkedBubbles.Contains(bubble))
                neighbour.linkedBubbles.Add(bubble);
        }
    }

    /// <summary>Puts the bubble into that cell, at the cell's place.</summary>
    public void AddBubble(Bubble bubble, int x, int y)
    {
        AddCannonBubble(bubble, x, y);
        bubble.transform.localPosition = IndexToPosition(x, y);
    }

    public void RemoveBubble(Bubble bubble)
    {
        if (GetBubble(bubble._positionX, bubble._positionY) == bubble)
            cells.Remove(Key(bubble._positionX, bubble._positionY));
    }

    public List<Bubble> GetBubbleList()
    {
        return new List<Bubble>(cells.Values);
    }

    /// <summary>The ID of a random board bubble when it is a colour, else -1.</summary>
    public int GetRandomColor()
    {
        List<Bubble> bubbles = GetBubbleList();
        if (bubbles.Count == 0)
            return -1;
        Bubble bubble = bubbles[Random.Range(0, bubbles.Count)];
        return bubble.IsNormalID() ? bubble.ID : -1;
    }

    /// <summary>Mode 1 resets the bubbles of that subID, mode 0 those of that ID.</summary>
    public void ResetBadBubbles(int mode, int type)
    {
        foreach (Bubble bubble in GetBubbleList())
        {
            if ((mode == 1 && bubble.subID == type) || (mode == 0 && bubble.ID == type))
                bubble.ResetBadBubble();
        }
    }

    /// <summary>A gift (65 to 68) becomes the plain colour ID - 65 in its cell.</summary>
    public void ResetGiftBubble(Bubble bubble)
    {
        if (bubble.ID >= 65 && bubble.ID <= 68)
            bubble.SetBubbleColor(bubble.ID - 65);
    }

    /// <summary>The bubbles that no chain of neighbours joins to row 0.</summary>
    public List<Bubble> GetFloatingBubbles()
    {
        HashSet<Bubble> hanging = new HashSet<Bubble>();
        Queue<Bubble> open = new Queue<Bubble>();
        foreach (Bubble bubble in cells.Values)
        {
            if (bubble._positionY == 0 && hanging.Add(bubble))
                open.Enqueue(bubble);
        }
        while (open.Count > 0)
        {
            Bubble bubble = open.Dequeue();
            foreach (Bubble neighbour in Neighbours(bubble._positionX, bubble._positionY))
            {
                if (hanging.Add(neighbour))
                    open.Enqueue(neighbour);
            }
        }
        List<Bubble> floating = new List<Bubble>();
        foreach (Bubble bubble in GetBubbleList())
        {
            if (!hanging.Contains(bubble))
                floating.Add(bubble);
        }
        return floating;
    }
}
