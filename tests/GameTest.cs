using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the program as its start does, on a fresh data folder, and types commands into it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data_folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly TextWriter console_out = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected bool running;

    protected GameTest()
    {
        Console.SetOut(output);
        Launch();
    }

    public void Dispose()
    {
        Console.SetOut(console_out);
        Directory.Delete(data_folder, true);
    }

    /// <summary>
    /// Starts the program on the test's data folder and, unless told not to, lets the title's
    /// fade-in end.
    /// </summary>
    protected string Launch(bool settle = true)
    {
        Host.Reset();
        Host.DataFolder = data_folder;
        GameStart.RegisterScenes();
        output.GetStringBuilder().Clear();
        Host.Start("TitleScene");
        running = true;
        string printed = output.ToString();
        return settle ? printed + Type("wait 0.5") : printed;
    }

    /// <summary>
    /// Types the commands, one a line, and returns what the program printed meanwhile. A script that
    /// throws fails the test.
    /// </summary>
    protected string Type(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            running = Host.Command(command);
        }
        string printed = output.ToString();
        Assert.DoesNotContain("Exception:", printed);
        return printed;
    }

    /// <summary>
    /// The objects that the screen shows, by name, each with the rest of its line.
    /// </summary>
    protected List<(string name, string rest)> Screen()
    {
        return Type("screen").Split('\n').Select(line => Regex.Match(line, @"^(\S+) (\(.*)$"))
            .Where(m => m.Success).Select(m => (m.Groups[1].Value, m.Groups[2].Value.TrimEnd('\r'))).ToList();
    }

    protected static string Shown(List<(string name, string rest)> screen, string name)
    {
        return screen.Where(item => item.name == name).Select(item => item.rest).FirstOrDefault();
    }

    protected string Shown(string name)
    {
        return Shown(Screen(), name);
    }

    /// <summary>
    /// The text that the screen shows on the object of that name.
    /// </summary>
    protected string Text(string name)
    {
        return Shown(name).Split(' ', 3)[2].Trim('"');
    }

    /// <summary>
    /// Taps a button and waits for the fade and the scene load that it starts.
    /// </summary>
    protected string Go(string button)
    {
        return Type("tap " + button, "wait 1");
    }

    protected JsonNode Data(string file)
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(data_folder, file)));
    }

    protected void WriteData(string file, string json)
    {
        File.WriteAllText(Path.Combine(data_folder, file), json);
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
