using System;

/// <summary>
/// The program's start: builds the first scene as the engine would and plays the touch screen
/// from the input lines (see Driver).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		var driver = new Driver(Console.Out);
		driver.Launch();
		string line;
		while (!driver.Quit && (line = Console.ReadLine()) != null) {
			driver.Execute(line);
		}
		UnityEngine.PlayerLoop.Shutdown();
		return 0;
	}
}
