using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

/// <summary>
/// Runs the built game as a player does: a child process with its own data folder and a command
/// script on standard input. Reads and writes saves with the game's own serializer and key.
/// </summary>
static class GameRun
{
	/// <summary>All data folders of this test run, removed when it ends.</summary>
	static readonly string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	static GameRun()
	{
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (Directory.Exists(root)) Directory.Delete(root, true); };
	}

	public static string NewDataDir()
	{
		string dir = System.IO.Path.Combine(root, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Plays the commands (one per line) and returns everything the game printed.</summary>
	public static string Play(string dataDir, string commands, params string[] args)
	{
		string game = System.IO.Path.Combine(AppContext.BaseDirectory, "Game.dll");
		ProcessStartInfo info = new ProcessStartInfo("dotnet");
		info.ArgumentList.Add(game);
		info.ArgumentList.Add("--data");
		info.ArgumentList.Add(dataDir);
		foreach (string a in args) info.ArgumentList.Add(a);
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.UseShellExecute = false;
		using (Process p = Process.Start(info))
		{
			var error = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(commands.Replace("\r", "").Trim() + "\n");
			p.StandardInput.Close();
			if (!p.WaitForExit(300000)) { p.Kill(true); throw new TimeoutException("game did not finish"); }
			return output.Result + error.Result;
		}
	}

	static void UseGameSettings()
	{
		BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
		GameDataSerializer.format = GameDataFormat.XML;
		GameDataSerializer.isEncrypted = true;
		GameDataSerializer.key = (string)typeof(DragonDefenderGameData).GetField("key", flags).GetValue(null);
		GameDataSerializer.iv = (string)typeof(DragonDefenderGameData).GetField("iv", flags).GetValue(null);
	}

	/// <summary>A fresh save whose tutorial is watched, so Play goes to the menu.</summary>
	public static DragonDefenderGameData Watched(int points)
	{
		DragonDefenderGameData data = new DragonDefenderGameData();
		data.didWatchTutorial = true;
		data.UpgradePoints = points;
		return data;
	}

	public static string SavePath(string dataDir) { return System.IO.Path.Combine(dataDir, "serialization_test.xml"); }

	/// <summary>The language of the last save loaded; the test process keeps its own.</summary>
	public static GameLanguages SavedLanguage;

	public static DragonDefenderGameData LoadSave(string dataDir)
	{
		UseGameSettings();
		GameLanguages language = GameDictionary.Language;
		DragonDefenderGameData data = GameDataSerializer.Load<DragonDefenderGameData>(SavePath(dataDir));
		SavedLanguage = GameDictionary.Language;
		GameDictionary.Language = language;
		return data;
	}

	public static void WriteSave(string dataDir, DragonDefenderGameData data)
	{
		UseGameSettings();
		GameDataSerializer.Save<DragonDefenderGameData>(SavePath(dataDir), data);
	}

	/// <summary>
	/// Runs the action in process with the game data loaded from dir and a preferences object in the
	/// scene; returns what it printed. The test process's own game data, data path, language and
	/// preferences come back afterwards.
	/// </summary>
	public static string WithGameData(string dir, Action action)
	{
		FieldInfo field = typeof(DragonDefenderGameData).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
		object data = field.GetValue(null);
		string path = UnityEngine.Application.persistentDataPath;
		GameLanguages language = GameDictionary.Language;
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		UnityEngine.GameObject preferences = new UnityEngine.GameObject("Preferences");
		preferences.AddComponent<Preferences>().preferences = new DDPreferences();
		try
		{
			Console.SetOut(log);
			UnityEngine.Host.SetDataPath(dir);
			field.SetValue(null, null);
			action();
		}
		finally
		{
			Console.SetOut(console);
			field.SetValue(null, data);
			UnityEngine.Host.SetDataPath(path);
			GameDictionary.Language = language;
			UnityEngine.Object.DestroyImmediate(preferences);
		}
		return log.ToString();
	}
}
