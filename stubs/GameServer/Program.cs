// Starts the game server stand-in on 127.0.0.1 at the port given (8080 if none); each JSON line typed
// on its console is pushed to the connected game clients. Ctrl-C stops it.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        GameServer server = new GameServer(port);
        server.Start();
        Console.WriteLine("Game server stand-in on " + server.url + "; type a JSON line to push it to the clients.");
        string line;
        while ((line = Console.ReadLine()) != null)
            server.Push(line);
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }
}
