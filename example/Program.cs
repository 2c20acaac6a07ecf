// The start: does the host's part of the Unity player for the scripts. It registers the scenes and
// assets, loads MainPage and runs 60 frames a second in real time until Application.Quit or the end
// of standard input. Standard input is the keyboard and the screen, one command a line, each
// handled once the one before is done:
//   key NAME      press and release a key (a KeyCode name: Return, UpArrow, LeftControl, Alpha2...)
//   type TEXT     typed text (what a focused InputField takes)
//   mouse X Y     move the pointer (screen pixels, y from the bottom)
//   click X Y     move the pointer there and click
//   wait SECONDS  the next command waits this long
//   screen        print what is on the screen
// Application.persistentDataPath is the current folder: run it from the repository root.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var commands = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true };

        Setup.Register();
        Host.LoadFirstScene("MainPage");
        reader.Start();

        Stopwatch clock = Stopwatch.StartNew();
        int busy = 0;   // frames the last command still takes
        for (long frame = 1; !Host.QuitRequested; frame++)
        {
            while (busy == 0 && commands.TryTake(out string command)) busy = Handle(command);
            if (busy == 0 && commands.IsCompleted) break;
            Host.Frame();
            if (busy > 0) busy--;
            TimeSpan ahead = TimeSpan.FromSeconds(frame * (double)Host.FrameTime) - clock.Elapsed;
            if (ahead > TimeSpan.Zero) Thread.Sleep(ahead);
        }
    }

    // Feeds one command to the engine; gives the frames it takes.
    static int Handle(string command)
    {
        string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : "";
        float[] xy = Array.ConvertAll(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries), s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN);
        switch (words.Length > 0 ? words[0] : "")
        {
            case "":
                return 0;
            case "key" when Enum.TryParse(arg, true, out KeyCode key):
                Host.PressKey(key);
                return 2;   // down, then up
            case "type":
                Host.Type(arg);
                return 1;
            case "mouse" when xy.Length == 2 && !float.IsNaN(xy[0] + xy[1]):
                Host.MovePointer(xy[0], xy[1]);
                return 1;
            case "click" when xy.Length == 2 && !float.IsNaN(xy[0] + xy[1]):
                Host.Click(xy[0], xy[1]);
                return 2;
            case "wait" when xy.Length == 1 && xy[0] >= 0:
                return (int)Math.Round(xy[0] / Host.FrameTime);
            case "screen":
                Console.Write(Host.Describe());
                Console.WriteLine("--");
                return 0;
            default:
                Console.Error.WriteLine("unknown command: " + command.Trim());
                return 0;
        }
    }
}
