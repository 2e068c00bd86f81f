/*
 * Every test starts by resetting the shared static world in its constructor, and the assembly
 * attribute stops tests from running in parallel on that world. Frames steps 1/30 s per frame.
 * Hold replaces the input with just the named buttons and no axes. Log captures what an action
 * writes to the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The stand-in is one static world: each test begins it afresh.</summary>
public abstract class EngineTest
{
    protected EngineTest() { EngineHost.Reset(); }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineHost.Step(1 / 30f);
    }

    protected static void Hold(params string[] held) { EngineHost.SetInput(held, new Dictionary<string, float>()); }

    protected static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // The finally block puts back the real console even when the action throws, so later
        // output is not lost in a discarded writer.
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }
}
