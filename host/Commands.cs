using System;
using System.IO;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The host's part of the engine: it creates the game's start object, runs frames, and turns typed lines
	/// into touches and a text picture of the screen.
	/// </summary>
	public class Commands
	{
		/// <summary>Frames run after the start, so that the first scene is up before the first command.</summary>
		public static int StartFrames = 90;
		readonly TextWriter m_Out;

		public Commands(TextWriter output) { m_Out = output; }

		public void Start()
		{
			new GameObject("Splash").AddComponent<Splash>();
			FrameLoop.Run(StartFrames);
		}

		/// <summary>Runs one command; false on quit.</summary>
		public bool Execute(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return true;
			switch (parts[0])
			{
				case "quit":
					return false;
				case "wait":
					FrameLoop.Run(parts.Length > 1 && int.TryParse(parts[1], out int n) ? n : 1);
					break;
				case "click":
				{
					var go = parts.Length > 1 ? Find(line.Trim().Substring(6).Trim()) : null;
					if (go == null) { m_Out.WriteLine("no active object " + (parts.Length > 1 ? line.Trim().Substring(6).Trim() : "")); break; }
					if (!UICamera.Click(go)) m_Out.WriteLine("the tap reached nothing: " + go.name + " has no enabled collider");
					FrameLoop.Run(1);
					break;
				}
				case "type":
				{
					// the name may hold spaces: the longest run of words that names an active input wins
					string[] words = line.Trim().Split(' ');
					UIInput input = null;
					int nameWords = words.Length - 1;
					for (; nameWords >= 1 && input == null; nameWords--)
					{
						var go = Find(string.Join(" ", words, 1, nameWords));
						input = go == null ? null : go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>();
						if (input != null) break;
					}
					if (input == null) { m_Out.WriteLine("no input in: " + line); break; }
					input.value = string.Join(" ", words, 1 + nameWords, words.Length - 1 - nameWords);
					input.Submit();
					FrameLoop.Run(1);
					break;
				}
				case "screen":
					m_Out.Write(Screen());
					break;
				case "get":
				{
					// get NAME Type.member: a field or property of a component (of that type or a base) of the active object
					string rest = line.Trim().Substring(3).Trim();
					int space = rest.LastIndexOf(' ');
					var go = space > 0 ? Find(rest.Substring(0, space)) : null;
					m_Out.WriteLine(go == null ? "no active object " + rest : rest.Substring(space + 1) + " = " + Get(go, rest.Substring(space + 1)));
					break;
				}
				case "touch":
				{
					// touch X Y [X Y ...]: the fingers on the screen this frame (moved); touch alone lifts them
					float[] xy = Numbers(line);
					Input.Touches.Clear();
					for (int i = 0; i + 1 < xy.Length; i += 2) Input.Touches.Add(new Touch { fingerId = i / 2, position = new Vector2(xy[i], xy[i + 1]), phase = TouchPhase.Moved });
					FrameLoop.Run(1);
					break;
				}
				case "gesture":
				{
					// gesture EVENT numbers: the touch-gesture plug-in's event (TouchDown X Y, Drag X Y, ShortTap X Y, Swipe X Y X Y, Pinch M ...)
					MethodInfo raise = parts.Length > 1 ? typeof(Gesture).GetMethod(parts[1], BindingFlags.Public | BindingFlags.Static) : null;
					float[] values = Numbers(line.Trim().Substring(7).Trim());
					if (raise == null) { m_Out.WriteLine("no gesture " + (parts.Length > 1 ? parts[1] : "")); break; }
					int next = 0;
					raise.Invoke(null, raise.GetParameters().Select(p => p.ParameterType == typeof(Vector2) ? (object)new Vector2(values[next++], values[next++]) : values[next++]).ToArray());
					FrameLoop.Run(1);
					break;
				}
				case "page":
				{
					// page MESSAGE: the open web page's script sends MESSAGE to the game (a tap on the page)
					var view = UnityEngine.Object.FindObjectsOfType<WebViewObject>().Where(v => v.Visible).LastOrDefault();
					if (view == null) { m_Out.WriteLine("no web page open"); break; }
					view.CallFromJS(line.Trim().Substring(4).Trim());
					FrameLoop.Run(1);
					break;
				}
				case "echo":
					// marks a point in the output, for a program that drives the host
					m_Out.WriteLine(line.Trim().Substring(4).Trim());
					m_Out.Flush();
					break;
				default:
					m_Out.WriteLine("commands: click NAME, type NAME TEXT, touch X Y ..., gesture EVENT X Y ..., page MESSAGE, wait N, screen, get NAME Type.member, echo TEXT, quit");
					break;
			}
			return true;
		}

		/// <summary>The numbers among the words of a line.</summary>
		static float[] Numbers(string line)
		{
			return line.Split(' ').Select(w => float.TryParse(w, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? (float?)v : null).Where(v => v.HasValue).Select(v => v.Value).ToArray();
		}

		/// <summary>
		/// The active object of that name, or whose path ends with that path ("Parent/Child"); the most
		/// recently made one when several match, or with "NAME#N" the Nth of them in the order they were made.
		/// </summary>
		public static GameObject Find(string name)
		{
			int hash = name.LastIndexOf('#'), nth;
			if (hash <= 0 || !int.TryParse(name.Substring(hash + 1), out nth)) nth = 0;
			else name = name.Substring(0, hash);
			var found = UnityEngine.Object.FindObjectsOfType<Transform>()
				.Where(t => t.gameObject.activeInHierarchy && Matches(t, name))
				.Select(t => t.gameObject)
				.OrderBy(g => g.GetInstanceID());
			return nth > 0 ? found.ElementAtOrDefault(nth - 1) : found.LastOrDefault();
		}

		static bool Matches(Transform t, string path)
		{
			string[] parts = path.Split('/');
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != parts[i]) return false;
			return true;
		}

		/// <summary>The value of Type.member on the object, as text (a list as its items).</summary>
		static string Get(GameObject go, string typeAndMember)
		{
			int dot = typeAndMember.LastIndexOf('.');
			if (dot <= 0) return "(Type.member)";
			string typeName = typeAndMember.Substring(0, dot), member = typeAndMember.Substring(dot + 1);
			object target = typeName == "GameObject" ? go : (object)go.GetComponents<Component>().FirstOrDefault(c => IsOrDerives(c.GetType(), typeName));
			if (target == null) return "(no " + typeName + ")";
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
				if (f != null) return Text(f.GetValue(target));
				var p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
				if (p != null) return Text(p.GetValue(target));
			}
			return "(no " + member + ")";
		}

		static bool IsOrDerives(Type t, string name)
		{
			for (; t != null; t = t.BaseType) if (t.Name == name) return true;
			return false;
		}

		static string Text(object value)
		{
			if (value == null) return "null";
			if (value is IEnumerable items && !(value is string)) return "[" + string.Join(", ", items.Cast<object>().Select(Text)) + "]";
			return value.ToString();
		}

		/// <summary>The active objects as an indented tree, with their labels' text and their sprites' and textures' names.</summary>
		public static string Screen()
		{
			var sb = new StringBuilder();
			var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).OrderBy(t => t.GetInstanceID());
			foreach (var root in roots) Write(sb, root, 0);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy) return;
			sb.Append(new string(' ', depth * 2)).Append(t.name);
			foreach (var label in t.GetComponents<UILabel>())
				if (label.enabled && label.text.Length > 0) sb.Append(" [\"").Append(label.text.Replace("\n", "\\n")).Append("\"]");
			foreach (var sprite in t.GetComponents<UISprite>())
				if (sprite.enabled && sprite.spriteName.Length > 0) sb.Append(" <").Append(sprite.spriteName).Append('>');
			foreach (var texture in t.GetComponents<UITexture>())
				if (texture.enabled && texture.mainTexture != null) sb.Append(" <").Append(texture.mainTexture.name).Append('>');
			foreach (var sprite in t.GetComponents<exSprite>())
				if (sprite.enabled && sprite.atlas != null && sprite.index >= 0 && sprite.index < sprite.atlas.elements.Length) sb.Append(" <").Append(sprite.atlas.elements[sprite.index].name).Append('>');
			sb.AppendLine();
			foreach (Transform child in t) Write(sb, child, depth + 1);
		}
	}
}
