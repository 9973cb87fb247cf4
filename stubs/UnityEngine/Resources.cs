// Stand-in for UnityEngine.ScriptableObject and Resources (Unity engine): prefabs registered by the host, data assets read from Resources/<path>.json.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		/// <summary>
		/// Host side: makes an asset loadable by its path and by its name.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			_assets[path] = asset;
			_assets[Path.GetFileName(path)] = asset;
		}

		public static Object Load(string path)
		{
			Object asset;
			return _assets.TryGetValue(path, out asset) ? asset : null;
		}

		/// <summary>
		/// A ScriptableObject not registered is read once from Resources/&lt;path&gt;.json beside the
		/// program and kept, so every load returns the same asset.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			if (!_assets.TryGetValue(path, out asset) && typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
			{
				var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				if (!File.Exists(file))
					return null;
				asset = (Object)Activator.CreateInstance(typeof(T), true);
				asset.name = Path.GetFileName(path);
				JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
				_assets[path] = asset;
			}
			return asset as T;
		}

		/// <summary>
		/// Resolves a reference written as a name in data: a registered asset, or else a blank
		/// placeholder of art or sound with that name. An unknown prefab stays null.
		/// </summary>
		internal static Object Find(string name, Type type)
		{
			Object asset;
			if (_assets.TryGetValue(name, out asset) && type.IsInstanceOfType(asset))
				return asset;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				return null;
			asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			_assets[name] = asset;
			return asset;
		}
	}
}
