using System;
using System.IO;
using System.Linq;
using LannoLin.Controllers;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class ScratchTesters
    {
        [Fact]
        public void Scratch()
        {
            var log = new StringWriter();
            using var run = new Run();
            run.Do("wait 2.5");
            log.WriteLine("stack: " + string.Join(",", StackManager.instance.GameWindowStack.ToArray().Select(g => g ? g.name : "null")));
            log.WriteLine("canInput " + InputController.canInput + " loading " + InputController.isLoading + " evsys " + (InputController.instance.UIEventSystem != null));
            InputController.OnBackButtonPressedEvent += b => log.WriteLine("back event at frame " + Engine.FrameCount);
            Action f = () => log.WriteLine("frame " + Engine.FrameCount + " canInput " + InputController.canInput + " esc " + Input.GetKey(KeyCode.Escape) + " ic enabled " + InputController.instance.isActiveAndEnabled);
            Engine.OnFrame += f;
            run.Do("back", "wait 1");
            Engine.OnFrame -= f;
            log.WriteLine("stack: " + string.Join(",", StackManager.instance.GameWindowStack.ToArray().Select(g => g ? g.name : "null")));
            log.WriteLine(run.Output.ToString());
            File.WriteAllText("/tmp/testers/scratch.txt", log.ToString());
        }
    }
}
