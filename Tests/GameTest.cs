using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the stand-in afresh, as Android at 320x480, with its own data folder, and reads the log (exceptions in messages too).
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    private readonly TextWriter stdout = Console.Out, stderr = Console.Error;

    protected GameTest()
    {
        Host.Reset();
        // Each test gets its own temporary data folder, deleted with its contents in Dispose.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("spider").FullName;
        Scenes.Init();
        Console.SetOut(log);
        Console.SetError(log);
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        Directory.Delete(Application.persistentDataPath, true);
    }

    protected int Count(string text)
    {
        string s = log.ToString();
        int n = 0;
        // Steps one character on, so overlapping matches count: "aa" occurs twice in "aaa".
        for (int i = s.IndexOf(text); i >= 0; i = s.IndexOf(text, i + 1))
            n++;
        return n;
    }
}
