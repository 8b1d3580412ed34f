// Tests: a job each, through the start.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class Tests {
    const string Url = "http://localhost:43016";

    /// <summary>
    /// The static constructor starts the local game server without awaiting it, so it serves every
    /// test in the process.
    /// </summary>
    static Tests() => GameServer.Run(Url + "/");

    /// <summary>
    /// Feeds the input as console lines, runs the game against the given server and returns one
    /// output line per frame.
    /// </summary>
    static string[] Play(string input, string server = Url) {
        Console.SetIn(new StringReader(input));
        var o = new StringWriter();
        Console.SetOut(o);
        Program.Main([server]);
        return o.ToString().Trim().Split('\n');
    }

    static string Ask(string path, string form) => UnityWebRequest.Post(Url + path, form).SendWebRequest().downloadHandler.text;

    [Fact]
    public void LookAround() {
        var lines = Play("1800 -2000\n\n0 4000\n\n");
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Contains("head (50.00, 90.00,", lines[1]);
        Assert.Contains("head (340.00,", lines[3]);
    }

    [Fact]
    public void Walk() {
        Assert.StartsWith("player (0.06, 0.00, 0.06)", Play("W D\nW D\nW D\nW D\nW D\n")[^1]);
        Assert.StartsWith("player (-0.12, 0.00, 0.00)", Play("1800 0\nS\nS\nS\nS\nS\n")[^1]);
    }

    [Fact]
    public void Jump() {
        Assert.StartsWith("player (0.00, 0.04, 0.00)", Play("Space\n\nSpace\n\n")[3]);
    }

    /// <summary>
    /// Two lines means the game stopped right after the frame with Escape, before the third input
    /// line.
    /// </summary>
    [Fact]
    public void Quit() => Assert.Equal(2, Play("\nEscape\n\n").Length);

    [Fact]
    public void Join() {
        Assert.Equal(3, Play("\n\n\n").Length);
        Assert.Single(Play("\n\n\n", "http://localhost:1"));
    }

    [Fact]
    public void ShareOwnPosition() {
        // The German culture makes the engine print numbers with commas; the pattern requires a
        // point in what is shared.
        CultureInfo.CurrentCulture = new("de-DE");
        Play("W\nW\nW\nW\nW\n");
        Assert.Matches(@"\w{10}'0`0#0\.\d+/0:0;", Ask("/data.lithp", "key=" + Ask("/join", "")));
    }

    [Fact]
    public void SeeOtherPlayers() {
        CultureInfo.CurrentCulture = new("de-DE");
        // The server keeps the values as sent, so the output shows this other player at (1,50,
        // 2,00, 3,00) with eye angles 10 and 20.
        Ask("/update.lithp", $"key={Ask("/join", "")}&x=1.5&y=2&z=3&a=10&p=20&t=0");
        Assert.Contains(" (1,50, 2,00, 3,00) eye (10,00, 20,00, 0,00)", Play("\n\n\n")[^1]);
    }
}
