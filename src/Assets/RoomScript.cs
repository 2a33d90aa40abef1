/*
 * Builds one room and later links it to its neighbours. Start rings the room with wall prefabs and
 * enlarges its collider so later rooms keep their distance. Once the manager reports spawning
 * done, the collider shrinks to the floor and a horizontal search runs; a vertical search runs
 * when the manager sets spawningVertical. Each search scans a strip across the mat for the nearest
 * other room and skips pairs whose key is already in horizontalConnect. It then spawns a hallway
 * at a random cell where the two rooms' spans overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomScript : MonoBehaviour
{
    /// <summary>
    /// Floor side length. RoomManagerScript sets it right after Instantiate, before Start reads it.
    /// </summary>
    public float size;

    public GameObject wallPrefab;

    Vector3 spawnPos;

    BoxCollider2D col;

    /// <summary>
    /// Floor size plus one wall on each side.
    /// </summary>
    float paddedSize;
    /// <summary>
    /// Top-left corner of the wall ring, set in Start before SpawnWalls uses it.
    /// </summary>
    float xPos;
    float yPos;
    RoomManagerScript rmS;
    bool hallwayChecked = false;
    /// <summary>
    /// Pair keys: the min and max coordinates along the search axis, then both sizes. The second
    /// key swaps the sizes, so one pair matches whichever room searches first.
    /// </summary>
    Vector4 connectionPoss;
    Vector4 connectionPoss2;
    public GameObject hallwayPref;


    /// <summary>
    /// When set, the room destroys itself 0.8 s after Start.
    /// </summary>
    public bool destroyMilk = false;

    /// <summary>
    /// Keeps VerticalRoomCheck from running twice, even though that coroutine clears
    /// spawningVertical when it ends.
    /// </summary>
    public bool hasVerticalHallwayed = false;

    public bool spawningVertical = false;

    private void Start()
    {
        rmS = FindObjectOfType<RoomManagerScript>();

        // E.g. size 4 at the origin gives xPos -3 and yPos 3.
        xPos = this.transform.position.x - (size / 2 + 1);
        yPos = this.transform.position.y + (size / 2 + 1);

        SpawnWalls();

        // Only odd sizes shift by half a unit; the walls are children, so they move with the room.
        if (size % 2 != 0)
        {
            transform.Translate(new Vector3(0.5f, 0.5f));
        }

        if (destroyMilk)
        {
            Destroy(gameObject, 0.8f);
        }
    }

    private void Update()
    {
        if (rmS.doneSpawning && !hallwayChecked)
        {
            // Drops the enlarged spacing collider to just inside the floor before the strip scans
            // look for rooms.
            col.size = new Vector2(size - 0.1f, size - 0.1f);

            StartCoroutine("HorizontalRoomCheck");

            hallwayChecked = true;
        }

        if (spawningVertical && !hasVerticalHallwayed)
        {
            hasVerticalHallwayed = true;

            StartCoroutine("VerticalRoomCheck");
        }
    }

    void SpawnWalls()
    {
        // Size 4 at the origin gives paddedSize 6 and a ring of walls at x and y from -2.5 to 2.5
        // around a 4 by 4 floor.
        paddedSize = size + 2;


        // Spawn walls on top
        for (int i = 1; i < paddedSize; i++)
        {
            // Each side places paddedSize - 1 walls, starting one cell past the corner where the
            // previous side ended. So four sides give 4 × (paddedSize - 1) walls, 20 for size 4,
            // with no corner doubled.
            spawnPos = new Vector3(xPos + i + 0.5f, yPos + -0.5f, 0) ;

            Instantiate(wallPrefab, spawnPos, Quaternion.identity, transform);
        }

        // Spawn walls on right
        for (int i = 1; i < paddedSize; i++)
        {
            spawnPos = new Vector3(xPos + size + 1.5f, yPos + -i - 0.5f, 0);

            Instantiate(wallPrefab, spawnPos, Quaternion.identity, transform);
        }

        // Spawn walls on bottom
        for (int i = 1; i < paddedSize; i++)
        {
            spawnPos = new Vector3(xPos + paddedSize - 0.5f - i, yPos + -size - 1.5f, 0);

            Instantiate(wallPrefab, spawnPos, Quaternion.identity, transform);
        }


        // Spawn walls on left
        for (int i = 1; i < paddedSize; i++)
        {
            spawnPos = new Vector3(xPos + 0.5f, yPos + (-size - 2) + 0.5f + i);

            Instantiate(wallPrefab, spawnPos, Quaternion.identity, transform);
        }

        // col is first assigned here and Update resizes it later, so SpawnWalls must run before
        // Update. Each axis gets size + 3 or size + 4, since the integer Range excludes 5. This
        // larger collider is what IsRoomAtPoint meets while rooms are being scattered.
        col = gameObject.GetComponent<BoxCollider2D>();
        col.size = new Vector2(size + Random.Range(3, 5), size + Random.Range(3, 5));
    }

    IEnumerator VerticalRoomCheck()
	{
        spawningVertical = true;
        // Delay so the horizontal hallways are done first
        yield return new WaitForSeconds(.3f);


        // Searches only while the connections are fewer than rooms minus one, the count needed to
        // join every room.
        if (rmS.horizontalConnect.Count < rmS.roomAmount - 1)
		{
            Debug.Log("room Count is:" + rmS.roomAmount + " And the amount of hallways is: " + rmS.horizontalConnect.Count);
            // The scanned column is as wide as the room and 21.8 tall, centred on y 0 across the
            // mat.
            Collider2D[] v_hitColliders = Physics2D.OverlapBoxAll(new Vector2(this.transform.position.x, 0), new Vector2(size, 22 - 0.2f), 0);

            List<Collider2D> coll = new List<Collider2D>();

            for(int i = 0; i < v_hitColliders.Length; i++)
			{
                if(v_hitColliders[i].tag != "WallObject")
				{
                    coll.Add(v_hitColliders[i]);
				}
			}

            // The room's own collider is in the list, hence the minus one.
            int goodDoorOps = (coll.Count - 1);

            float dif = 40f;
            float newDif = 0;
            int closestObj = 0;

            if (goodDoorOps > 0)
            {
                for (int i = 0; i < coll.Count; i++)
                {
                    newDif = Mathf.Abs(coll[i].transform.position.y - transform.position.y);
                    // Picks the nearest room by y. Distances of 1 or less are skipped, so the room
                    // does not pick itself; dif starts at 40, above any spread on the mat.
                    if (dif > newDif && newDif > 1f)
                    {
                        dif = newDif;
                        closestObj = i;
                    }
                }

                int matchSize = (int)(coll[closestObj]).GetComponent<RoomScript>().size;
                int mySize = (int)size;

                // Int casts truncate toward zero, e.g. 6.5 becomes 6.
                int maxHeight = (int)Mathf.Max(coll[closestObj].transform.position.y, this.transform.position.y);
                int minHeight = (int)Mathf.Min(coll[closestObj].transform.position.y, this.transform.position.y);

                connectionPoss = new Vector4(minHeight, maxHeight, mySize, matchSize);
                connectionPoss2 = new Vector4(minHeight, maxHeight, matchSize, mySize);

                // E.g. this room at y 6.5 with size 5 and a size 4 room at y -3 give the keys
                // (-3,6,5,4) and (-3,6,4,5).
                if (!rmS.horizontalConnect.Contains(connectionPoss) && !rmS.horizontalConnect.Contains(connectionPoss2))
                {
                    RoomScript matchRoom = coll[closestObj].GetComponent<RoomScript>();


                    // Overlap of the two x spans. A room at x 2 with size 4 spans 0..4, and one at
                    // x 3 with size 5 spans 0.5..5.5. That gives minWidth 0 and maxWidth 4, so ln
                    // is one of 0.5, 1.5, 2.5 or 3.5.
                    int maxWidth = (int)Mathf.Min(coll[closestObj].transform.position.x + matchRoom.size / 2, this.transform.position.x + size / 2);
                    int minWidth = (int)Mathf.Max(coll[closestObj].transform.position.x - matchRoom.size / 2, this.transform.position.x - size / 2);

                    if (maxWidth > minWidth)
                    {
                        rmS.horizontalConnect.Add(connectionPoss);
                        GameObject hallway;
                        Vector2 start, end;
                        // The hallway runs from the lower room's top edge to the upper room's
                        // bottom edge; only the other branch rounds its start up.
                        if (this.transform.position.y < matchRoom.transform.position.y)
                        {
                            float ln = Mathf.RoundToInt(Random.Range(minWidth, maxWidth)) + .5f;
                            hallway = Instantiate(hallwayPref, new Vector3(ln, 0), Quaternion.identity);
                            start = new Vector2(ln, transform.position.y + size / 2);
                            end = new Vector2(ln, matchRoom.transform.position.y - matchRoom.size / 2);
                            name += "Hey";
                        }
                        else
                        {
                            float ln = Mathf.RoundToInt(Random.Range(minWidth, maxWidth)) + .5f;
                            hallway = Instantiate(hallwayPref, new Vector3(ln, 0), Quaternion.identity);
                            start = new Vector2(ln, Mathf.CeilToInt(matchRoom.transform.position.y + matchRoom.size / 2 ));
                            end = new Vector2(ln, transform.position.y - size / 2);
                            name += "No Hey";
                        }

                        // These are set before the hallway's Start runs on a later frame.
                        hallway.GetComponent<HallwayScript>().startPos = start;
                        hallway.GetComponent<HallwayScript>().endPos = end;
                        hallway.GetComponent<HallwayScript>().verticalHallway = true;
                    }
                    else
                    {
                        Debug.Log("Can't spawn because there is no common X between the two rooms");
                        StopCoroutine("VerticalRoomCheck");
                    }
                    
                }
            }
            else
            {
                Debug.Log("Didn't Found something to connect to");
            }

            // Clearing the flag does not restart the search, because hasVerticalHallwayed stays
            // true.
            spawningVertical = false;
            StopCoroutine("VerticalRoomCheck");
        }
        else
        {
            Debug.Log("Well this is weird, the amount of count is larger than the room amount");
            spawningVertical = false;
            StopCoroutine("VerticalRoomCheck");
        }
    }


    IEnumerator HorizontalRoomCheck()
    {
        // Wait so, the correct hallway can spawn
        yield return new WaitForSeconds(0.2f);

        // Check all the rooms on the same Y
        Collider2D[] h_hitColliders = Physics2D.OverlapBoxAll(new Vector2(0, transform.position.y), new Vector2(27 - 1.2f, size), 0);

        // Make a large list of colliders to then analyze
        List<Collider2D> coll = new List<Collider2D>();

        // identify all the colliders
        for (int i = 0; i < h_hitColliders.Length; i++)
        {
            if (h_hitColliders[i].tag != "WallObject")
            {
                coll.Add(h_hitColliders[i]);
            }
        }

        // The row scanned above is centred on x 0, 25.8 wide and as tall as the room. The room's
        // own collider is included, hence the minus one.
        int goodDoorOps = (coll.Count - 1);

        float diffX = 40f;
        float newDiffX = 0;
        int closestObjX = 0;


        // Only after that lets check whats up close
        if (goodDoorOps > 0)
        {
            for (int i = 0; i < coll.Count; i++)
            {
                newDiffX = Mathf.Abs(coll[i].transform.position.x - transform.position.x);
                // Nearest room by x, with the same self-exclusion as the vertical search.
                if (diffX > newDiffX && newDiffX > 1f)
                {
                    diffX = newDiffX;
                    closestObjX = i;
                }
            }

            int matchSize = (int)(coll[closestObjX]).GetComponent<RoomScript>().size;
            int mySize = (int)size;

            int maxWidth = (int)Mathf.Max(coll[closestObjX].transform.position.x, transform.position.x);
            int minWidth = (int)Mathf.Min(coll[closestObjX].transform.position.x, transform.position.x);

            // These keys share horizontalConnect with the vertical keys and have the same shape.
            connectionPoss = new Vector4(minWidth, maxWidth, mySize, matchSize);
            connectionPoss2 = new Vector4(minWidth, maxWidth, matchSize, mySize);

            if (!rmS.horizontalConnect.Contains(connectionPoss) && !rmS.horizontalConnect.Contains(connectionPoss2))
            {
                RoomScript matchRoom = coll[closestObjX].GetComponent<RoomScript>();


                // Overlap of the two y spans; a hallway is spawned only if some whole cell lies
                // inside it.
                int maxHeight = (int)Mathf.Min(coll[closestObjX].transform.position.y + matchRoom.size/2, transform.position.y + size/2);
                int minHeight = (int)Mathf.Max(coll[closestObjX].transform.position.y - matchRoom.size/2, transform.position.y - size/2);

                if (maxHeight > minHeight)
                {
                    GameObject hallway;
                    Vector2 start, end;
                    // When this room is on the left, the hallway runs from its right edge to the
                    // match's left edge. Otherwise it runs from the match's right edge, rounded
                    // up, to this room's left edge. verticalHallway stays false.
                    if (this.transform.position.x < matchRoom.transform.position.x)
                    {
                        float ln = Mathf.RoundToInt(Random.Range(minHeight, maxHeight)) + .5f;
                        hallway = Instantiate(hallwayPref, new Vector3(0, ln), Quaternion.identity);
                        start = new Vector2(transform.position.x + size/2, ln);
                        end = new Vector2(matchRoom.transform.position.x - matchRoom.size/2, ln);
                        name += "Hey";
                    }
                    else
                    {
                        float ln = Mathf.RoundToInt(Random.Range(minHeight, maxHeight)) + .5f;
                        hallway = Instantiate(hallwayPref, new Vector3(0, ln), Quaternion.identity);
                        start = new Vector2(Mathf.CeilToInt((matchRoom.transform.position.x + matchRoom.size / 2)), ln);
                        end = new Vector2(transform.position.x - size/2, ln);
                        name += "No Hey";
                    }

                    hallway.GetComponent<HallwayScript>().startPos = start;
                    hallway.GetComponent<HallwayScript>().endPos = end;

                    // The key is recorded only after a hallway spawns. A pair with no overlap can
                    // still be tried again by the other room.
                    rmS.horizontalConnect.Add(connectionPoss);
                }
            }
        }

        StopCoroutine("HorizontalRoomCheck");
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Shows the column that VerticalRoomCheck scans.
        Gizmos.DrawCube(new Vector3(this.transform.position.x, 0), new Vector3(size, 22 - 0.2f));
    }
}
