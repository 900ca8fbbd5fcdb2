// Stand-in for the Unity engine (Unity is not here): the console is standard output; the
// application's switches are kept or printed.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>No browser here: prints the address.</summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("Open URL: " + url);
		}

		/// <summary>Ends the host after this frame.</summary>
		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
