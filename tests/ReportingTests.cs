/*
 * Tests how the game reports level sessions over HTTP. A level start opens a session whose ID is
 * stored in session_id.txt. Weapon purchases are posted with their wave and a cheat flag, and
 * leaving the level closes the session. Failures from a refusing or absent server are logged while
 * play goes on. The game's console output is captured in log, and the server's standard output,
 * read once it is killed, lists what it received.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// Runs the reporting server stand-in (built with the tests) on a free loopback port and points the
// boot scene's script_apiHandler at it through its host setting.
public class ReportingTests : GameTest, IDisposable
{
    /// <summary>
    /// The constructor starts server, and Dispose or ServerOutput kills it.
    /// </summary>
    readonly Process server;
    /// <summary>
    /// log collects console output during a test, and console keeps the original writer so Dispose
    /// can restore it.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    static string sessionFile => Application.persistentDataPath + "/session_id.txt";
    readonly script_apiHandler api;

    public ReportingTests()
    {
        // A listener on port 0 gets a free loopback port from the OS and then releases it for the
        // server to bind.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string host = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // DOTNET_HOST_PATH names the dotnet executable to run the server with, and plain dotnet
        // from the path is used when it is unset.
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ReportingServer.dll"));
        start.ArgumentList.Add(host + "/");
        server = Process.Start(start);
        // Reading this first line blocks until the server has started.
        server.StandardOutput.ReadLine(); // listening

        // A session file left over from an earlier run is removed, so a new file shows that this
        // test's start succeeded.
        File.Delete(sessionFile);
        Run(0.1f);
        api = UnityEngine.Object.FindObjectOfType<script_apiHandler>();
        // The handler's private host field is replaced after the boot scene has run for 0.1
        // seconds, so its requests go to the local server.
        typeof(script_apiHandler).GetField("host", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(api, host);
        Console.SetOut(log);
    }

    public new void Dispose()
    {
        Console.SetOut(console);
        // The server may already have exited if ServerOutput killed it.
        if (!server.HasExited) server.Kill();
        File.Delete(sessionFile);
        base.Dispose();
    }

    // Steps frames until the handler's request has come back (or five seconds have passed).
    void WaitFor(Func<bool> done)
    {
        // The loop runs at most 500 rounds of a 10 ms sleep plus one frame. It stops early once
        // done returns true and returns without error on timeout, leaving the asserts to fail.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Thread.Sleep(10);
            Engine.Step(Scenes.FrameTime);
        }
    }

    string ServerOutput()
    {
        // Killing the server ends its output, so ReadToEnd returns everything it printed; the
        // server cannot be used afterwards.
        server.Kill();
        return server.StandardOutput.ReadToEnd();
    }

    [Fact]
    public void ALevelReportsItsStartItsPurchasesWithWaveAndCheatAndItsEndWhenLeft()
    {
        // Buying the Peashooter involves entering the level, which opens the session, and the
        // server gives its first session ID 1.
        BuyPeashooter();
        WaitFor(() => File.Exists(sessionFile));
        Assert.Equal("{\"id\":1}", File.ReadAllText(sessionFile));

        Input.SetKey(KeyCode.LeftShift, true); // debug cash, which also skips to wave 1
        Press(KeyCode.Return);
        Input.SetKey(KeyCode.LeftShift, false);
        Run(0.5f);
        // Every enemy takes 100 damage.
        foreach (var enemy in UnityEngine.Object.FindObjectsOfType<script_enemy>()) enemy.hitByBullet(100);
        Run(1);
        Press("A 1");
        Press("A 1", 1.2f); // the Peashooter again, over the sidearm
        Press("A 1");
        Press("A 1");

        Press("Start 1");
        Run(1);
        Hold("Dpad Vertical 1", -1, 0.1f);
        Press("A 1");
        // Exiting through the pause menu's lower button sends the purchases and the close, and the
        // wait covers both log lines.
        WaitFor(() => log.ToString().Contains("Posted weapon purchases") && log.ToString().Contains("Successfully ended game session"));
        string received = ServerOutput();
        Assert.Contains("/open_game_session: {\"map\":\"map_canyon\"} -> session 1", received);
        // The first Peashooter was bought in wave 1 before the debug key and is not flagged. The
        // second, bought in wave 2 after the debug key, is flagged as cheated.
        Assert.Contains("/submit_purchases: {\"weapons\":[{\"name\":\"Peashooter\",\"wave_purchased\":1,\"cheated\":false},"
            + "{\"name\":\"Peashooter\",\"wave_purchased\":2,\"cheated\":true}]}", received);
        Assert.Contains("/close_game_session: {\"map\":\"map_canyon\"}", received);
    }

    [Fact]
    public void AFailedGameStartWritesNoSessionAndARefusedPostIsLogged()
    {
        // Called directly, outside a level, the start request gets HTTP 400 from the server, and
        // no session file is written.
        api.post_gameStart("map_canyon");
        WaitFor(() => log.ToString().Contains("400"));
        Assert.Contains("HTTP/1.1 400", log.ToString());
        Assert.False(File.Exists(sessionFile));
        api.post_weaponPurchases("Peashooter, wave 2");
        WaitFor(() => log.ToString().Contains("Failed to post weapon purchases"));
        Assert.Contains("Failed to post weapon purchases:::::HTTP/1.1 400", log.ToString());
        // The refused purchase text never appears among the requests the server received.
        Assert.DoesNotContain("Peashooter, wave 2", ServerOutput());
    }

    [Fact]
    public void WithTheServerDownTheLevelLogsTheFailedStartAndGoesOn()
    {
        // Killing the server first means the level's start request cannot connect, yet the player
        // can still walk right past x 0.5.
        ServerOutput();
        EnterLevel();
        WaitFor(() => log.ToString().Contains("Cannot connect to destination host"));
        Hold("Horizontal 1", 1, 0.5f);
        Assert.True(Global.players[0].transform.position.x > 0.5f);
    }
}
