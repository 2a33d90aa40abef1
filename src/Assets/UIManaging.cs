/*
 * Hides panelObj when the scene starts. The public OpenPanel and ClosePanel show and hide it by
 * toggling its active state.
 */
using UnityEngine;

public class UIManaging : MonoBehaviour
{
    public GameObject panelObj;

    void Start()
    {
        ClosePanel();    
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OpenPanel()
	{
        panelObj.SetActive(true);
	}

    public void ClosePanel()
	{
        panelObj.SetActive(false);
	}
}
