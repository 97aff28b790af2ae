using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty scene and plays frames of a fixed length.
public abstract class Frame : IDisposable
{
    protected Frame()
    {
        PlayerLoop.Reset();
        Global.userData = new UserData();
        Global.wheelData = new WheelData();
    }

    protected GameServer server;

    public void Dispose()
    {
        // The program's own way to drop the socket's link, which outlives the scene.
        Global.userData.socketUrl = "";
        new WebScoketClient().Disconnect();
        PlayerLoop.Reset();
        if (server != null)
            server.Stop();
    }

    // The server stand-in on a free port, with HTTP pointed at it.
    protected void StartServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new GameServer(port);
        server.Start();
        HTTP.server = server.url;
    }

    // Plays frames until the condition holds, giving requests in flight time to be answered.
    protected static void RunUntil(Func<bool> done, float delta = 0.02f)
    {
        for (int i = 0; i < 1000 && !done(); i++)
        {
            PlayerLoop.RunFrame(delta);
            Thread.Sleep(2);
        }
        Assert.True(done());
    }

    protected static void Run(int frames = 1, float delta = 0.02f)
    {
        for (int i = 0; i < frames; i++)
            PlayerLoop.RunFrame(delta);
    }

    // Plays frames until no coroutine waits on a request, so every answer sent for has been taken.
    protected static void Settle()
    {
        RunUntil(() => !PlayerLoop.coroutines.Exists(c => !c.done && c.waitingOn is HTTPOperation));
    }

    // Sets a field as the scene or the inspector would, private ones included.
    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    protected static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
