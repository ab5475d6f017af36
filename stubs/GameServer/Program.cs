// The game-server stand-in on its own, so that several game clients (hosts, each a device) can share one:
//   dotnet run --project stubs/GameServer -- PORT [SEED]
// listens on 127.0.0.1:PORT (a free port when none is given), seeded from the file SEED (seed.json when none is given),
// prints its URL, and serves until Ctrl+C or the end of input.
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			using (var server = new Server(args.Length > 1 ? args[1] : null)) {
				Console.WriteLine(server.Start(args.Length > 0 ? int.Parse(args[0]) : 0));
				var stop = new ManualResetEventSlim();
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
				stop.Wait();
			}
			return 0;
		}
	}
}
