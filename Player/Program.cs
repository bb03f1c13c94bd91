/*
 * After building the main menu and running one frame, reads lines until input ends or a quit is
 * requested. Each line splits into a command word and the rest, and the rest is also parsed as
 * invariant-culture numbers, with unparsable ones taken as 0. Touch is emulated through Host's
 * mouse fields, and game time advances only through Host.Frame.
 */
using System;
using System.Globalization;
using UnityEngine;

// Runs the game from the main menu; reads one command a line from standard input (see README.md).
public static class Program
{
    public static void Main()
    {
        Scenes.Init();
        SaveProgress.isProjectWithoutMultythreads = true; // the Android build's setting: progress is saved and resumed
        Scenes.Build(ScenesList.MainMenuScene);
        Host.Frame();
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] a = line.Trim().Split(' ', 2);
            string arg = a.Length > 1 ? a[1] : "";
            float[] n = Array.ConvertAll(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries), s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0);
            // Minimum number counts are swipe 4, tap 2, wait 1 and 0 otherwise; for example, "tap
            // 10" gives one number and prints the help line, as does "key" with an unknown KeyCode
            // name.
            bool bad = n.Length < (a[0] == "swipe" ? 4 : a[0] == "tap" ? 2 : a[0] == "wait" ? 1 : 0) || a[0] == "key" && !Enum.TryParse(typeof(KeyCode), arg, out _);
            switch (bad ? "?" : a[0])
            {
                case "tap": Swipe(n[0], n[1], n[0], n[1]); break;
                case "swipe": Swipe(n[0], n[1], n[2], n[3]); break;
                case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Host.Frame(); break;
                case "wait": Wait(n[0]); break;
                case "java": GameObject.Find("PluginMessageReciever").SendMessage("ProcessMessageFromJava", arg); Host.Frame(); break;
                case "look": foreach (string s in Host.Look()) Console.WriteLine(s); break;
                case "quit": Host.quitRequested = true; break;
                case "": break;
                default: Console.WriteLine("commands: tap X Y, swipe X1 Y1 X2 Y2, key NAME, wait SECONDS, java MESSAGE, look, quit"); break;
            }
        }
    }

    public static void Wait(float seconds)
    {
        // Runs whole frames, so any positive wait shorter than frameTime still runs one frame, and
        // wait 0 runs none.
        for (float t = 0; t < seconds && !Host.quitRequested; t += Host.frameTime)
            Host.Frame();
    }

    // press at the start point, move to the end point over 6 frames, release
    public static void Swipe(float x1, float y1, float x2, float y2)
    {
        Host.mouseButton = true;
        for (int i = 0; i <= 6; i++)
        {
            // Integer i from 0 to 6 gives seven pressed positions including both ends; a tap holds
            // the same point for all seven.
            Host.mousePosition = new Vector3(x1 + (x2 - x1) * i / 6, y1 + (y2 - y1) * i / 6, 0);
            Host.Frame();
        }
        Host.mouseButton = false;
        Host.Frame();
    }
}
