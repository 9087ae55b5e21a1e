// The console player's entry: starts the first scene and reads commands from standard input.
using System;

public static class Program
{
	public static void Main()
	{
		var player = new GamePlayer(Console.Out);
		player.Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!player.Execute(line)) return;
		}
		player.Execute("quit");
	}
}
