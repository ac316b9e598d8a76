// The start: builds the scene, then takes one command a line until standard input ends.
using System;

class Program
{
	static void Main()
	{
		using Scene scene = new Scene();
		Console.WriteLine(scene.State());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				scene.Command(line);
			}
			catch (Exception e)
			{
				Console.WriteLine((e.InnerException ?? e).Message);
			}
			Console.WriteLine(scene.State());
		}
	}
}
