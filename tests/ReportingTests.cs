using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// Runs the reporting server stand-in (built with the tests) on a free loopback port and points a
// script_apiHandler at it, as a scene would through its host setting.
public class ReportingTests : GameTest, IDisposable
{
    readonly Process server;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string sessionFile = Application.dataPath + "/session_id.txt";
    readonly script_apiHandler api;

    public ReportingTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string host = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ReportingServer.dll"));
        start.ArgumentList.Add(host + "/");
        server = Process.Start(start);
        server.StandardOutput.ReadLine(); // listening

        File.Delete(sessionFile);
        Run(0.1f);
        api = new GameObject("Reporting").AddComponent<script_apiHandler>();
        typeof(script_apiHandler).GetField("host", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(api, host);
        Console.SetOut(log);
    }

    public new void Dispose()
    {
        Console.SetOut(console);
        if (!server.HasExited) server.Kill();
        File.Delete(sessionFile);
        base.Dispose();
    }

    // Steps frames until the handler's request has come back (or five seconds have passed).
    void WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Thread.Sleep(10);
            Engine.Step(Scenes.FrameTime);
        }
    }

    string ServerOutput()
    {
        server.Kill();
        return server.StandardOutput.ReadToEnd();
    }

    [Fact]
    public void PurchasesGameStartAndGameEndReachTheServerAndARefusedPostLogsItsError()
    {
        api.post_gameStart(JsonUtility.ToJson(new Globals.GameSession { map = "map_canyon" }));
        WaitFor(() => File.Exists(sessionFile));
        Assert.Equal("{\"id\":1}", File.ReadAllText(sessionFile));

        api.post_weaponPurchases(JsonUtility.ToJson(new Globals.NetworkWeaponPurchase { name = "Peashooter", wave_purchased = 2 }));
        WaitFor(() => log.ToString().Contains("Posted weapon purchases"));
        api.post_gameEnd(JsonUtility.ToJson(new Globals.GameSession { map = "map_canyon" }));
        WaitFor(() => log.ToString().Contains("Successfully ended game session"));
        api.post_weaponPurchases("Peashooter, wave 2");
        WaitFor(() => log.ToString().Contains("Failed to post weapon purchases"));

        Assert.Contains("Failed to post weapon purchases:::::HTTP/1.1 400", log.ToString());
        string received = ServerOutput();
        Assert.Contains("/submit_purchases: {\"name\":\"Peashooter\",\"wave_purchased\":2,\"cheated\":false}", received);
        Assert.Contains("/close_game_session: {\"map\":\"map_canyon\"}", received);
        Assert.DoesNotContain("Peashooter, wave 2", received);
    }

    [Fact]
    public void AFailedGameStartWritesNoSessionAndAnUnreachableServerIsLogged()
    {
        api.post_gameStart("map_canyon");
        WaitFor(() => log.ToString().Contains("400"));
        Assert.Contains("HTTP/1.1 400", log.ToString());
        Assert.False(File.Exists(sessionFile));

        ServerOutput();
        api.post_gameEnd("{}");
        WaitFor(() => log.ToString().Contains("Failed to end game session"));
        Assert.Contains("Failed to end game session:::::Cannot connect to destination host", log.ToString());
    }
}
