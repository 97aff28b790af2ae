// Starts the game server stand-in on 127.0.0.1 at the port given (8080 if none) until Ctrl-C.
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        GameServer server = new GameServer(port);
        server.Start();
        Console.WriteLine("Game server stand-in on " + server.url + "; Ctrl-C stops it.");
        Thread.Sleep(Timeout.Infinite);
    }
}
