// Stand-in for Unity's built-in components and assets (Unity is a host engine that is not
// rebuilt): physics bodies and sphere colliders, cameras, lights, terrain, audio, materials and
// textures hold the values the game sets; nothing is drawn or played.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f;
	}

	// A sphere of `radius` around the object's position is enough for the game's contacts.
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public float radius = 1f;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}
	public class WheelCollider : Collider { }

	public class Collision
	{
		public Collision(Collider other) { collider = other; }
		public Collider collider { get; private set; }
		public GameObject gameObject { get { var rb = collider.attachedRigidbody; return (object)rb != null ? rb.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, farClipPlane = 1000f, orthographicSize = 5f;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		public static Camera main
		{
			get { return Engine.Live().OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
		}
		/// <summary>
		/// Draws nothing and leaves any targetTexture as it was, unlike Unity, where Render draws
		/// the camera's view into it.
		/// </summary>
		public void Render() { }
	}

	public class Terrain : Behaviour
	{
		public bool drawTreesAndFoliage = true;
		public float heightmapPixelError = 5f, basemapDistance = 1000f;
	}

	public class Light : Behaviour { }
	public class ReflectionProbe : Behaviour { }
	public class LightProbeGroup : Behaviour { }
	public class Canvas : Behaviour { }
	public class Renderer : Component { public bool enabled = true; }
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, even after a non-looping clip would have ended, unlike
		/// Unity, where it turns false once such a clip finishes.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader, unlike Unity, which returns null for a shader it can't
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		/// <summary>
		/// The value is dropped, unlike Unity, which stores it on the material.
		/// </summary>
		public void SetFloat(string property, float value) { }
	}

	public class Sprite : Object { }
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
		/// <summary>
		/// Copies nothing, unlike Unity, which reads the pixels from the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		// Nothing is drawn, so the picture is blank: a black RGB image of the texture's size.
		public byte[] EncodeToPNG()
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new MemoryStream();
			Big(header, width); Big(header, height);
			header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", header.ToArray());
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Big(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }

		static void Chunk(Stream s, string type, byte[] data)
		{
			Big(s, data.Length);
			var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(body, 0, body.Length);
			uint crc = 0xffffffff;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			Big(s, (int)~crc);
		}
	}

	public static class Graphics
	{
		public static Rendering.GraphicsTier activeTier = Rendering.GraphicsTier.Tier2;
	}
}

namespace UnityEngine.Rendering
{
	public enum GraphicsTier { Tier1, Tier2, Tier3 }
}

namespace UnityEngine.AI
{
	public class NavMeshPath { }
}
