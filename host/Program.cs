// The start: Unity would load scene 0 and run its frame loop; this registers the scenes, loads scene 0 and
// reads the player's commands from standard input, one a line, until `quit` or the input ends.
using System;

namespace Host
{
	public static class Program
	{
		public static void Main()
		{
			Commands.Start();
			string line;
			while (!UnityEngine.Engine.quit && (line = Console.ReadLine()) != null && Commands.Run(line)) { }
		}
	}
}
