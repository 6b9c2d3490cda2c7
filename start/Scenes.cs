using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameStartup
{
    /// <summary>The scenes of the build, built as Unity would load them: the root objects each scene holds.</summary>
    public static class Scenes
    {
        public const string First = "LoadingScene";

        public static void Register()
        {
            SceneManager.BuildScenes.Clear();
            SceneManager.BuildScenes.AddRange(new[] { First, "MainScene" });
            Engine.RegisterScene(First, BuildLoadingScene);
            Engine.RegisterScene("MainScene", MainScene.Build);
        }

        /// <summary>The first scene: the loading screen with its progress bar.</summary>
        static void BuildLoadingScene()
        {
            var canvas = SceneLoader.Object("LoadingCanvas", null, "UnityEngine.Canvas");
            var screen = SceneLoader.Object("LoadingScreen", canvas.transform, "LoadingScreen");
            SceneLoader.Fill(screen);
        }
    }

    /// <summary>Helpers that scene builders use to make their objects the way a scene file would.</summary>
    public static class SceneLoader
    {
        public static void LoadNow(string scene)
        {
            SceneManager.LoadScene(scene);
            Engine.Frame();
        }

        /// <summary>A scene object with the named components (types missing from the build are skipped with a note).</summary>
        public static GameObject Object(string name, Transform parent, params string[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var c in components)
            {
                var t = Resources.FindType(c);
                if (t == null) { Debug.LogWarning("scene object " + name + ": " + c + " is not in the build"); continue; }
                go.AddComponent(t);
            }
            return go;
        }

        /// <summary>Fields the scene file would have wired and that nothing sets get blank placeholders.</summary>
        public static void Fill(GameObject go)
        {
            foreach (var c in go.GetComponents<Component>()) if (!(c is Transform)) Serialization.FillPlaceholders(c);
        }
    }
}
