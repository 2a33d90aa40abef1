/*
 * Main registers BuildScene as build index 0, loads it and runs 10 simulated seconds so the active
 * behaviours get their frames before anything is printed. After that, each typed open, close or
 * restart line acts on the component currently in play, and Show then reads the state back through
 * the overlap query and FindObjectOfType.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does the engine's part: builds scene 0, runs it, shows the screen as text and passes typed button clicks on.
public static class Program
{
    public static void Main()
    {
        // This must come before LoadScene, which calls sceneBuilders[index]; being the first
        // builder added, this one is index 0.
        SceneManager.sceneBuilders.Add(BuildScene);
        SceneManager.LoadScene(0);
        // 10 seconds are 600 frames of 1/60 s.
        Engine.Run(10);
        Show();

        string line;
        // ReadLine gives null at the end of input, which ends the loop.
        while ((line = Console.ReadLine()) != null)
        {
            if (line == "open")
                UnityEngine.Object.FindObjectOfType<UIManaging>().OpenPanel();
            else if (line == "close")
                UnityEngine.Object.FindObjectOfType<UIManaging>().ClosePanel();
            else if (line == "restart")
            {
                UnityEngine.Object.FindObjectOfType<MatManagerScript>().RestartScene();
                Engine.Run(10);
            }
            else
                continue;

            Show();
        }
    }

    // Scene 0 with its prefabs; the prefabs are inactive, out of play.
    public static void BuildScene()
    {
        GameObject wall = new GameObject("Wall");
        wall.tag = "WallObject";
        wall.AddComponent<BoxCollider2D>();
        // Deactivated, so Frame runs none of its behaviours and overlaps skip it, while the stub's
        // Instantiate still gives active clones.
        wall.SetActive(false);

        GameObject hallway = new GameObject("Hallway");
        // Instantiate copies components member by member, so every hallway clone carries this same
        // wall reference.
        hallway.AddComponent<HallwayScript>().wallPref = wall;
        hallway.SetActive(false);

        GameObject room = new GameObject("Room");
        room.AddComponent<BoxCollider2D>();
        RoomScript roomScript = room.AddComponent<RoomScript>();
        roomScript.wallPrefab = wall;
        roomScript.hallwayPref = hallway;
        room.SetActive(false);

        RoomManagerScript roomManager = new GameObject("RoomManager").AddComponent<RoomManagerScript>();
        roomManager.roomPrefab = room;
        roomManager.spawnRooms = true;
        roomManager.roomCountText = new GameObject("RoomCountText").AddComponent<Text>();
        roomManager.hallwayCountText = new GameObject("HallwayCountText").AddComponent<Text>();

        new GameObject("Mat").AddComponent<MatManagerScript>();
        new GameObject("UI").AddComponent<UIManaging>().panelObj = new GameObject("Panel");
    }

    // The mat from -16 to 16 with a wall as '#', top row first, then the texts and the panel.
    static void Show()
    {
        char[][] rows = new char[33][];
        for (int i = 0; i < rows.Length; i++)
            rows[i] = new string('.', 33).ToCharArray();

        foreach (Collider2D collider in Physics2D.OverlapBoxAll(new Vector2(0.5f, 0.5f), new Vector2(33, 33), 0))
        {
            Vector3 p = collider.transform.position;
            // Room colliders are hit too but stay as '.'.
            if (collider.tag == "WallObject")
                rows[16 - (int)Math.Floor(p.y)][16 + (int)Math.Floor(p.x)] = '#';
        }

        foreach (char[] row in rows)
            Console.WriteLine(new string(row));

        RoomManagerScript roomManager = UnityEngine.Object.FindObjectOfType<RoomManagerScript>();
        Console.WriteLine(roomManager.roomCountText.text);
        Console.WriteLine(roomManager.hallwayCountText.text);
        Console.WriteLine("Panel: " + (UnityEngine.Object.FindObjectOfType<UIManaging>().panelObj.activeSelf ? "open" : "closed"));
        Console.WriteLine();
    }
}
