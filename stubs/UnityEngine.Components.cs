// Stand-in for the Unity engine's built-in components and assets (UnityEngine): renderers,
// materials, light, audio, animator, rigidbody, camera, collider and canvas as plain state, no drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class Material : Object
	{
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		public void SetColor(string property, Color color) { properties[property] = color; }
		public Color GetColor(string property) { object v; return properties.TryGetValue(property, out v) ? (Color)v : Color.black; }
		public void SetTexture(string property, Texture texture) { properties[property] = texture; }
		public Texture GetTexture(string property) { object v; return properties.TryGetValue(property, out v) ? (Texture)v : null; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;

		/// <summary>The first read gives the renderer its own copy of its material.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = sharedMaterial ? new Material(sharedMaterial) : new Material();
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = false;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop, with or without a clip, whereas Unity clears it when a
		/// non-looping clip ends. playOnAwake is only stored, so nothing starts playing on Awake.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
	}

	public class Collider : Component { }

	public class Camera : Behaviour
	{
		/// <summary>
		/// This is a fixed diagonal matrix, not one built from field of view, aspect and clip
		/// planes as Unity's is.
		/// </summary>
		static readonly Matrix4x4 perspective = Matrix4x4.Scale(new Vector3(1.3f, 1.7f, -1));

		public Matrix4x4 projectionMatrix = perspective;

		public void ResetProjectionMatrix() { projectionMatrix = perspective; }
		public void ResetWorldToCameraMatrix() { }
	}

	public class Canvas : Behaviour, IRectLayout
	{
		public float scaleFactor = 1;
	}

	public class CanvasGroup : Component, IRectLayout
	{
		public float alpha = 1;
	}
}
