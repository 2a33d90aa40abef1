// Stand-in for the Unity engine, not Unity's code: UI texts and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes of the build, by index: each builds its objects in code.
        public static List<Action> sceneBuilders = new List<Action>();

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.destroys.Clear();
            // Builds at once, unlike Unity, which loads on the next frame.
            sceneBuilders[sceneBuildIndex]();
        }
    }
}
