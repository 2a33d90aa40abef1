/*
 * Builds a straight hallway between startPos and endPos. Start centres the object on their
 * midpoint and lines both sides with wall prefabs. The first Update then clears wall colliders in
 * a thin strip along the hallway's axis, which opens a passage through any tagged room walls it
 * crosses. The endpoints and verticalHallway must be set before Start runs; setting them right
 * after Instantiate works because Start comes on a later frame.
 */
using UnityEngine;

public class HallwayScript : MonoBehaviour
{
    public Vector2 startPos;
    public Vector2 endPos;

    private Transform trans;
    public GameObject wallPref;

    /// <summary>
    /// Makes the strip clearing in Update happen once, on the first frame.
    /// </summary>
    private bool destroyedWalls = false;

    public bool verticalHallway = false;

    // Start is called before the first frame update
    void Start()
    {
        trans = GetComponent<Transform>();

        // Midpoint of the two ends, e.g. start (2,3) and end (8,3) put the hallway at (5,3).
        float xPos = (startPos.x + endPos.x) / 2;
        float yPos = (startPos.y + endPos.y) / 2;

        trans.position = new Vector3(xPos, yPos, 0);


        if (!verticalHallway)
            SpawnHorizontalHallwayWalls();
        else
            SpawnVerticalHallwayWalls();
    }

    private void Update()
    {
        if (!destroyedWalls && !verticalHallway)
        {
            // The strip is as long as the hallway and 0.7 high. The hallway's own side walls sit
            // one unit off the axis, so when both ends share a y they lie outside the strip and
            // are kept.
            Collider2D[] walls = Physics2D.OverlapBoxAll(trans.position, new Vector3(Mathf.Abs(endPos.x - startPos.x), 0.7f), 0);
            for (int i = 0; i < walls.Length; i++)
            {
                if (walls[i].tag == "WallObject" || walls[i].gameObject.name == "Wall(Clone)")
                {
                    Destroy(walls[i].gameObject);
                }
            }

            destroyedWalls = true;
        }
        if (!destroyedWalls && verticalHallway)
        {
            // Vertical counterpart: a strip 0.7 wide and as tall as the y distance between the
            // ends.
            Collider2D[] walls = Physics2D.OverlapBoxAll(trans.position, new Vector3(0.7f, endPos.y - startPos.y), 0);
            for (int i = 0; i < walls.Length; i++)
            {
                if (walls[i].tag == "WallObject" || walls[i].gameObject.name == "Wall(Clone)")
                {
                    Destroy(walls[i].gameObject);
                }
            }


            destroyedWalls = true;
        }
    }

    private void SpawnHorizontalHallwayWalls()
    {
        // Example: startPos.x 2 and endPos.x 7 give i = 2, 3, 4, placing walls at x 3.5, 4.5 and
        // 5.5, one unit above and one below endPos.y. A spot is skipped when any collider already
        // sits in a 0.3 box there, so existing walls are not doubled.
        for (int i = (int)startPos.x; i < endPos.x - 2; i++)
        {
            if (Physics2D.OverlapBoxAll(new Vector2(i + 1.5f, endPos.y + 1), new Vector2(0.3f, 0.3f), 0, 6).Length < 1)
                Instantiate(wallPref, new Vector2(i + 1.5f, endPos.y + 1), Quaternion.identity, trans);

            if (Physics2D.OverlapBoxAll(new Vector2(i + 1.5f, endPos.y - 1), new Vector2(0.3f, 0.3f), 0).Length < 1)
                Instantiate(wallPref, new Vector2(i + 1.5f, endPos.y - 1), Quaternion.identity, trans);
        }
    }

    private void SpawnVerticalHallwayWalls()
    {
        // Same walk along y, with walls one unit either side of endPos.x.
        for (int i = (int)startPos.y; i < endPos.y - 2; i++)
        {
            if (Physics2D.OverlapBoxAll(new Vector2(endPos.x + 1, i + 1.5f), new Vector2(0.3f, 0.3f), 0, 6).Length < 1)
                Instantiate(wallPref, new Vector2(endPos.x + 1, i + 1.5f), Quaternion.identity, trans);

            if (Physics2D.OverlapBoxAll(new Vector2(endPos.x - 1, i + 1.5f), new Vector2(0.3f, 0.3f), 0).Length < 1)
                Instantiate(wallPref, new Vector2(endPos.x - 1, i + 1.5f), Quaternion.identity, trans);
        }
    }

}
