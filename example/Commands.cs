/*
 * Turns one typed line into an action on the running scene and answers with a short line of text.
 * Run splits the line, Do picks the command, and every command except wait and show is followed by
 * two engine frames; any exception becomes an "error:" line instead of escaping. Objects are named
 * by slash paths: Find walks every root depth-first, and PathOf and Index write the same "Name[i]"
 * form that Matches reads, so a path printed by show can be typed back. Describe and ShowTree turn
 * the canvas into an indented tree, and Hold compares two Snapshots to report what changed during
 * a press.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The typed commands that stand in for the screen and the touch: one a line, each answered with a short result.
public static class Commands
{
	/// <summary>
	/// The frame step given to every Engine.Advance call here; Run's trailing advance is 2 * 0.05 =
	/// 0.1 s.
	/// </summary>
	public const float FrameTime = 0.05f;
	/// <summary>
	/// Set only by quit, so that Run does not advance the engine after Engine.Quit; Run clears it
	/// before each command.
	/// </summary>
	public static bool Quitting { get; private set; }

	public const string Help =
		"wait <seconds> | click <path> | call <path> <Component> <Method> [args] | type <path> <text> |\n" +
		"hold <path> <seconds> | tap <path>|monster | show [path] | quit";

	public static string Run(string line)
	{
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps
		// left by runs of blanks, so "click   A" gives two words.
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return null;
		Quitting = false;
		string cmd = words[0].ToLowerInvariant();
		try
		{
			// Do also gets the whole trimmed line, because type takes its text from it with the
			// inner spacing kept.
			string result = Do(cmd, words, line.Trim());
			// The reply was already built, so these two frames only let the touch's effects settle
			// before the next command; a thrown command skips them.
			if (!Quitting && cmd != "wait" && cmd != "show")
				Engine.Advance(2 * FrameTime, FrameTime);
			return result;
		}
		catch (Exception e)
		{
			// MethodInfo.Invoke wraps the called method's exception, so the inner one is reported
			// to show the real cause.
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			return "error: " + e.GetType().Name + ": " + e.Message;
		}
	}

	/// <summary>
	/// The switch uses the lower-cased word, but w keeps the words as typed, so paths and text keep
	/// their case.
	/// </summary>
	static string Do(string cmd, string[] w, string line)
	{
		switch (cmd)
		{
			case "wait":
				// Need counts the command word too: 2 means one argument.
				Need(w, 2);
				float seconds = ParseFloat(w[1]);
				Engine.Advance(seconds, FrameTime);
				// wait replies with the status line only, without the newline Status ends with.
				return Status().TrimEnd('\n');
			case "click":
				Need(w, 2);
				return Click(Find(w[1], true));
			case "call":
				Need(w, 4);
				// call allows inactive objects, so a method such as SetActive can switch one back
				// on; each further word is one argument, so a string argument cannot contain
				// blanks.
				return Call(Find(w[1], false), w[2], w[3], w.Skip(4).ToArray());
			case "type":
				Need(w, 2);
				// type needs only the path; with no text, Rest returns "" and the field is
				// emptied.
				return Type(Find(w[1], true), Rest(line, 2));
			case "hold":
				Need(w, 3);
				return Hold(Find(w[1], true), ParseFloat(w[2]));
			case "tap":
				Need(w, 2);
				return Tap(w[1]);
			case "show":
				return Show(w.Length > 1 ? w[1] : null);
			case "quit":
				Quitting = true;
				Engine.Quit();
				return "bye";
			case "help":
				return Help;
			default:
				throw new ArgumentException("unknown command '" + cmd + "'; commands: " + Help);
		}
	}

	/// <summary>
	/// w.Length includes the command word, so hold's Need(w, 3) asks for a path and a time.
	/// </summary>
	static void Need(string[] w, int count)
	{
		if (w.Length < count)
			throw new ArgumentException("too few arguments; commands: " + Help);
	}

	// the text after the first n words of the line, as typed
	static string Rest(string line, int n)
	{
		// Each pass drops the leading blanks, then the first word and the one blank after it; for
		// "type  Name   a b" and n = 2, s ends as "  a b", and the final Trim gives "a b".
		string s = line;
		for (int i = 0; i < n; i++)
		{
			s = s.TrimStart();
			int sp = s.IndexOfAny(new[] { ' ', '\t' });
			s = sp < 0 ? "" : s.Substring(sp + 1);
		}
		return s.Trim();
	}

	static float ParseFloat(string s)
	{
		// The invariant culture makes "1.5" one and a half on any machine; text that is not a
		// number throws, and Run reports that.
		return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	// ---- finding objects by path ----

	static IEnumerable<GameObject> All(GameObject go)
	{
		// Depth-first with the parent before its children in sibling order; inactive objects are
		// included, because the walk follows transforms.
		yield return go;
		for (int i = 0; i < go.transform.childCount; i++)
			foreach (GameObject c in All(go.transform.GetChild(i).gameObject))
				yield return c;
	}

	/// <summary>
	/// Builds the path from the object up to its root, adding [i] wherever siblings share a name; a
	/// second child "Row" under Canvas/List gives "Canvas/List/Row[1]", and Find reads that path
	/// back.
	/// </summary>
	public static string PathOf(GameObject go)
	{
		string path = go.name + Index(go);
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			path = t.gameObject.name + Index(t.gameObject) + "/" + path;
		return path;
	}

	// A full path from a root ("Canvas/MenuGroup/PlayerMenu"), or the tail of one ("PlayerMenu/Tip", "StartButton");
	// "Name[2]" is the third of the children that share that name.
	public static GameObject Find(string path, bool activeOnly)
	{
		// Outer slashes are trimmed, so "/Canvas/X/" means "Canvas/X".
		string[] pattern = path.Trim('/').Split('/');
		List<GameObject> found = new List<GameObject>();
		foreach (GameObject root in Engine.Roots.ToList())
			foreach (GameObject go in All(root))
				if (Matches(go, pattern))
					found.Add(go);
		// Matches are ranked: first an active one whose root carries the first segment's name,
		// which is what a full path finds; then the first active one in walk order, which is what
		// a tail path finds.
		GameObject hit = found.FirstOrDefault(g => g.activeInHierarchy && g.transform.root.gameObject.name == pattern[0])
			?? found.FirstOrDefault(g => g.activeInHierarchy);
		// Inactive matches count only when activeOnly is false, and then the first one in walk
		// order is taken.
		if (hit == null && !activeOnly)
			hit = found.FirstOrDefault();
		if (hit == null)
			throw new ArgumentException("no " + (activeOnly && found.Count > 0 ? "active " : "") + "object at '" + path + "'");
		return hit;
	}

	static bool Matches(GameObject go, string[] pattern)
	{
		Transform t = go.transform;
		// The pattern is compared right to left against the object and its ancestors, so k
		// segments must match the last k steps of its path; if the ancestors run out first, there
		// is no match.
		for (int i = pattern.Length - 1; i >= 0; i--, t = t.parent)
		{
			if (t == null)
				return false;
			string name = pattern[i];
			int index = -1;
			// A segment "Row[2]" is split into the name "Row" and the index 2; without a bracket
			// suffix, index stays -1 and any same-named sibling matches.
			int open = name.LastIndexOf('[');
			if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out index))
				name = name.Substring(0, open);
			if (t.gameObject.name != name || (index >= 0 && SameNameIndex(t) != index))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Counts the earlier siblings with the same name, so with children A, B, A the second A gets
	/// 1; a root gets 0.
	/// </summary>
	static int SameNameIndex(Transform t)
	{
		if (t.parent == null)
			return 0;
		int index = 0;
		for (int i = 0; i < t.parent.childCount; i++)
		{
			Transform c = t.parent.GetChild(i);
			if (c == t)
				return index;
			if (c.gameObject.name == t.gameObject.name)
				index++;
		}
		return index;
	}

	// ---- the touches ----

	static string Click(GameObject go)
	{
		// When an object has both a Button and a Toggle, the Button wins.
		Button button = go.GetComponent<Button>();
		if (button != null)
		{
			// A disabled control is reported rather than thrown, so it reads as a normal answer.
			if (!button.interactable || !button.enabled)
				return PathOf(go) + ": not interactable";
			// a tap: the press and the release, then the click
			Engine.PointerDown(go);
			Engine.PointerUp(go);
			// The click listeners are called directly here, after the pointer events.
			button.onClick.Invoke();
			return "clicked " + PathOf(go);
		}
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle != null)
		{
			if (!toggle.interactable || !toggle.enabled)
				return PathOf(go) + ": not interactable";
			// As in Unity, a toggle of a group (switching off not allowed) stays on when clicked again.
			if (!(toggle.isOn && toggle.group != null))
				toggle.isOn = !toggle.isOn;
			return PathOf(go) + " " + (toggle.isOn ? "on" : "off");
		}
		throw new ArgumentException(PathOf(go) + " has no Button or Toggle");
	}

	static string Call(GameObject go, string componentName, string methodName, string[] args)
	{
		// "GameObject" names the object itself, as a persistent call to GameObject.SetActive does
		object component = componentName == "GameObject" ? go : go.GetComponents<Component>().FirstOrDefault(c => c != null && c.GetType().Name == componentName);
		if (component == null)
			throw new ArgumentException(PathOf(go) + " has no " + componentName);
		// Takes the first public instance method with this name whose required parameters number
		// at most the given arguments and whose total is at least that; for one argument, Foo(int
		// a, bool b = false) fits.
		MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
		if (method == null)
			throw new ArgumentException(componentName + " has no public " + methodName + " taking " + args.Length + " argument(s)");
		ParameterInfo[] ps = method.GetParameters();
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
		object result = method.Invoke(component, values);
		return "called " + componentName + "." + methodName + (method.ReturnType == typeof(void) ? "" : " -> " + result);
	}

	/// <summary>
	/// Enums parse by name ignoring case; any other non-string type goes through bool.Parse or
	/// ChangeType with the invariant culture, and text that fails to convert throws for Run to
	/// report.
	/// </summary>
	static object Convert(string s, Type t)
	{
		if (t == typeof(string))
			return s;
		if (t.IsEnum)
			return Enum.Parse(t, s, true);
		if (t == typeof(bool))
			return bool.Parse(s);
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	static string Type(GameObject go, string text)
	{
		InputField field = go.GetComponent<InputField>();
		if (field == null)
			throw new ArgumentException(PathOf(go) + " has no InputField");
		// The text is set first and onEndEdit is raised by hand, as ending an edit would; the
		// reply reads field.text back, after the listeners have run.
		field.text = text;
		field.onEndEdit.Invoke(text);
		return PathOf(go) + " = \"" + field.text + "\"";
	}

	// press, keep holding for the given time, release; prints the parts of the screen that came up or changed while
	// it was held (gauges that move by themselves aside), one part for each child of the canvas
	static string Hold(GameObject go, float seconds)
	{
		// The canvas before the press, compared below with the canvas after the hold time has
		// passed.
		Dictionary<GameObject, string> before = Snapshot();
		Engine.PointerDown(go);
		Engine.Advance(seconds, FrameTime);
		Dictionary<Transform, GameObject> parts = new Dictionary<Transform, GameObject>();
		List<Transform> order = new List<Transform>();
		// Each object that is new or whose description changed is folded into its part, the
		// ancestor just under the root. A part prints the common ancestor of its changes, so
		// changes in Canvas/Tip/Name and Canvas/Tip/Damage print Canvas/Tip once.
		foreach (KeyValuePair<GameObject, string> shown in Snapshot())
		{
			string was;
			if (before.TryGetValue(shown.Key, out was) && was == shown.Value)
				continue;
			Transform part = shown.Key.transform;
			while (part.parent != null && part.parent.parent != null)
				part = part.parent;
			GameObject common;
			// order keeps the parts in the order their first change was met.
			if (!parts.TryGetValue(part, out common))
				order.Add(part);
			parts[part] = common == null ? shown.Key : CommonParent(common, shown.Key);
		}
		StringBuilder sb = new StringBuilder();
		foreach (Transform part in order)
			ShowTree(parts[part], 1, sb, false);
		Engine.PointerUp(go);
		// Released over the same button, the press is also its click, as in Unity.
		Button button = go.GetComponent<Button>();
		// The click is skipped if the button became non-interactable or went inactive while it was
		// held.
		if (button != null && button.interactable && go.activeInHierarchy)
			button.onClick.Invoke();
		return "held " + PathOf(go) + " " + seconds.ToString(CultureInfo.InvariantCulture) + "s" + (sb.Length > 0 ? "; while held:\n" + sb.ToString().TrimEnd('\n') : "");
	}

	static Dictionary<GameObject, string> Snapshot()
	{
		Dictionary<GameObject, string> shown = new Dictionary<GameObject, string>();
		// Only roots with a CanvasScaler count as the screen. A Slider maps to "", so a gauge that
		// moves is no change, but a slider that appears still counts, because it was absent
		// before.
		foreach (GameObject root in Engine.Roots.ToList())
			if (root.GetComponent<CanvasScaler>() != null)
				foreach (GameObject go in All(root))
					if (go.activeInHierarchy)
						shown[go] = go.GetComponent<Slider>() != null ? "" : Describe(go);
		return shown;
	}

	/// <summary>
	/// Collects a's chain up to the root and returns the first of b's chain found in it; if the two
	/// have no object in common, a is returned.
	/// </summary>
	static GameObject CommonParent(GameObject a, GameObject b)
	{
		HashSet<Transform> up = new HashSet<Transform>();
		for (Transform t = a.transform; t != null; t = t.parent)
			up.Add(t);
		for (Transform t = b.transform; t != null; t = t.parent)
			if (up.Contains(t))
				return t.gameObject;
		return a;
	}

	static string Tap(string target)
	{
		GameObject go;
		// "monster" is a keyword, so an object of that name needs a longer path.
		if (target == "monster")
		{
			Monster m = FirstMonster();
			if (m == null)
				return "no live monster on floor " + InfoCenter.instance._playerInfo._currentTowerLevel;
			go = m.gameObject;
			Engine.Tap(go);
			// hp is read after the tap; at zero or below the kill is reported with the gold now
			// held.
			return "tapped " + PathOf(go) + (m._hp > 0 ? " hp " + m._hp + "/" + m._maxHp : " - killed, gold " + InfoCenter.instance._playerInfo._money);
		}
		go = Find(target, true);
		Engine.Tap(go);
		return "tapped " + PathOf(go);
	}

	public static Monster FirstMonster()
	{
		// Without a TowerManager there is no floor to search, so null is returned; otherwise the
		// first active monster of the current floor with hp above 0.
		if (TowerManager.instance == null)
			return null;
		Level level = TowerManager.instance.GetLevel(InfoCenter.instance._playerInfo._currentTowerLevel);
		foreach (Monster m in level.GetAllMonsters())
			if (m != null && m.gameObject.activeInHierarchy && m._hp > 0)
				return m;
		return null;
	}

	// ---- what the screen shows ----

	public static string Show(string path)
	{
		StringBuilder sb = new StringBuilder();
		// With no path, the status line and every active canvas root are printed; with a path, an
		// inactive object is found as well and is shown expanded.
		if (path == null)
		{
			sb.Append(Status());
			foreach (GameObject root in Engine.Roots.ToList())
				if (root.activeInHierarchy && root.GetComponent<CanvasScaler>() != null)
					ShowTree(root, 0, sb, false);
		}
		else
		{
			GameObject go = Find(path, false);
			ShowTree(go, 0, sb, !go.activeInHierarchy);
		}
		return sb.ToString().TrimEnd('\n');
	}

	static string Status()
	{
		// Until InfoCenter has loaded, the status gives only the time.
		if (InfoCenter.instance == null || !InfoCenter.instance._loaded)
			return "[t=" + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + "s]\n";
		PlayerInfo p = InfoCenter.instance._playerInfo;
		string s = "[gold " + p._money + ", diamonds " + p._diamond + ", floor " + p._currentTowerLevel;
		if (TowerManager.instance != null)
		{
			s += ", heroes out " + UnityEngine.Object.FindObjectsOfType<Hero>().Length;
			Monster m = FirstMonster();
			if (m != null)
				s += ", first monster hp " + m._hp + "/" + m._maxHp;
			// Each LevelKey found adds the path to tap for it.
			foreach (LevelKey key in UnityEngine.Object.FindObjectsOfType<LevelKey>())
				s += ", a key: tap " + PathOf(key.gameObject);
		}
		return s + ", t=" + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + "s]\n";
	}

	// inactive objects show as one "(off)" line, unless the shown path itself is inactive
	static void ShowTree(GameObject go, int depth, StringBuilder sb, bool all)
	{
		string indent = new string(' ', depth * 2);
		// An inactive descendant collapses to one "(off)" line; the object asked for, at depth 0,
		// is always expanded.
		if (!go.activeSelf && !all && depth > 0)
		{
			sb.Append(indent).Append(go.name).Append(Index(go)).Append(" (off)\n");
			return;
		}
		sb.Append(indent).Append(go.name).Append(Index(go)).Append(Describe(go)).Append(go.activeSelf ? "" : " (off)").Append('\n');
		// An input field's children are not listed, because its own line already shows its text.
		if (go.GetComponent<InputField>() != null)
			return;
		for (int i = 0; i < go.transform.childCount; i++)
			ShowTree(go.transform.GetChild(i).gameObject, depth + 1, sb, all);
	}

	// "[i]" after a name that siblings share, as paths take it
	static string Index(GameObject go)
	{
		Transform p = go.transform.parent;
		if (p == null)
			return "";
		int same = 0;
		for (int i = 0; i < p.childCount; i++)
			if (p.GetChild(i).gameObject.name == go.name)
				same++;
		// [i] appears only when at least two siblings share the name, matching how Matches reads
		// it.
		return same > 1 ? "[" + SameNameIndex(go.transform) + "]" : "";
	}

	/// <summary>
	/// Each component present adds its fragment in a fixed order; a disabled button with sprite
	/// "btn" gives " &lt;btn&gt; (button, disabled)".
	/// </summary>
	static string Describe(GameObject go)
	{
		StringBuilder d = new StringBuilder();
		InputField input = go.GetComponent<InputField>();
		Text text = go.GetComponent<Text>();
		if (input != null)
			d.Append(" [input \"").Append(input.text).Append("\"]");
		else if (text != null && !string.IsNullOrEmpty(text.text))
			d.Append(" \"").Append(text.text.Replace("\n", " | ")).Append('"');
		TextMesh mesh = go.GetComponent<TextMesh>();
		if (mesh != null && !string.IsNullOrEmpty(mesh.text))
			d.Append(" \"").Append(mesh.text).Append('"');
		Image image = go.GetComponent<Image>();
		if (image != null && image.sprite != null)
			d.Append(" <").Append(image.sprite.name).Append('>');
		Slider slider = go.GetComponent<Slider>();
		if (slider != null)
			d.Append(" [").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture)).Append(']');
		Button button = go.GetComponent<Button>();
		if (button != null)
			d.Append(button.interactable ? " (button)" : " (button, disabled)");
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle != null)
			d.Append(toggle.isOn ? " [x]" : " [ ]");
		Unit unit = go.GetComponent<Unit>();
		if (unit != null)
		{
			// The maximum is shown only when it is above zero, and the position is in world units
			// to one decimal.
			d.Append(" hp ").Append(unit._hp).Append(unit._maxHp > 0 ? "/" + unit._maxHp : "");
			d.Append(" at (").Append(go.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture)).Append(", ")
				.Append(go.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture)).Append(')');
		}
		return d.ToString();
	}
}
