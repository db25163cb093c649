// Stand-in for the Unity player that hosts the game: loads the scene, runs the frames and turns typed lines into taps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		public const int FramesPerSecond = 30;

		private static readonly Regex _tap = new Regex(@"^(\w+)(?:#(\d+))?\.(\w+)(?:\s*=\s?(.*)|\s+(.*))?$");
		private static bool _shutDown;
		private static bool _background;

		/// <summary>Builds a scene, every object made in <paramref name="build"/> before any Awake runs, and runs its first two seconds.</summary>
		public static void LoadScene(Action build)
		{
			_shutDown = false;
			_background = false;
			Engine.LoadScene(build);
			RunFrames(2 * FramesPerSecond);
		}

		/// <summary>Reads one command a line until quit or the end of the input, which quits.</summary>
		public static void Run(TextReader input)
		{
			string line;
			while (!Engine.quitRequested && (line = input.ReadLine()) != null)
				Execute(line);
			Quit();
		}

		public static bool HasQuit { get { return Engine.quitRequested; } }

		public static void Quit()
		{
			Application.Quit();
			if (!_shutDown)
			{
				_shutDown = true;
				Engine.Shutdown();
			}
		}

		/// <summary>Sends the game to the background, where no frame runs and no tap is taken, or brings it back; every live script hears of it.</summary>
		internal static void Pause(bool pause)
		{
			_background = pause;
			foreach (var mb in Engine.Scripts())
				if (mb.awoken)
					Engine.Send(mb, "OnApplicationPause", pause);
		}

		/// <summary>Runs one typed command, then two seconds of frames and until the requests have answered.</summary>
		public static void Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || Engine.quitRequested)
				return;
			var words = line.Split(' ', 2);
			int frames = 2 * FramesPerSecond;
			switch (words[0])
			{
				case "quit":
					Quit();
					return;
				case "wait":
					frames = (int)(float.Parse(words[1]) * FramesPerSecond);
					break;
				case "key":
					if (Refused(line, false))
						return;
					Input.held.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					break;
				case "pause":
				case "resume":
					Pause(words[0] == "pause");
					break;
				case "show":
					Show();
					break;
				default:
					Tap(line);
					break;
			}
			RunFrames(frames);
		}

		public static void RunFrames(int frames)
		{
			for (int i = 0; i < frames && Running; i++)
				Engine.Frame();
			while (Running && WWW.Pending())
			{
				// while a request is out, the frames keep real time, as on the phone
				Thread.Sleep(1000 / FramesPerSecond);
				Engine.Frame();
				// once the last has answered, one more frame in which what waited on it goes on
				if (Running && !WWW.Pending())
					Engine.Frame();
			}
			if (Engine.quitRequested)
				Quit();
		}

		private static bool Running { get { return !Engine.quitRequested && !_background; } }

		/// <summary>A hand on the phone takes no effect while the game is in the background, nor a tap while UI input is disabled.</summary>
		private static bool Refused(string line, bool tap = true)
		{
			if (_background)
				Console.WriteLine("Refused, the game is in the background: " + line);
			else if (tap && EventSystems.EventSystem.current != null && !EventSystems.EventSystem.current.enabled)
				Console.WriteLine("Refused, input is disabled: " + line);
			else
				return false;
			return true;
		}

		private static void Tap(string line)
		{
			var match = _tap.Match(line);
			if (!match.Success)
			{
				Console.WriteLine("Unknown command: " + line);
				return;
			}
			if (Refused(line))
				return;
			var type = Resources.TypeNamed(match.Groups[1].Value);
			int index = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0;
			var target = type == null ? null : Engine.Live().Where(type.IsInstanceOfType).ElementAtOrDefault(index);
			if (target == null)
			{
				Console.WriteLine("No live " + match.Groups[1].Value + (match.Groups[2].Success ? "#" + index : string.Empty));
				return;
			}
			string member = match.Groups[3].Value;
			if (match.Groups[4].Success)
			{
				var field = type.GetField(member);
				var input = (UI.InputField)(field != null ? field.GetValue(target) : type.GetProperty(member).GetValue(target));
				input.Type(match.Groups[4].Value);
				return;
			}
			var args = match.Groups[5].Success ? match.Groups[5].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
			var method = type.GetMethods().FirstOrDefault(m => m.Name == member && m.GetParameters().Length == args.Length);
			if (method == null)
			{
				Console.WriteLine("No method " + type.Name + "." + member + " taking " + args.Length + " argument(s)");
				return;
			}
			if (ButtonRefuses(target, member, line))
				return;
			var parameters = method.GetParameters();
			var values = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
				values[i] = parameters[i].ParameterType == typeof(GameObject)
					? Engine.components.OfType<Transform>().FirstOrDefault(t => !t.destroying && t.name == args[i])?.gameObject
					: Convert.ChangeType(args[i], parameters[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
			try
			{
				method.Invoke(target, values);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>A typed call of a method that a button of the target's prefab is wired to is a tap on that button: refused unless one
		/// such button is active in the hierarchy, enabled and interactable.</summary>
		private static bool ButtonRefuses(Component target, string member, string line)
		{
			var wired = Resources.Descendants(target.gameObject).SelectMany(g => g.components).OfType<UI.Button>()
				.Where(b => !b.destroying && b.onClickMethod == member).ToList();
			if (wired.Count == 0 || wired.Any(b => b.isActiveAndEnabled && b.interactable))
				return false;
			var button = wired[0];
			string why = !button.gameObject.activeInHierarchy ? "inactive" : !button.enabled ? "disabled" : "not interactable";
			Console.WriteLine("Refused, " + button.name + " is " + why + ": " + line);
			return true;
		}

		/// <summary>Prints the active objects as a tree, with their components and what their texts and buttons show.</summary>
		public static void Show()
		{
			var text = new StringBuilder();
			foreach (var t in Engine.Live().OfType<Transform>().Where(t => t.parentField == null))
				Show(t, 0, text);
			Console.Write(text.ToString());
		}

		private static void Show(Transform t, int depth, StringBuilder text)
		{
			text.Append(' ', depth * 2).Append(t.name);
			foreach (var c in t.gameObject.components)
			{
				if (c is Transform || c.destroying)
					continue;
				text.Append(' ').Append(c.GetType().Name);
				if (c is UI.Text label)
					text.Append(" \"").Append(label.text).Append('"');
				else if (c is UI.InputField field)
					text.Append(" \"").Append(field.text).Append('"');
				else if (c is UI.Button button)
					text.Append(button.interactable ? " (interactable)" : " (not interactable)");
			}
			text.Append('\n');
			foreach (var child in t.children)
				if (!child.destroying && child.gameObject.activeSelf)
					Show(child, depth + 1, text);
		}
	}
}
