using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the built host as a child process on a command script, as a user would type it.</summary>
public class Host
{
	public string Output;
	public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

	/// <summary>The tests that call the game in-process keep its PlayerPrefs in a temp file too.</summary>
	[ModuleInitializer]
	internal static void UseTempPrefs()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", new Host().PrefsFile);
	}

	/// <summary>Loads the main scene in-process, as the host builds it, and runs its first two seconds.</summary>
	public static void LoadMain()
	{
		Action build = (Action)Delegate.CreateDelegate(typeof(Action), Assembly.Load("host").GetType("Program")
			.GetMethod("BuildMain", BindingFlags.NonPublic | BindingFlags.Static));
		UnityEngine.Engine.RegisterScene("Main", build);
		UnityEngine.Engine.LoadScene("Main");
		for (int i = 0; i < 120; i++)
		{
			UnityEngine.Engine.Step(1f / 60f);
		}
	}

	/// <summary>Runs the host on the script's lines; the prefs file is kept across runs of one Host.</summary>
	public string Run(string script, params string[] args)
	{
		var info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "host.dll"));
		foreach (string a in args)
		{
			info.ArgumentList.Add(a);
		}
		info.Environment["PLAYERPREFS"] = PrefsFile;
		using (Process p = Process.Start(info))
		{
			var error = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(script.Replace("; ", "\n") + "\nquit\n");
			p.StandardInput.Close();
			Output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(120000), "host did not stop");
			Output += error.Result;
		}
		return Output;
	}

	/// <summary>The saved prefs: key to value.</summary>
	public Dictionary<string, string> Prefs()
	{
		var prefs = new Dictionary<string, string>();
		if (File.Exists(PrefsFile))
		{
			foreach (string line in File.ReadAllLines(PrefsFile))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 3)
				{
					prefs[parts[0]] = parts[2];
				}
			}
		}
		return prefs;
	}

	public int Pref(string key)
	{
		string value;
		return Prefs().TryGetValue(key, out value) ? int.Parse(value) : 0;
	}

	/// <summary>The text that `show` printed for the object at path, or null.</summary>
	public string Text(string path)
	{
		string found = null;
		foreach (string line in Output.Split('\n'))
		{
			if (line.StartsWith(path + " (") && line.TrimEnd().EndsWith("\""))
			{
				found = line.Substring(line.IndexOf('"')).Trim().Trim('"');
			}
		}
		return found;
	}
}
