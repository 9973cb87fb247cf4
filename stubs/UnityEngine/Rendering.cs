// Stand-in for the rendering types of UnityEngine (Unity engine): cameras, materials, renderers, particles, animation and gizmos as plain state; nothing is drawn.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float farClipPlane { get; set; } = 1000f;
	}

	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
	}

	public sealed class Sprite : Object
	{
	}

	public class Material : Object
	{
		/// <summary>
		/// A blank placeholder material.
		/// </summary>
		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
		}

		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial { get; set; }
		public bool enabled { get; set; } = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
	}

	public sealed class ParticleSystem : Component
	{
		/// <summary>
		/// The main module's values live on the system, so a copy of the module writes through to it.
		/// </summary>
		public MinMaxCurve startSize = 1f;
		public MinMaxCurve startSpeed = 5f;

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public struct MainModule
		{
			readonly ParticleSystem _system;

			internal MainModule(ParticleSystem system)
			{
				_system = system;
			}

			public MinMaxCurve startSize
			{
				get { return _system.startSize; }
				set { _system.startSize = value; }
			}

			public MinMaxCurve startSpeed
			{
				get { return _system.startSpeed; }
				set { _system.startSpeed = value; }
			}
		}

		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}
	}

	/// <summary>
	/// Clips are not played here: Play does nothing.
	/// </summary>
	public sealed class Animation : Behaviour
	{
		public bool Play()
		{
			return true;
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		/// <summary>
		/// An empty curve; Instantiate and JsonUtility make curves through this one.
		/// </summary>
		public AnimationCurve() : this(new Keyframe[0])
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		/// <summary>
		/// Interpolates linearly between the keys (given in time order); before the first key and after
		/// the last the curve keeps their values. An empty curve gives 0.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					var a = keys[i - 1];
					var b = keys[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	/// <summary>
	/// There is no renderer and no editor here, so gizmos draw nothing; only the colour is kept.
	/// </summary>
	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	/// <summary>
	/// Only declared as the type of a field; no touch input is read through it.
	/// </summary>
	public struct Touch
	{
	}
}
