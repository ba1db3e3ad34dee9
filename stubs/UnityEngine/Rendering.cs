// Engine stand-in: camera, sprites, materials, text meshes, textures and the Java bridge. Nothing renders here.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	/// <summary>An orthographic camera looking along +z.</summary>
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		public float orthographicSize = 5;

		/// <summary>
		/// Picks the first enabled camera on an active object whatever its tag; Unity's Camera.main
		/// looks for one tagged MainCamera.
		/// </summary>
		public static Camera main => all.FirstOrDefault(c => !c.destroyed && c.isEnabled && c.gameObject.activeInHierarchy);
		public float aspect => (float)Screen.width / Screen.height;
		float UnitsPerPixel => orthographicSize * 2 / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(
			transform.position.x + (p.x - Screen.width / 2f) * UnitsPerPixel,
			transform.position.y + (p.y - Screen.height / 2f) * UnitsPerPixel,
			transform.position.z + p.z);

		public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(
			(p.x - transform.position.x) / UnitsPerPixel + Screen.width / 2f,
			(p.y - transform.position.y) / UnitsPerPixel + Screen.height / 2f,
			p.z - transform.position.z);
	}

	public class Sprite : Object { }
	public class Shader : Object { }
	public class Material : Object { public Shader shader; }

	/// <summary>Draws its sprite one world unit across at its transform's scale.</summary>
	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		public TextureFormat format { get; }
		public int mipmapCount { get; }
		readonly Color32[] pixels;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
			mipmapCount = mipChain ? (int)Math.Log2(Math.Max(width, height)) + 1 : 1;
			pixels = new Color32[width * height];
		}

		/// <summary>Nothing renders here, so the screen's pixels are blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++)
					pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
		}

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw.Write(new[] { c.r, c.g, c.b }, 0, 3);
				}
			}
			MemoryStream data = new MemoryStream();
			using (ZLibStream z = new ZLibStream(data, CompressionLevel.Fastest, true)) raw.WriteTo(z);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i));
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			BigEndian(b, 8 + data.Length, ~crc);
			s.Write(b);
		}
	}

	/// <summary>The device's Java bridge: each call is logged with its arguments; a returned object stands for the value it names.</summary>
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (!(this is AndroidJavaClass)) Debug.Log($"Java: new {className}({string.Join(", ", args)})");
		}

		public override string ToString() => className;

		public void Call(string methodName, params object[] args) => Debug.Log($"Java: {className}.{methodName}({string.Join(", ", args)})");

		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return Value<T>(className + "." + methodName + "()");
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return Value<T>($"{className}.{methodName}({string.Join(", ", args)})");
		}

		public T GetStatic<T>(string fieldName) => Value<T>(className + "." + fieldName);

		static T Value<T>(string name)
		{
			if (typeof(T) == typeof(string)) return (T)(object)name;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaClass(name);
			// Other types, such as int or bool, come back as their default rather than as a value
			// from Java.
			return default;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
