using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using GameStartup;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>A fresh run of the program on its own data folder, driven by the start's commands.</summary>
    public sealed class Run : IDisposable
    {
        public readonly string Data;
        public readonly StringWriter Output = new StringWriter();
        public readonly GameHost Host;
        readonly bool ownData;

        // Built outside the repo (BUILDDIR), the engine stand-in finds no Resources/ above the test binaries.
        static Run() { if (!Directory.Exists(Resources.Root)) Resources.Root = Path.GetFullPath(Path.Combine(Here(), "..", "..", "Resources")); }
        static string Here([CallerFilePath] string file = null) => file;

        /// <summary>
        /// The game's statics as a new process has them (Engine.Reset renews only the engine's): each field back to its
        /// default, then the type's static initializer run again (called directly: reflection won't rerun one).
        /// </summary>
        static void FreshStatics()
        {
            var game = typeof(UserProfile).Assembly;
            var types = game.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
            // closed generic bases, e.g. Singleton<LifeController>, whose instance would outlive the engine's reset
            types.AddRange(types.SelectMany(t => Bases(t)).Where(b => b.IsConstructedGenericType && b.Assembly == game).Distinct().ToList());
            foreach (var t in types)
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            foreach (var t in types.Where(t => t.TypeInitializer != null))
            {
                var cctor = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
                var il = cctor.GetILGenerator();
                il.Emit(OpCodes.Call, t.TypeInitializer);
                il.Emit(OpCodes.Ret);
                ((Action)cctor.CreateDelegate(typeof(Action)))();
            }
        }

        static System.Collections.Generic.IEnumerable<Type> Bases(Type t) { for (var b = t.BaseType; b != null; b = b.BaseType) yield return b; }

        /// <summary>A run on DATA (kept afterwards), or on a fresh folder of its own (deleted afterwards). Where DATA
        /// holds no age, the player's PlayerPrefs hold AGE as "userage", as a launch after the first has it (null: none,
        /// so the launch asks for it).</summary>
        public Run(bool boot = true, string data = null, int? age = 20)
        {
            FreshStatics();
            ownData = data == null;
            Data = data ?? Path.Combine(Path.GetTempPath(), "match3-test-" + Guid.NewGuid().ToString("N"));
            Host = new GameHost(Data, Output);
            if (age != null && !PlayerPrefs.HasKey("userage")) PlayerPrefs.SetInt("userage", age.Value);
            if (boot) Host.Boot();
        }

        public Run Do(params string[] lines) { foreach (var l in lines) Host.Execute(l); return this; }

        public string Screen(string path = null) { Output.GetStringBuilder().Clear(); Host.Show(path); return Output.ToString(); }

        public void Dispose() { Host.Shutdown(); if (ownData) try { Directory.Delete(Data, true); } catch (IOException) { } }
    }

    public class StartupTests
    {
        [Fact]
        public void LoadingScreenLoadsMainScene()
        {
            using var run = new Run();
            Assert.Equal(Scenes.First, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType(Resources.FindType("LoadingScreen")));
            run.Do("wait 2");
            Assert.Equal("MainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Null(UnityEngine.Object.FindObjectOfType(Resources.FindType("LoadingScreen")));
            Assert.Contains("MainMenu", run.Screen());
        }
    }
}
