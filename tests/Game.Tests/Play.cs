using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// A test plays the game the way the start program runs it: the Host's shell, its kept objects and scenes, typed
	// commands and frames. Every test starts from empty saved preferences, the default build and a seeded Random.
	public abstract class Play : IDisposable
	{
		readonly TextWriter console = Console.Out;
		protected readonly StringWriter output = new StringWriter();
		protected readonly Host.Shell shell;

		protected Play()
		{
			Console.SetOut(output);
			Engine.Reset();
			StoreStandIn.Clear();
			Constants.version = Constants.VERSION.Google;
			Constants.businessModel = Constants.BUSINESS_MODEL.FREEMIUM;
			GameConstants.RelativeAim = false;
			shell = new Host.Shell(output);
		}

		public void Dispose()
		{
			Console.SetOut(console);
		}

		// Launches the game (again): saved preferences stay, as on a device.
		protected void Launch()
		{
			shell.Start();
		}

		// Launches straight into the main menu, both tutorials already done.
		protected void LaunchMenu()
		{
			GameKeys.SetTutorialGameplayEnded();
			GameKeys.SetReceivedInitialAmmo();
			GameKeys.SetEquipTutorial();
			GameKeys.SetTutorialReload();
			GameKeys.SetTutorialMenuEnded();
			GameKeys.SetTutorialEnded();
			Launch();
		}

		// Runs the commands and returns what they printed.
		protected string Do(params string[] commands)
		{
			int start = output.GetStringBuilder().Length;
			foreach (string command in commands)
			{
				shell.Execute(command);
			}
			return output.ToString().Substring(start);
		}

		protected static T Find<T>(string name) where T : Component
		{
			foreach (GameObject go in Engine.Objects)
			{
				if (Host.Shell.PathOf(go).EndsWith(name, StringComparison.Ordinal) && go.GetComponent<T>() != null)
				{
					return go.GetComponent<T>();
				}
			}
			return null;
		}

		protected static string Text(string path)
		{
			UILabel label = Find<UILabel>(path);
			Assert.True(label != null, "no label " + path);
			return label.text;
		}

		protected static bool Active(string path)
		{
			Transform t = Find<Transform>(path);
			return t != null && t.gameObject.active;
		}

		protected void NoErrors()
		{
			Assert.DoesNotContain("Error:", output.ToString());
		}
	}
}
