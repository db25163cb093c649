// Stand-in for Unity's engine (UnityEngine): Resources, read from the Resources folder beside the program.
// A .txt loads as a TextAsset; a .prefab is a layout (one line an object: its name, its components, "inactive"
// where it starts inactive, a quoted text for its Text, and onClick:Method on a Button for the method of the prefab's
// script that its click calls; two spaces of indent a child) built into a prefab.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
		private static readonly Regex _token = new Regex("\"[^\"]*\"|\\S+");

		private static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		internal static void Reset() { _prefabs.Clear(); }

		/// <summary>The asset at that path, or null where it is missing (no art, sound or video ships).</summary>
		public static Object Load(string path)
		{
			var file = Path.Combine(Folder, path);
			if (File.Exists(file + ".txt"))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
			if (!File.Exists(file + ".prefab"))
				return null;
			if (!_prefabs.TryGetValue(path, out var prefab))
				_prefabs[path] = prefab = BuildPrefab(file + ".prefab");
			return prefab;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var folder = Path.Combine(Folder, path);
			if (!Directory.Exists(folder))
				return new T[0];
			return Directory.GetFiles(folder).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct().OrderBy(n => n, StringComparer.Ordinal)
				.Select(n => Load<T>(path + "/" + n)).Where(o => o != null).ToArray();
		}

		internal static Type TypeNamed(string name)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				var type = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
				if (type != null)
					return type;
			}
			return null;
		}

		private static GameObject BuildPrefab(string file)
		{
			bool wasAsset = Engine.BuildingAsset;
			Engine.BuildingAsset = true;
			try
			{
				GameObject root = null;
				var parents = new List<GameObject>();
				foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
				{
					int depth = (line.Length - line.TrimStart(' ').Length) / 2;
					var tokens = _token.Matches(line).Select(m => m.Value).ToList();
					var go = new GameObject(root == null ? Path.GetFileNameWithoutExtension(file) : tokens[0]);
					root = root ?? go;
					if (depth > 0)
						go.transform.SetParent(parents[depth - 1].transform);
					parents.RemoveRange(depth, parents.Count - depth);
					parents.Add(go);
					foreach (var token in tokens.Skip(1))
					{
						if (token == "inactive")
							go.activeSelfField = false;
						else if (token.StartsWith("onClick:"))
							go.GetComponent<UI.Button>().onClickMethod = token.Substring("onClick:".Length);
						else if (token.StartsWith("\""))
							go.GetComponent<UI.Text>().text = token.Trim('"').Replace("\\n", "\n");
						else
							go.AddComponent(TypeNamed(token) ?? throw new InvalidDataException(file + ": no component " + token));
					}
				}
				foreach (var c in Descendants(root).SelectMany(g => g.components).ToArray())
					if (c is MonoBehaviour)
						Bind(c, c.gameObject, root);
				return root;
			}
			finally
			{
				Engine.BuildingAsset = wasAsset;
			}
		}

		internal static IEnumerable<GameObject> Descendants(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children)
				foreach (var d in Descendants(child.gameObject))
					yield return d;
		}

		/// <summary>Binds each public field to the object of the field's name, the nearest first (under the script's own object,
		/// then anywhere in the prefab), and array element i to the object named Field[i].</summary>
		private static void Bind(object target, GameObject near, GameObject root)
		{
			foreach (var field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				var type = field.FieldType;
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				{
					var go = Descendants(near).Concat(Descendants(root)).Skip(1).FirstOrDefault(g => g.name == field.Name);
					var value = type == typeof(GameObject) ? (object)go : go?.GetComponent(type);
					if (value != null)
						field.SetValue(target, value);
				}
				else if (type.IsArray && Engine.IsSerializableClass(type.GetElementType()))
				{
					var elements = new List<object>();
					for (GameObject go; (go = Descendants(root).FirstOrDefault(g => g.name == field.Name + "[" + elements.Count + "]")) != null;)
					{
						var element = Activator.CreateInstance(type.GetElementType());
						Bind(element, go, go);
						elements.Add(element);
					}
					if (elements.Count == 0)
						continue;
					var array = Array.CreateInstance(type.GetElementType(), elements.Count);
					for (int i = 0; i < elements.Count; i++)
						array.SetValue(elements[i], i);
					field.SetValue(target, array);
				}
			}
		}
	}
}
