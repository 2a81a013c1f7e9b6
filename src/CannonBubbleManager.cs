/*
 * Fires a bubble from a cannon into the bubble board at a set rate. Each call to Randomchance
 * advances a counter, and every freq-th call runs a breadth-first search outward from the cannon's
 * grid origin over offset-row hexagonal neighbours. The search stops at the first cell that the
 * board reports as valid. That cell gets a new bubble with a colour id drawn at random from
 * randomrange. The bubble is registered with the board at once, then the cannon's parent turns
 * toward the cell and the bubble is animated there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Grid coordinate pair; as a struct it has value equality, so List.Contains matches entries by
/// their x and y, not by reference.
/// </summary>
internal struct V2
{
    public int x;
    public int y;

    public V2(int rx, int ry)
    {
        x = rx;
        y = ry;
    }
}
public class CannonBubbleManager : MonoBehaviour
{
    public Animator anim;
    public int _OrgPositionX;
    public int _OrgPositionY;
    public int range;
    public int freq;
    /// <summary>
    /// Calls made since the last shot; set back to 0 after each shot.
    /// </summary>
    int count;
    public int[] randomrange;

    public void Randomchance()
    {
        count++;
        // With freq 3, calls 1 and 2 only count and call 3 fires and resets, so every third call
        // fires; a freq of 0 or less fires on every call.
        if (count >= freq)
        {
            FireAtNearestFreeCell();
            count = 0;
        }
    }
    void FireAtNearestFreeCell()
    {
        int x;
        int y;
        int tempvarX;
        int tempvarY;
        // visited is both the search queue, read in order by index i, and the seen set, so cells
        // are tested in order of distance from the origin.
        List<V2> visited = new List<V2>();
        List<V2> blank = new List<V2>();
        // The origin is seeded but is never checked with IsValidPosition itself; only its
        // neighbours are.
        visited.Add(new V2(_OrgPositionX, _OrgPositionY));
        int i = 0;
        while (visited.Count > i)
        {
            V2 tile = visited[i];
            i++;


            x = tile.x;
            y = tile.y;


            tempvarX = x - 1;
            tempvarY = y;
            V2 neighbourLeft = new V2(tempvarX, tempvarY);
            if (!visited.Contains(neighbourLeft))
            {
                visited.Add(neighbourLeft);
                if (GameplayController.Instance._bubbleBoard.IsValidPosition(tempvarX, tempvarY))
                {
                    CreateBubbleCannonShot(randomrange[Random.Range(0, randomrange.Length)], tempvarX, tempvarY);
                    // The first valid cell ends the whole search through break, so each call fires
                    // at most one shot.
                    break;
                }
            }
            // Rows are offset: from an odd row the neighbours in the next row sit at x and x+1,
            // from an even row at x-1 and x; so (3,2) gives (2,3) and (3,1) gives (3,2).
            tempvarX = x - (1 - (y % 2 == 0 ? 0 : 1));
            tempvarY = y + 1;
            V2 neighbourNextRowLeft = new V2(tempvarX, tempvarY);
            if (!visited.Contains(neighbourNextRowLeft))
            {
                visited.Add(neighbourNextRowLeft);
                if (GameplayController.Instance._bubbleBoard.IsValidPosition(tempvarX, tempvarY))
                {
                    CreateBubbleCannonShot(randomrange[Random.Range(0, randomrange.Length)], tempvarX, tempvarY);
                    break;
                }
            }

            // Same offset rule for the right-hand cell in the next row: (3,2) gives (3,3) and
            // (3,1) gives (4,2).
            tempvarX = x + (y % 2 == 0 ? 0 : 1);
            tempvarY = y + 1;
            V2 neighbourNextRowRight = new V2(tempvarX, tempvarY);
            if (!visited.Contains(neighbourNextRowRight))
            {
                visited.Add(neighbourNextRowRight);
                if (GameplayController.Instance._bubbleBoard.IsValidPosition(tempvarX, tempvarY))
                {
                    CreateBubbleCannonShot(randomrange[Random.Range(0, randomrange.Length)], tempvarX, tempvarY);
                    break;
                }
            }

            tempvarX = x + 1;
            tempvarY = y;
            V2 neighbourRight = new V2(tempvarX, tempvarY);
            if (!visited.Contains(neighbourRight))
            {
                visited.Add(neighbourRight);
                if (GameplayController.Instance._bubbleBoard.IsValidPosition(tempvarX, tempvarY))
                {
                    CreateBubbleCannonShot(randomrange[Random.Range(0, randomrange.Length)], tempvarX, tempvarY);
                    break;
                }
            }


            // Previous-row neighbours use the same offsets as next-row ones, with y-1 in place of
            // y+1.
            tempvarX = x + (y % 2 == 0 ? 0 : 1);
            tempvarY = y - 1;
            V2 neighbourPrevRowRight = new V2(tempvarX, tempvarY);
            if (!visited.Contains(neighbourPrevRowRight))
            {
                visited.Add(neighbourPrevRowRight);
                if (GameplayController.Instance._bubbleBoard.IsValidPosition(tempvarX, tempvarY))
                {
                    CreateBubbleCannonShot(randomrange[Random.Range(0, randomrange.Length)], tempvarX, tempvarY);
                    break;
                }
            }

            tempvarX = x - (1 - (y % 2 == 0 ? 0 : 1));
            tempvarY = y - 1;
            V2 neighbourPrevRowLeft = new V2(tempvarX, tempvarY);
            if (!visited.Contains(neighbourPrevRowLeft))
            {
                visited.Add(neighbourPrevRowLeft);
                if (GameplayController.Instance._bubbleBoard.IsValidPosition(tempvarX, tempvarY))
                {
                    CreateBubbleCannonShot(randomrange[Random.Range(0, randomrange.Length)], tempvarX, tempvarY);
                    break;
                }
            }
        }

    }
    public void CreateBubbleCannonShot(int id, int x, int y)
    {
        GameObject newBubble = Instantiate(GameplayController.Instance.BubblePrefab);
        Bubble script = newBubble.GetComponent<Bubble>();

        script.SetBubbleColor(id);
        script.transform.position = transform.position;

        // The bubble is registered at its target cell before it moves, so the board counts the
        // cell as taken while the bubble is still in flight.
        GameplayController.Instance._bubbleBoard.AddCannonBubble(script, x, y);

        Vector3 _selfPosition = new Vector3(script.transform.localPosition.x, script.transform.localPosition.y, -1);
        Vector3 target = GameplayController.Instance._bubbleBoard.IndexToPosition(x, y);
        Vector3 diff = target - _selfPosition;
        // Atan2 measures from the +x axis, so a target straight above the bubble gives 90 degrees,
        // used as the z rotation of the cannon's parent.
        float rad = Mathf.Atan2(diff.y, diff.x);
        var deg = rad * Mathf.Rad2Deg;
        transform.parent.eulerAngles = new Vector3(0,0,deg);

        
        anim.enabled = true;
        anim.Play("CannonShot");
        AudioClipManager.instance.Explosion();
        // The bubble travels to the target cell's position over 0.2 seconds.
        script.movingQueue.moveToLocal(target, 0.2f);
        

    }

    IEnumerator RotateCannon(float angle)
    {
        yield return null;
        float _currentangle = transform.parent.eulerAngles.z;
        float dir = (angle - _currentangle)/10f;
    }
}
