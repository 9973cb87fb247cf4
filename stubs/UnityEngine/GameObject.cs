// Stand-in for UnityEngine.GameObject (Unity engine): active state, layer and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The constructor puts the transform first in the component list, which the transform property
	/// relies on; activation changes and added components are reported to the host, and lookups
	/// walk the list in order, children depth first.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroyOnLoad;
		internal bool _asset;

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		/// <summary>
		/// Listing typeof(RectTransform) gives the object a RectTransform instead of a Transform, as UI
		/// objects have.
		/// </summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			var transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform._gameObject = this;
			_components.Add(transform);
			Host.Register(this);
			foreach (var type in components)
			{
				if (type != typeof(RectTransform))
					AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return (Transform)_components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any value is stored here; Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
				return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			Host.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component._gameObject = this;
			_components.Add(component);
			Host.ComponentAdded(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (var component in _components)
			{
				if (type.IsInstanceOfType(component))
					return component;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			foreach (var component in _components)
			{
				if (component is T)
					result.Add((T)(object)component);
			}
			return result.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var result = new List<T>();
			Collect(this, includeInactive, result);
			return result.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (var component in go._components)
			{
				if (component is T)
					result.Add((T)(object)component);
			}
			for (int i = 0; i < go.transform.childCount; i++)
				Collect(go.transform.GetChild(i).gameObject, includeInactive, result);
		}
	}
}
