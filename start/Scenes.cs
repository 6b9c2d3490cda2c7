using System;
using System.Collections.Generic;
using System.Reflection;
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
            var scene = new SceneLoader();
            var canvas = scene.Object("LoadingCanvas", null, "UnityEngine.Canvas");
            scene.Object("LoadingScreen", canvas.transform, "LoadingScreen");
            scene.Activate();
        }
    }

    /// <summary>
    /// Makes a scene's objects the way a scene file would: every object is made first, with the fields that the
    /// scene wires set and the rest filled with blank placeholders, and then the scene wakes (Awake, OnEnable).
    /// </summary>
    public class SceneLoader
    {
        readonly List<GameObject> roots = new List<GameObject>();
        readonly List<GameObject> made = new List<GameObject>();

        public static void LoadNow(string scene)
        {
            SceneManager.LoadScene(scene);
            Engine.Frame();
        }

        /// <summary>A scene object with the named components (a type missing from the build is skipped with a note).</summary>
        public GameObject Object(string name, Transform parent, params string[] components)
        {
            var go = new GameObject(name);
            if (parent == null) { go.SetActive(false); roots.Add(go); }
            else go.transform.SetParent(parent, false);
            made.Add(go);
            foreach (var c in components)
            {
                var t = Resources.FindType(c);
                if (t == null) { Debug.LogWarning("scene object " + name + ": " + c + " is not in the build"); continue; }
                go.AddComponent(t);
            }
            return go;
        }

        /// <summary>A screen under the canvas: from its prefab description (Prefabs/UIScreeens/NAME) where one ships, else an object carrying its component.</summary>
        public GameObject Screen(string name, string component, Transform parent, bool active)
        {
            GameObject go;
            var prefab = Resources.Load<GameObject>("Prefabs/UIScreeens/" + name);
            if (prefab != null)
            {
                go = UnityEngine.Object.Instantiate(prefab, parent, false);
                go.name = name;
            }
            else go = Object(name, parent, component);
            go.SetActive(active);
            return go;
        }

        /// <summary>A root object made by this loader.</summary>
        public GameObject Root(string name) => roots.Find(g => g.name == name);

        public Component Component(GameObject go, string type)
        {
            var t = Resources.FindType(type);
            return t == null ? null : go.GetComponent(t);
        }

        /// <summary>Sets a field (or property) the scene wires.</summary>
        public static void Set(object target, string field, object value)
        {
            if (target == null) return;
            var t = target.GetType();
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) { f.SetValue(target, value); return; }
            t.GetProperty(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(target, value);
        }

        /// <summary>Fills what nothing wired, then wakes the scene's root objects in order.</summary>
        public void Activate()
        {
            foreach (var go in made)
                foreach (var c in go.GetComponents<UnityEngine.Component>()) if (!(c is Transform)) Serialization.FillPlaceholders(c);
            foreach (var go in roots) go.SetActive(true);
        }
    }
}
