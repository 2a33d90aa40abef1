/*
 * Each test reloads scene 0, then either lets the manager spawn rooms over simulated seconds or
 * turns spawning off, places rooms by hand, sets doneSpawning and runs a second of frames. Results
 * are read back through the stub's overlap query, FindObjectOfType and the manager's public fields
 * and texts, and one test checks the script files on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in holds one scene, so the tests stay in one class and run one at a time.
public class DungeonTests
{
    readonly RoomManagerScript manager;

    static DungeonTests()
    {
        // A static constructor runs once, so BuildScene is registered once and holds index 0.
        SceneManager.sceneBuilders.Add(Program.BuildScene);
    }

    public DungeonTests()
    {
        // xUnit builds a new instance for each test, so every test starts from a freshly built
        // scene with the engine's lists cleared.
        SceneManager.LoadScene(0);
        manager = Object.FindObjectOfType<RoomManagerScript>();
    }

    static List<RoomScript> RoomsInPlay()
    {
        // By the stub's overlap rule, a collider of width w is found when its centre lies within
        // (40 + w) / 2 of the origin on each axis, 20.5 for the default 1x1; wall hits have no
        // RoomScript and are dropped.
        return Physics2D.OverlapBoxAll(new Vector2(0, 0), new Vector2(40, 40), 0).Select(c => c.GetComponent<RoomScript>()).Where(r => r != null).ToList();
    }

    static bool WallAt(float x, float y)
    {
        // A wall collider of the default 1x1 is found only if its centre is within 0.65 of the
        // point on each axis, so a wall one unit away does not count.
        return Physics2D.OverlapBoxAll(new Vector2(x, y), new Vector2(0.3f, 0.3f), 0).Any(c => c.tag == "WallObject");
    }

    RoomScript PlaceRoom(float x, float y, int size)
    {
        RoomScript room = Object.Instantiate(manager.roomPrefab, new Vector3(x, y), Quaternion.identity).GetComponent<RoomScript>();
        // This is set before any frame runs on the new room.
        room.size = size;
        return room;
    }

    static string TestsFolder([CallerFilePath] string path = "")
    {
        // CallerFilePath fills in this source file's path at compile time, so the folder is the
        // one this file was built from.
        return Path.GetDirectoryName(path);
    }

    // The editor attaches a script only from the file named after its class.
    [Fact]
    public void EachScriptStandsInTheFileOfItsClassName()
    {
        string assets = Path.Combine(TestsFolder(), "..", "src", "Assets");
        foreach (System.Type script in typeof(RoomScript).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour))))
        {
            Assert.True(File.Exists(Path.Combine(assets, script.Name + ".cs")), script.Name);
        }
    }

    [Fact]
    public void RoomsAreScatteredWithoutOverlapAndCounted()
    {
        Engine.Run(10);

        List<RoomScript> rooms = RoomsInPlay();
        Assert.NotEmpty(rooms);
        foreach (RoomScript a in rooms)
        {
            foreach (RoomScript b in rooms.Where(b => b != a))
            {
                Vector3 p = a.transform.position;
                Vector3 q = b.transform.position;
                // Two squares overlap when their doubled centre distance is under the sum of their
                // sides on both axes; sizes 4 and 5 at x -8 and 0 give 16 >= 9, so no overlap.
                Assert.False(Mathf.Abs(p.x - q.x) * 2 < a.size + b.size && Mathf.Abs(p.y - q.y) * 2 < a.size + b.size);
            }
        }
        Assert.Equal("Rooms: " + rooms.Count, manager.roomCountText.text);
    }

    [Fact]
    public void RoomsInARowAreJoinedOnceByAHallwayWithADoorInEachRoom()
    {
        // Only the rooms placed by hand are in play, and doneSpawning is then set by hand.
        manager.spawnRooms = false;
        PlaceRoom(-8, 5, 4);
        PlaceRoom(0, 5, 5);
        manager.doneSpawning = true;
        Engine.Run(1);

        HallwayScript hallway = Object.FindObjectOfType<HallwayScript>();
        float y = hallway.startPos.y;
        Assert.False(hallway.verticalHallway);
        Assert.Single(manager.horizontalConnect);
        Assert.Equal("Hallway count: 1", manager.hallwayCountText.text);
        Assert.True(WallAt(-4.5f, y + 1) && WallAt(-3.5f, y + 1) && WallAt(-4.5f, y - 1) && WallAt(-3.5f, y - 1));
        // The gaps at x -5.5 and -2.5 on the hallway row are the doors, with wall still one unit
        // above each gap.
        Assert.False(WallAt(-5.5f, y) || WallAt(-2.5f, y));
        Assert.True(WallAt(-5.5f, y + 1) && WallAt(-2.5f, y + 1));
    }

    [Fact]
    public void RoomsInAColumnAreJoinedByAHallwayWithADoorInEachRoom()
    {
        manager.spawnRooms = false;
        manager.roomAmount = 2;
        PlaceRoom(-8, 8, 4).spawningVertical = true;
        PlaceRoom(-8, 0, 5);
        manager.doneSpawning = true;
        Engine.Run(1);

        HallwayScript hallway = Object.FindObjectOfType<HallwayScript>();
        float x = hallway.startPos.x;
        Assert.True(hallway.verticalHallway);
        Assert.Single(manager.horizontalConnect);
        Assert.True(WallAt(x - 1, 4.5f) && WallAt(x + 1, 4.5f));
        Assert.False(WallAt(x, 3.5f) || WallAt(x, 5.5f));
        Assert.True(WallAt(x + 1, 3.5f) && WallAt(x + 1, 5.5f));
    }

    [Fact]
    public void PanelIsClosedAtStartAndOpensAndCloses()
    {
        UIManaging ui = Object.FindObjectOfType<UIManaging>();
        // One frame runs Start on every active behaviour.
        Engine.Frame();
        Assert.False(ui.panelObj.activeSelf);

        ui.OpenPanel();
        Assert.True(ui.panelObj.activeSelf);

        ui.ClosePanel();
        Assert.False(ui.panelObj.activeSelf);
    }

    [Fact]
    public void RestartReplacesTheRoomsWithNewOnes()
    {
        Engine.Run(3);
        List<RoomScript> oldRooms = RoomsInPlay();

        Object.FindObjectOfType<MatManagerScript>().RestartScene();
        Engine.Run(3);

        List<RoomScript> newRooms = RoomsInPlay();
        // The manager field still holds the one found in the constructor, so a different result
        // means the scene was rebuilt.
        Assert.NotSame(manager, Object.FindObjectOfType<RoomManagerScript>());
        Assert.NotEmpty(newRooms);
        Assert.Empty(newRooms.Intersect(oldRooms));
    }

    [Fact]
    public void RoomAloneInItsRowAndColumnGetsNoHallway()
    {
        manager.spawnRooms = false;
        manager.roomAmount = 2;
        PlaceRoom(-8, 5, 4).spawningVertical = true;
        manager.doneSpawning = true;
        Engine.Run(1);

        Assert.Null(Object.FindObjectOfType<HallwayScript>());
        Assert.Empty(manager.horizontalConnect);
    }

    [Fact]
    public void RoomMarkedDestroyMilkIsGoneWithItsWallsAfterItsDelay()
    {
        manager.spawnRooms = false;
        PlaceRoom(-8, 5, 4).destroyMilk = true;

        Engine.Run(0.5f);
        // A 6x6 box at the room's centre catches any 1x1 collider within 3.5 of it on each axis,
        // the room's own collider included.
        Assert.NotEmpty(Physics2D.OverlapBoxAll(new Vector2(-8, 5), new Vector2(6, 6), 0));

        Engine.Run(0.5f);
        Assert.Empty(Physics2D.OverlapBoxAll(new Vector2(-8, 5), new Vector2(6, 6), 0));
    }
}
