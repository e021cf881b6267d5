using System;

namespace Host
{
	// Reads one command a line from standard input until `quit` or the end of input.
	public static class Program
	{
		public static void Main()
		{
			Shell shell = new Shell(Console.Out);
			shell.Start();
			string line;
			while ((line = Console.ReadLine()) != null && shell.Execute(line)) { }
		}
	}
}
