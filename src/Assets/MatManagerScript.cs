/*
 * Reloads the first scene in the build for a restart. In the editor it outlines the play area as a
 * magenta rectangle from (-13,-11) to (13,11), matching the mat bounds in RoomManagerScript.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MatManagerScript : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void RestartScene()
    {
        SceneManager.LoadScene(0);
    }


    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3(-13,11), new Vector3(-13,-11));
        Gizmos.DrawLine(new Vector3(-13,-11), new Vector3(13, -11));
        Gizmos.DrawLine(new Vector3(13, -11), new Vector3(13, 11));
        Gizmos.DrawLine(new Vector3(13, 11), new Vector3(-13, 11));
    }
}
