using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The start: does the engine's part. Starts the config server stand-in, builds the scene, runs frames and
// plays a script (the file given, else standard input), one command a line:
// seed N, wait S, press Type.Method [arg], click NAME, type NAME TEXT, touch X Y, drag X Y, release, screen, show NAME.
public static class Program
{
	public static void Main(string[] args)
	{
		Environment.SetEnvironmentVariable("WWW_HOSTS", "game.server.example=" + ConfigServer.Start());
		EngineHost.Reset();
		SceneBuilder.Build();
		EngineHost.Frame();
		TextReader script = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		for (string line; (line = script.ReadLine()) != null;)
		{
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
		ConfigServer.Stop();
	}

	public static void Run(string line)
	{
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (command)
		{
			case "seed": UnityEngine.Random.InitState(int.Parse(rest)); break;
			case "wait": EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "press": Press(words[0], words.Length > 1 ? rest.Substring(words[0].Length).Trim() : null); break;
			case "click":
				GameObject target = Find(rest, true, g => g.GetComponent<Button>() != null);
				if (target == null) Console.WriteLine("error: no active button " + rest);
				else if (!target.GetComponent<Button>().interactable) Console.WriteLine("error: " + rest + " is not interactable");
				else target.GetComponent<Button>().onClick.Invoke();
				break;
			case "type":
				GameObject field = Find(words[0], true, g => g.GetComponent<InputField>() != null);
				if (field == null) Console.WriteLine("error: no active input field " + words[0]);
				else field.GetComponent<InputField>().text = rest.Substring(words[0].Length).Trim();
				break;
			case "touch": Input.HostTouchDown(Point(words)); EngineHost.Frame(); break;
			case "drag": Input.HostTouchMove(Point(words)); EngineHost.Frame(); break;
			case "release": Input.HostTouchUp(); EngineHost.Frame(); break;
			case "screen":
				foreach (GameObject g in EngineHost.AllObjects().Where(g => g.activeInHierarchy))
				{
					string text = g.GetComponent<Text>() != null ? g.GetComponent<Text>().text : g.GetComponent<TextMesh>() != null ? g.GetComponent<TextMesh>().text : null;
					if (!string.IsNullOrEmpty(text)) Console.WriteLine(Path(g) + ": " + text.Replace("\n", "\\n"));
				}
				break;
			case "show":
				GameObject shown = Find(rest, false, g => true);
				Console.WriteLine(shown == null ? "error: no object " + rest : Path(shown) + ": " + Show(shown));
				break;
			default: Console.WriteLine("error: unknown command " + command); break;
		}
	}

	// what a scene button wired to Type.Method does: calls it on the scene's component of that type
	static void Press(string target, string arg)
	{
		int dot = target.LastIndexOf('.');
		Type type = typeof(AppController).Assembly.GetType(target.Substring(0, dot));
		Component c = type == null ? null : EngineHost.AllObjects().Select(g => g.GetComponent(type)).FirstOrDefault(x => x != null);
		int n = arg == null ? 0 : 1;
		MethodInfo m = c == null ? null : type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Count(p => !p.IsOptional) <= n && x.GetParameters().Length >= n);
		if (m == null) { Console.WriteLine("error: nothing to press for " + target); return; }
		object[] args = m.GetParameters().Select((p, i) => i >= n ? p.DefaultValue
			: p.ParameterType == typeof(GameObject) ? Find(arg, false, g => true)
			: Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		object result = m.Invoke(c, args);
		if (result is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
	}

	static Vector2 Point(string[] words)
	{
		return new Vector2(float.Parse(words[0], CultureInfo.InvariantCulture), float.Parse(words[1], CultureInfo.InvariantCulture));
	}

	static GameObject Find(string name, bool activeOnly, Func<GameObject, bool> fits)
	{
		return EngineHost.AllObjects().FirstOrDefault(g => (!activeOnly || g.activeInHierarchy) && fits(g)
			&& (g.name == name || Path(g) == name || Path(g).EndsWith("/" + name)));
	}

	static string Path(GameObject g)
	{
		return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
	}

	static string Show(GameObject g)
	{
		string s = g.activeInHierarchy ? "active" : "inactive";
		foreach (Component c in g.GetComponents<Component>())
		{
			if (c is Text t) s += " text=\"" + t.text.Replace("\n", "\\n") + "\"";
			if (c is TextMesh tm) s += " text=\"" + tm.text + "\" color=" + Hex(tm.color);
			if (c is Graphic gr) s += " color=" + Hex(gr.color);
			if (c is Image i) s += " sprite=" + (i.sprite == null ? "none" : i.sprite.name) + " fill=" + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + (i.enabled ? "" : " disabled");
			if (c is Slider sl) s += " value=" + sl.value.ToString("0.##", CultureInfo.InvariantCulture);
			if (c is SpriteRenderer sr) s += " sprite=" + (sr.sprite == null ? "none" : "yes");
			if (c is Renderer r && !r.enabled) s += " disabled";
			if (c is Selectable se) s += " interactable=" + se.interactable.ToString().ToLower();
		}
		Vector3 scale = g.transform.localScale;
		if (scale.x != 1 || scale.y != 1 || scale.z != 1)
			s += " scale=" + string.Join(",", new[] { scale.x, scale.y, scale.z }.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture)));
		return s;
	}

	static string Hex(Color c)
	{
		return "#" + string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)Math.Round(Mathf.Clamp01(v) * 255)).ToString("X2")));
	}
}
