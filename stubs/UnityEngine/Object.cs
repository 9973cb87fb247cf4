// Stand-in for UnityEngine.Object (Unity engine): identity, fake null after Destroy, Instantiate and lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroyed or null references compare equal to null and convert to false, as in Unity;
	/// Instantiate clones a hierarchy, then copies component fields, remapping references into the
	/// clone.
	/// </summary>
	public class Object
	{
		string _name;
		internal bool _destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o._destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y))
				return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Unity also appends the type in brackets.
			return name;
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, null);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original, null);
		}

		/// <summary>
		/// The clone keeps the original's local position, rotation and scale under the new parent.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		static Object Instantiate(Object original, Transform parent)
		{
			var component = original as Component;
			// Objects that are neither components nor game objects make this cast throw here,
			// whereas Unity clones any Object.
			var source = component != null ? component.gameObject : (GameObject)original;
			var map = new Dictionary<object, object>();
			Host.Construct(delegate
			{
				var clone = CloneHierarchy(source, map);
				clone.name = source.name + "(Clone)";
				if (parent != null)
					clone.transform.SetParent(parent, false);
				foreach (var pair in map)
				{
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map);
				}
			});
			return (Object)map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			clone.layer = source.layer;
			clone._activeSelf = source._activeSelf;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			if (source.transform is RectTransform)
				((RectTransform)clone.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (var component in source._components)
			{
				if (component is Transform)
					continue;
				map[component] = clone.AddComponent(component.GetType());
			}
			for (int i = 0; i < source.transform.childCount; i++)
				CloneHierarchy(source.transform.GetChild(i).gameObject, map).transform.SetParent(clone.transform, false);
			return clone;
		}

		/// <summary>
		/// Copies what Unity would serialize: public fields of game types, all state of the engine's own
		/// types; references into the cloned hierarchy are pointed at the clones.
		/// </summary>
		internal static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (var type = source.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields of game types are never copied here, though Unity copies
					// those marked SerializeField.
					if (field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || type.Assembly == typeof(Object).Assembly) || !IsSerializable(field.FieldType))
						continue;
					field.SetValue(target, CopyValue(field.GetValue(source), map));
				}
			}
		}

		static bool IsSerializable(Type type)
		{
			if (type.IsArray)
				return IsSerializable(type.GetElementType());
			if (type.IsGenericType)
				return type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(type.GetGenericArguments()[0]);
			return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			if (value is Array)
			{
				var array = (Array)((Array)value).Clone();
				for (int i = 0; i < array.Length; i++)
					array.SetValue(CopyValue(array.GetValue(i), map), i);
				return array;
			}
			if (value is IList)
			{
				var list = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			var copy = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, copy, map);
			return copy;
		}

		/// <summary>
		/// Destruction happens at the end of the frame, as in Unity.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Host.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var component = target as Component;
			var go = component != null ? component.gameObject : (GameObject)target;
			// The root is marked here; Unity only warns when the target is not a root object.
			go.transform.root.gameObject._dontDestroyOnLoad = true;
		}

		/// <summary>
		/// Finds a component on an active object of the scene; inactive objects are not searched.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in Host.Objects)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (var component in go._components)
				{
					if (component is T)
						return (T)(Object)component;
				}
			}
			return null;
		}
	}
}
