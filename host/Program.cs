using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The start: what the Unity player does, launch the game and deliver the player's commands.
public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Player.Launch();
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			Player.Run(line);
		}
		if (!Engine.QuitRequested)
		{
			Player.Run("quit");
		}
		return 0;
	}
}

/// <summary>
/// The player's side: launches the game and runs commands (wait, tap, press, click, key, show, drag, quit).
/// </summary>
public static class Player
{
	static bool registered = false;

	/// <summary>
	/// A fresh start: the engine reset (prefs kept), the scenes known, the title scene loaded and its
	/// first frame run.
	/// </summary>
	public static void Launch()
	{
		Engine.Reset();
		if (!registered)
		{
			Engine.RegisterScene("LoadingScene", LoadingScene.Create);
			Engine.RegisterScene("Planet", PlanetScene.Create);
			registered = true;
		}
		Application.LoadLevel("LoadingScene");
		Engine.Step();
	}

	/// <summary>
	/// Runs one command line; returns all that was printed meanwhile (the game's log too), which
	/// also goes to the console.
	/// </summary>
	public static string Run(string command)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(new Tee(console, printed));
		try
		{
			Execute(command.Trim());
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	static void Execute(string line)
	{
		if (line.Length == 0 || line.StartsWith("#")) return;
		Console.WriteLine("> " + line);
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words[0];
		if (verb != "quit" && words.Length < (verb == "press" ? 4 : verb == "drag" ? 3 : 2))
		{
			Console.WriteLine("error: missing argument: " + line);
			return;
		}
		if (verb == "wait")
		{
			Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
			return;
		}
		if (verb == "key")
		{
			Input.SimulateKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
			Engine.Step();
			return;
		}
		if (verb == "drag")
		{
			// A finger down at the screen's centre, moved over half a second (too long for a tap), then lifted.
			Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			Vector3 by = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f);
			Input.SimulateMouseDown(from);
			Engine.Step();
			for (int i = 1; i <= 15; i++)
			{
				Input.SimulateMouseMove(from + by * (i / 15f));
				Engine.Step();
			}
			Input.SimulateMouseUp(from + by);
			Engine.Step();
			return;
		}
		if (verb == "quit")
		{
			Application.Quit();
			return;
		}
		if (verb != "tap" && verb != "press" && verb != "click" && verb != "show")
		{
			Console.WriteLine("error: unknown command: " + verb);
			return;
		}
		// A path may hold spaces ("/Main Camera"), except in press.
		string path = verb == "press" ? words[1] : line.Substring(verb.Length).Trim();
		GameObject go = GameObject.Find(path);
		// Same-named siblings (a panel's cloned slots) are told apart by their index under the
		// parent, as show lists them: "/Canvas/ShopGUI/SellerSlots/12".
		int slash = path.LastIndexOf('/');
		if (go == null && slash > 0 && int.TryParse(path.Substring(slash + 1), out int index))
		{
			GameObject parent = GameObject.Find(path.Substring(0, slash));
			if (parent != null && index < parent.transform.childCount && parent.transform.GetChild(index).gameObject.activeSelf)
			{
				go = parent.transform.GetChild(index).gameObject;
			}
		}
		if (go == null)
		{
			Console.WriteLine("error: no active object at " + path);
		}
		else if (verb == "tap")
		{
			// A finger on the object's position as the main camera sees it.
			Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
			Input.SimulateMouseDown(p);
			Engine.Step();
			Input.SimulateMouseUp(p);
			Engine.Step();
		}
		else if (verb == "press")
		{
			Press(go, words[2], words[3], words.Length > 4 ? words[4] : null);
		}
		else if (verb == "click")
		{
			Button button = go.GetComponent<Button>();
			if (button == null)
			{
				Console.WriteLine("error: no Button on " + path);
				return;
			}
			button.onClick.Invoke();
			Engine.Step();
		}
		else
		{
			Show(go.transform, 0);
		}
	}

	/// <summary>
	/// A scene button's call: the component's public method (the most derived one of that name)
	/// with no argument or one converted to its parameter type; the game's exception is logged as
	/// the engine would.
	/// </summary>
	static void Press(GameObject go, string component, string method, string arg)
	{
		Component target = null;
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c.GetType().Name == component) target = c;
		}
		MethodInfo found = null;
		for (Type t = target?.GetType(); found == null && t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1)) found = m;
			}
		}
		if (found == null)
		{
			Console.WriteLine("error: no " + component + "." + method + " taking " + (arg == null ? "no argument" : "one argument") + " on " + go.name);
			return;
		}
		object[] args = new object[0];
		if (arg != null)
		{
			Type type = found.GetParameters()[0].ParameterType;
			args = new[] { type.IsEnum ? Enum.Parse(type, arg) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) };
		}
		try
		{
			found.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
		Engine.Step();
	}

	// One line per object: name, active, then Text, Image (sprite, colour), CanvasGroup alpha, Button.
	static void Show(Transform t, int depth)
	{
		StringBuilder line = new StringBuilder(new string(' ', 2 * depth) + t.name + (t.gameObject.activeSelf ? " active" : " inactive"));
		Text text = t.GetComponent<Text>();
		if (text != null) line.Append(" Text \"" + text.text.Replace("\n", "\\n") + "\"");
		Image image = t.GetComponent<Image>();
		if (image != null)
		{
			Color c = image.color;
			line.Append(" Image " + (image.sprite != null ? image.sprite.name : "none") + string.Format(CultureInfo.InvariantCulture, " ({0:0.00},{1:0.00},{2:0.00},{3:0.00})", c.r, c.g, c.b, c.a));
		}
		CanvasGroup group = t.GetComponent<CanvasGroup>();
		if (group != null) line.Append(string.Format(CultureInfo.InvariantCulture, " CanvasGroup {0:0.00}", group.alpha));
		Button button = t.GetComponent<Button>();
		if (button != null) line.Append((button.interactable ? " Button interactable" : " Button not interactable") + (button.enabled ? "" : " disabled"));
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++)
		{
			Show(t.GetChild(i), depth + 1);
		}
	}

	// Writes to the console and keeps a copy.
	class Tee : TextWriter
	{
		readonly TextWriter console, copy;
		public Tee(TextWriter console, TextWriter copy) { this.console = console; this.copy = copy; }
		public override Encoding Encoding => console.Encoding;
		public override void Write(char value) { console.Write(value); copy.Write(value); }
		public override void Write(string value) { console.Write(value); copy.Write(value); }
	}
}
