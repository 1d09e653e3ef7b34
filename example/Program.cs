/*
 * Typed commands drive the game from standard input. A background thread queues console lines, and
 * the main loop runs each queued line before letting the engine advance. The engine steps one
 * frame only when no line is waiting, and once input has ended and the queue is empty, the game
 * quits.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game as the player would and turns typed lines into input:
/// click NAME [X Y] | drag NAME X1 Y1 X2 Y2 | wait SECONDS | show | quit. At the end of input the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var lines = new BlockingCollection<string>();
        // IsBackground lets the process exit while this thread is still blocked in ReadLine.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Host.CreateFirstScene();
        while (!EngineLoop.IsQuitting)
        {
            // Commands typed together run in the same frame, because the loop steps the engine
            // only when the queue is empty.
            if (lines.TryTake(out var line)) Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            else if (lines.IsCompleted) Application.Quit();
            else EngineLoop.Step();
        }
    }

    static void Run(string[] cmd)
    {
        // The invariant culture makes "1.5" parse the same way in every locale.
        float F(int i) => float.Parse(cmd[i], CultureInfo.InvariantCulture);
        if (cmd.Length == 0) return;
        switch (cmd[0])
        {
            // An argument count that these guards reject falls through to the default case, so
            // "click Ok 3" prints the usage line.
            case "click" when cmd.Length == 2 || cmd.Length == 4:
                if (!Host.Click(cmd[1], cmd.Length == 4 ? new Vector2(F(2), F(3)) : null)) Console.WriteLine($"> no active object named {cmd[1]}");
                break;
            case "drag" when cmd.Length == 6:
                if (!Host.Drag(cmd[1], new Vector2(F(2), F(3)), new Vector2(F(4), F(5)))) Console.WriteLine($"> no active object named {cmd[1]}");
                break;
            case "wait" when cmd.Length == 2:
                EngineLoop.RunFor(F(1));
                break;
            case "show":
                Console.Write(Host.Show());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("> commands: click NAME [X Y] | drag NAME X1 Y1 X2 Y2 | wait SECONDS | show | quit");
                break;
        }
    }
}
