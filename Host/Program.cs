using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
	// Reads one command a line from standard input until `quit` or the end of input. Saved progress is kept between
	// launches in SavedProgress, as a device keeps it; deleting the file starts afresh.
	public static class Program
	{
		const string SavedProgress = "saved-progress.txt";

		public static void Main()
		{
			if (File.Exists(SavedProgress))
			{
				foreach (string[] entry in File.ReadAllLines(SavedProgress).Select(line => line.Split(' ')))
				{
					if (entry[0] == "int")
					{
						PlayerPrefs.SetInt(entry[1], int.Parse(entry[2], CultureInfo.InvariantCulture));
					}
					else
					{
						PlayerPrefs.SetFloat(entry[1], float.Parse(entry[2], CultureInfo.InvariantCulture));
					}
				}
			}
			Shell shell = new Shell(Console.Out);
			shell.Start();
			string line;
			while ((line = Console.ReadLine()) != null && shell.Execute(line)) { }
			File.WriteAllLines(SavedProgress, PlayerPrefs.Entries.Select(entry => (entry.Value is int ? "int " : "float ")
				+ entry.Key + " " + Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
		}
	}
}
