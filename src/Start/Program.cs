/*
 * The start: sets the engine stand-in up, builds the scene and plays the player's commands from
 * standard input, one per line, until quit or the end of the input.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	const string Usage = "commands: click NAME, key NAME, press BUTTON, down BUTTON, up BUTTON, axis NAME VALUE, mouse X Y, gui CAPTION [N], slider N VALUE, wait SECONDS, look, quit";

	public static int Main(string[] args)
	{
		string data = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--platform":
					Host.SetPlatform((RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]));
					break;
				case "--data":
					data = System.IO.Path.GetFullPath(args[i + 1]);
					break;
				case "--seed":
					Host.SetSeed(int.Parse(args[i + 1], CultureInfo.InvariantCulture));
					break;
				default:
					Console.Error.WriteLine("unknown option " + args[i] + "; options: --platform NAME, --data DIR, --seed N");
					return 2;
			}
		}
		Directory.CreateDirectory(data);
		Host.SetDataPath(data);

		SceneBuilder.Build();
		Host.Step();

		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			if (line == "quit")
			{
				break;
			}
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + line + ": " + e.Message);
			}
		}
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// A phone's player leaves by sending the game to the background: the engine pauses it first.
			Host.SendToAll("OnApplicationPause", true);
		}
		Host.SendToAll("OnApplicationQuit", null);
		return 0;
	}

	/// <summary>
	/// Runs one player command; the input it gives takes effect in the next frame, which it runs.
	/// </summary>
	static void Run(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "click":
				GameObject go = GameObject.Find(arg);
				if (go == null)
				{
					Console.WriteLine("error: no active object named " + arg);
					return;
				}
				// Where several shown objects share the name, the player taps the one in front (nearest the camera).
				foreach (GameObject other in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
				{
					if (other.name == arg && other.transform.position.z < go.transform.position.z)
					{
						go = other;
					}
				}
				// A tap lands on the object's collider or, for a widget, on its child's; a switched-off
				// collider takes no taps.
				Collider target = go.collider ?? go.GetComponentInChildren<Collider>();
				if (target == null || !target.enabled)
				{
					Console.WriteLine("error: " + arg + " takes no tap now");
					return;
				}
				// The finger lands on the middle of that collider; the frontmost enabled collider set in front
				// of it there (nearer the camera, which looks along +z) takes the tap. One at the same depth does not.
				Vector3 point = target.WorldCenter;
				Ray ray = new Ray(new Vector3(point.x, point.y, -1000f), Vector3.forward);
				foreach (Collider c in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
				{
					RaycastHit hit;
					if (c.WorldCenter.z < target.WorldCenter.z - 0.001f && c.Raycast(ray, out hit, float.PositiveInfinity))
					{
						target = c;
					}
				}
				target.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
				break;
			case "key":
				Host.KeyDown(arg);
				break;
			case "press":
				Host.PressButton(arg);
				break;
			case "down":
				Host.HoldButton(arg);
				break;
			case "up":
				Host.ReleaseButton(arg);
				break;
			case "axis":
				string[] axis = arg.Split(' ');
				Host.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
				break;
			case "mouse":
				string[] xy = arg.Split(' ');
				Host.SetMousePosition(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				break;
			case "gui":
				Host.ClickGui(arg);
				break;
			case "slider":
				string[] slider = arg.Split(' ');
				Host.SetSlider(int.Parse(slider[0], CultureInfo.InvariantCulture), float.Parse(slider[1], CultureInfo.InvariantCulture));
				break;
			case "wait":
				Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				return;
			case "look":
				Console.Write("--- screen at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s ---\n" + Host.Describe() + "---\n");
				return;
			default:
				Console.WriteLine("error: unknown command " + words[0] + "; " + Usage);
				return;
		}
		Host.Step();
	}
}
