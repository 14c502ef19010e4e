// A plain stand-in for the Unity engine: resources, materials, the screen and the application, as the game calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {

	public class Texture : Object {
	}

	public class Texture2D : Texture {
	}

	public class Sprite : Object {
		/// <summary>
		/// This stub ignores every argument and returns an empty sprite; Unity builds one from the
		/// given texture region.
		/// </summary>
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite();
		}
	}

	public class Material : Object {
		public Texture mainTexture;
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetColor (string name, Color value) {
			values[name] = value;
		}

		public Color GetColor (string name) {
			return (Color)values[name];
		}

		public void SetFloat (string name, float value) {
			values[name] = value;
		}

		public float GetFloat (string name) {
			return (float)values[name];
		}
	}

	public class MeshRenderer : Component {
		public Material material = new Material();

		/// <summary>
		/// Each copy gets a material of its own.
		/// </summary>
		internal override Component Copy () {
			MeshRenderer copy = (MeshRenderer)base.Copy();
			copy.material = new Material();
			return copy;
		}
	}

	public static class RenderSettings {
		public static Material skybox = new Material();
	}

	public class ResourceRequest {
		public Object asset;
		public bool isDone = true;
		public float progress = 1f;
	}

	/// <summary>
	/// Loads from the folder Resources beside the program, where name.png is the texture name.
	/// </summary>
	public static class Resources {
		public static ResourceRequest LoadAsync (string path) {
			bool ships = File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png"));
			// Done at once here, with a named texture holding no pixels; Unity may take frames and
			// loads the real image.
			return new ResourceRequest { asset = ships ? new Texture2D { name = path } : null };
		}
	}

	public static class Screen {
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; private set; }

		public static void SetResolution (int width, int height, bool fullscreen) {
			// Applied at once here; Unity changes the resolution only after the current frame.
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}

	public static class Application {
		private static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Memory");

		/// <summary>
		/// Created when missing; a test sets its own.
		/// </summary>
		public static string persistentDataPath {
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			// Settable only in this stub; Unity's path is read-only.
			set { dataPath = value; }
		}

		public static void Quit () {
			PlayerLoop.quit = true;
		}

		/// <summary>
		/// Stands in for the renderer: writes a blank PNG of the screen's size.
		/// </summary>
		public static void CaptureScreenshot (string filename) {
			byte[] pixels = new byte[Screen.height * (1 + (Screen.width + 7) / 8)];
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Fastest)) {
				zlib.Write(pixels);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, Screen.width);
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), Screen.height);
			header[8] = 1;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			File.WriteAllBytes(filename, png.ToArray());
		}

		static void WriteChunk (Stream png, string type, byte[] data) {
			byte[] chunk = new byte[data.Length + 12];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
			System.Text.Encoding.ASCII.GetBytes(type).CopyTo(chunk, 4);
			data.CopyTo(chunk, 8);
			uint crc = uint.MaxValue;
			for (int i = 4; i < chunk.Length - 4; i++) {
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++) {
					crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
				}
			}
			System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(chunk.Length - 4), ~crc);
			png.Write(chunk);
		}
	}
}
