using UnityEngine;

namespace GameStartup
{
    /// <summary>The root objects that MainScene holds: the managers and the menu.</summary>
    public static class MainScene
    {
        public static void Build()
        {
            SceneLoader.Object("Main Camera", null, "UnityEngine.Camera").tag = "MainCamera";
            SceneLoader.Object("EventSystem", null, "UnityEngine.EventSystems.EventSystem");
            var canvas = SceneLoader.Object("UICanvas", null, "UnityEngine.Canvas");
            var menu = SceneLoader.Object("MainMenu", canvas.transform, "MainScene");
            SceneLoader.Fill(menu);
        }
    }
}
