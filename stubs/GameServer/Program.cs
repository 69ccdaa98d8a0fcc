// Runs the game service stand-in (see GameService.cs) as a program of its own:
// dotnet run --project stubs/GameServer -- <folder of games> [port]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: GameServer <folder of games> [port]");
                return;
            }
            using (GameService svc = new GameService(args[0], args.Length > 1 ? Convert.ToInt32(args[1]) : 0))
            {
                svc.Start();
                Console.WriteLine("Serving the games of " + args[0] + " at " + svc.sUrl + " (Ctrl+C ends)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
