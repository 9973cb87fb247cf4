using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part of a run: loads a scene, steps the frame loop and carries out typed commands, one a line,
/// returning what the screen shows.
/// </summary>
public class Session
{
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	public Session(string scene, string prefsFile)
	{
		Host.Reset();
		if (prefsFile != null)
			PlayerPrefs.FilePath = prefsFile;
		Scenes.Register();
		SceneManager.LoadScene(scene);
		// The first frame runs the scene's Start methods.
		Host.Frame(1f / 60f);
	}

	public string Execute(string line)
	{
		var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return string.Empty;
		switch (words[0])
		{
			case "click":
				Host.Click(Find(words[1]));
				return string.Empty;
			case "drag":
				var target = Find(words[1]);
				var delta = new Vector2(Number(words[2]), Number(words[3]));
				Host.BeginDrag(target);
				Host.Drag(target, delta);
				return string.Empty;
			case "release":
				Host.EndDrag(Find(words[1]));
				return string.Empty;
			case "wait":
				Host.Run(Number(words[1]));
				return string.Empty;
			case "fps":
				Application.targetFrameRate = (int)Number(words[1]);
				return string.Empty;
			case "screen":
				return Screen();
			case "inspect":
				return Inspect(Find(words[1]));
			case "menu":
				return Menu(Find(words[1]), line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim());
			case "call":
				return Call(words);
			case "quit":
				Host.Quit();
				return string.Empty;
		}
		return "unknown command: " + words[0] + "\n";
	}

	static float Number(string word)
	{
		return float.Parse(word, Invariant);
	}

	/// <summary>
	/// An active object of that name is preferred; inactive ones are found too, for inspect. A path
	/// "Parent/Child" picks a child of a named object.
	/// </summary>
	public static GameObject Find(string name)
	{
		var path = name.Split('/');
		if (path.Length > 1)
		{
			var transform = Find(path[0]).transform;
			for (int i = 1; i < path.Length && transform != null; i++)
				transform = transform.Find(path[i]);
			if (transform == null)
				throw new ArgumentException("no object at " + name);
			return transform.gameObject;
		}
		GameObject found = null;
		foreach (var go in Host.Objects)
		{
			if (go.name == name && (found == null || go.activeInHierarchy))
				found = go;
		}
		if (found == null)
			throw new ArgumentException("no object named " + name);
		return found;
	}

	/// <summary>
	/// The texts that are shown: active Text components with something written in them.
	/// </summary>
	public static string Screen()
	{
		var result = new StringBuilder();
		foreach (var go in Host.Objects)
		{
			var text = go.GetComponent<Text>();
			if (text != null && go.activeInHierarchy && !string.IsNullOrEmpty(text.text))
				result.Append(go.name).Append(": ").Append(text.text).Append('\n');
		}
		return result.ToString();
	}

	public static string Inspect(GameObject go)
	{
		var result = new StringBuilder();
		result.Append(go.name).Append(go.activeInHierarchy ? " (active)" : " (inactive)")
			.Append(" position ").Append(go.transform.position).Append(" rotation ").Append(go.transform.eulerAngles).Append('\n');
		foreach (var component in go.GetComponents<Component>())
		{
			if (!(component is Transform))
				result.Append("  ").Append(component.GetType().Name).Append(':').Append(Members(component, typeof(Component))).Append('\n');
		}
		return result.ToString();
	}

	/// <summary>
	/// The public fields and properties of simple types, declared below the given base type; an
	/// asset such as a material is shown with its own.
	/// </summary>
	static string Members(object target, Type stop)
	{
		var result = new StringBuilder();
		for (var type = target.GetType(); type != stop && type != typeof(MonoBehaviour) && type != typeof(Behaviour); type = type.BaseType)
		{
			foreach (var member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				object value;
				if (member is FieldInfo)
					value = ((FieldInfo)member).GetValue(target);
				else if (member is PropertyInfo && ((PropertyInfo)member).GetIndexParameters().Length == 0)
					value = Read((PropertyInfo)member, target);
				else
					continue;
				if (value is string || (value != null && (value is IList || value.GetType().IsPrimitive || value.GetType().IsEnum || value.GetType().Namespace == "UnityEngine")))
					result.Append(' ').Append(member.Name).Append('=').Append(Format(value));
			}
		}
		return result.ToString();
	}

	static object Read(PropertyInfo property, object target)
	{
		try
		{
			return property.GetValue(target);
		}
		catch (TargetInvocationException)
		{
			return null;
		}
	}

	static string Format(object value)
	{
		if (value == null)
			return "null";
		if (value is IList)
		{
			var items = new StringBuilder("[");
			foreach (var item in (IList)value)
				items.Append(items.Length > 1 ? ", " : string.Empty).Append(Format(item));
			return items.Append(']').ToString();
		}
		var obj = value as UnityEngine.Object;
		if (obj is Component || obj is GameObject)
			return obj ? obj.name : "null";
		if (obj != null)
			return obj.name + "{" + Members(obj, typeof(UnityEngine.Object)).Trim() + "}";
		return value is IFormattable ? ((IFormattable)value).ToString(null, Invariant) : value.ToString();
	}

	static string Menu(GameObject go, string item)
	{
		foreach (var component in go.GetComponents<MonoBehaviour>())
		{
			foreach (var method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var menu = method.GetCustomAttribute<ContextMenu>();
				if (menu != null && menu.menuItem == item)
				{
					method.Invoke(component, null);
					return string.Empty;
				}
			}
		}
		return "no menu item " + item + "\n";
	}

	/// <summary>
	/// call Object.Component.Method args... (Component may be GameObject), or call Type.Method args...
	/// for a static method; the arguments are converted to the parameter types (optional ones may be
	/// left out), and a returned value is printed. A property's value is printed the same way.
	/// </summary>
	static string Call(string[] words)
	{
		var parts = words[1].Split('.');
		object target = null;
		var type = typeof(Session).Assembly.GetType(parts[0]) ?? typeof(GameOverWindow).Assembly.GetType(parts[0]);
		if (parts.Length == 3)
		{
			target = parts[1] == "GameObject" ? Find(parts[0]) : null;
			foreach (var component in Find(parts[0]).GetComponents<Component>())
			{
				if (component.GetType().Name == parts[1])
					target = component;
			}
			type = target.GetType();
		}
		var name = parts[parts.Length - 1];
		foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance))
		{
			var parameters = method.GetParameters();
			if (method.Name != name || parameters.Length < words.Length - 2 || method.IsStatic != (target == null))
				continue;
			var args = new object[parameters.Length];
			try
			{
				for (int i = 0; i < args.Length; i++)
					args[i] = i < words.Length - 2 ? Convert(words[i + 2], parameters[i].ParameterType) : parameters[i].DefaultValue;
			}
			catch (Exception)
			{
				continue;
			}
			if (Array.IndexOf(args, DBNull.Value) >= 0)
				continue;
			var result = method.Invoke(target, args);
			return result == null ? string.Empty : Format(result) + "\n";
		}
		var property = type.GetProperty(name);
		if (property != null && words.Length == 2)
			return Format(property.GetValue(target)) + "\n";
		return "no method " + words[1] + "\n";
	}

	/// <summary>
	/// A vector is written "x,y,z".
	/// </summary>
	static object Convert(string word, Type type)
	{
		if (type == typeof(Vector3))
		{
			var xyz = word.Split(',');
			return new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2]));
		}
		if (type.IsEnum)
			return Enum.Parse(type, word);
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			var go = Find(word);
			return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
		}
		if (typeof(Delegate).IsAssignableFrom(type))
			return word == "null" ? null : Delegate.CreateDelegate(type, typeof(Session).GetMethod("Log", BindingFlags.Static | BindingFlags.NonPublic));
		return System.Convert.ChangeType(word.Replace('_', ' '), type, Invariant);
	}

	static void Log()
	{
		Debug.Log("button pressed");
	}
}
