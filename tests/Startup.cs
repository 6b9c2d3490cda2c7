using System;
using System.IO;
using GameStartup;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>A fresh run of the program on its own data folder, driven by the start's commands.</summary>
    public sealed class Run : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "match3-test-" + Guid.NewGuid().ToString("N"));
        public readonly StringWriter Output = new StringWriter();
        public readonly GameHost Host;

        public Run(bool boot = true)
        {
            Host = new GameHost(Data, Output);
            if (boot) Host.Boot();
        }

        public Run Do(params string[] lines) { foreach (var l in lines) Host.Execute(l); return this; }

        public string Screen(string path = null) { Output.GetStringBuilder().Clear(); Host.Show(path); return Output.ToString(); }

        public void Dispose() { Host.Shutdown(); try { Directory.Delete(Data, true); } catch (IOException) { } }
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
