using System;
using System.Text;
using UnityEngine;

// The player: loads scene Start, runs frames and takes typed commands in place of the touch screen.
public static class Program
{
	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Game.Register();
		Engine.LoadScene("Start");
		Engine.Advance(0.5f);
		Console.WriteLine(Commands.Show(null));
		bool echo = Console.IsInputRedirected;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			if (echo)
				Console.WriteLine("> " + line);
			string result = Commands.Run(line);
			if (!string.IsNullOrEmpty(result))
				Console.WriteLine(result);
			if (Commands.Quitting)
				return 0;
		}
		Commands.Run("quit");
		return 0;
	}
}
