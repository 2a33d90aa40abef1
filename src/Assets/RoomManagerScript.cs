/*
 * Generates the room layout. Rooms are placed at random points on the mat, and each one shrinks
 * until it fits or is dropped. Once ScatterRooms sets doneSpawning, each room starts its own
 * horizontal search. Later, VerticalHallwayCoordinator nudges the rooms one by one to search
 * vertically. The shared horizontalConnect list, which RoomScript fills with one key per hallway
 * in either direction, decides when that pass stops. SpawnRoom reads roomSpawnPoint and roomSize
 * from fields rather than arguments, so callers set them before starting it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomManagerScript : MonoBehaviour
{
    public Vector2 roomSpawnPoint;
    public int roomSize;
    public GameObject roomPrefab;

    // placement of the mat
    private const int matTopX = 13;
    private const int matBottomX = -13;
    private const int matTopY = 11;
    private const int matBottomY = -11;

    // Toggle rooom spawning
    public bool spawnRooms;
    public bool doneSpawning = false;
    private bool doneHallwaying = false;

    public int roomAmount = 0;

    private bool verticalHallway = false;

    public List<Vector4> horizontalConnect = new List<Vector4>();
    public Text roomCountText;
    public Text hallwayCountText;

    public int amountToLoop = 50;
    public int smallestRoomSize = 4;
    public int largestRoomSize = 6;

    public bool spawningVertical = true;

    List<GameObject> rooms = new List<GameObject>();

    private void Start()
    {
        // Getting a random vector that is within the mat of the game
        int x = Random.Range(matTopX + 3, matTopX + 8);
        int y = Random.Range(matBottomY - 5, matBottomY);

        roomSpawnPoint.x = x / 2;
        roomSpawnPoint.y = y / 2;

        // With the default bounds 4 and 6 this gives 4 or 5.
        roomSize = Random.Range(smallestRoomSize, largestRoomSize);

        StartCoroutine("SpawnRoom");

        // StartCoroutine runs a coroutine up to its first yield. So when spawnRooms is set,
        // ScatterRooms overwrites roomSpawnPoint and roomSize before the first SpawnRoom resumes
        // and reads them.
        if (spawnRooms)
            StartCoroutine("ScatterRooms");
    }

    private void Update()
    {
        if (doneSpawning && !doneHallwaying)
        {
            StartCoroutine("HallwayMaker");
            doneHallwaying = true;
        }

        roomCountText.text = "Rooms: " + rooms.Count.ToString();
        // This counts every key in horizontalConnect, vertical connections included.
        hallwayCountText.text = "Hallway count: " + horizontalConnect.Count.ToString();
    }

    private void FixedUpdate()
    {
        if (doneSpawning && doneHallwaying && !verticalHallway)
        {
            if (rooms != null && horizontalConnect != null)
            {
                verticalHallway = true;
                StartCoroutine("VerticalHallwayCoordinator");
            }
        }
    }

    private IEnumerator VerticalHallwayCoordinator()
    {
        yield return new WaitForSeconds(4f);
        // The loop stops once connections reach rooms minus one; e.g. with 10 rooms it continues
        // at 8 connections and stops at 9. The 4 s delay leaves time for the horizontal checks.
        // The 0.1 s stagger spaces out the vertical searches, each of which reads and adds to the
        // shared list.
        for(int i = 0; i < rooms.Count && rooms.Count - horizontalConnect.Count >= 2; i++)
        {
            rooms[i].GetComponent<RoomScript>().spawningVertical = true;
            yield return new WaitForSeconds(0.1f);
        }

        StopCoroutine("VerticalHallwayCoordinator");
    }

    private IEnumerator HallwayMaker()
    {
        // This only waits; Update sets doneHallwaying when the coroutine starts, not when it ends.
        yield return new WaitForSeconds(2f);

        StopCoroutine("HallwayMaker");
    }

    IEnumerator ScatterRooms()
    {
        for(int i = 0; i < amountToLoop; i++)
        {
            // Sizes run 3..8; the spawn point's x runs -10..10 and y -8..8.
            roomSize = Random.Range(3, 9);

            roomSpawnPoint = new Vector2(Random.Range(matBottomX + 3, matTopY), Random.Range(matBottomY + 3, matTopY - 2));

            StartCoroutine("SpawnRoom");

            yield return new WaitForSeconds(0.02f);
        }

        doneSpawning = true;
        StopCoroutine("ScatterRooms");
    }

    IEnumerator SpawnRoom()
    {
        yield return new WaitForSeconds(0.01f);

        bool roomingAtPoint = IsRoomAtPoint(roomSpawnPoint, roomSize);

        // Shrinks while the spot is occupied but stops at 4. A size 7 room tries 6, 5 and 4; if 4
        // still overlaps, no room is made. The shrunk roomSize stays in the field.
        while (roomingAtPoint)
        {
            if (roomSize <= 4f)
                break;

            roomSize--;

            roomingAtPoint = IsRoomAtPoint(roomSpawnPoint, roomSize);
        }

        if (!roomingAtPoint)
        {
            GameObject rm = Instantiate(roomPrefab, new Vector3(roomSpawnPoint.x, roomSpawnPoint.y), Quaternion.identity);

            // Set before RoomScript.Start runs on a later frame, which needs size to build the
            // walls.
            rm.GetComponent<RoomScript>().size = roomSize;

            rm.name += roomAmount.ToString();

            rooms.Add(rm);

            roomAmount++;
        }

        StopCoroutine("SpawnRoom");
    }

    bool IsRoomAtPoint(Vector2 roomSpawn, float roomSize)
    {
        // Any collider counts, including walls and other rooms' enlarged spawn-time colliders. The
        // tested square is roomSize + 1.9 wide, e.g. 6.9 for size 5.
        Collider2D[] c = Physics2D.OverlapBoxAll(roomSpawn, new Vector2(roomSize + 1.9f, roomSize + 1.9f), 0);

        if (c.Length >= 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(roomSpawnPoint, new Vector3(roomSize + 2, roomSize + 2));
    }
}
