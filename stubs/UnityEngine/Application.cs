// Engine stand-in: the player's application (platform, levels, quitting, links, screenshots).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform { get { return Host.platform; } }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static bool isLoadingLevel { get; internal set; }

		/// <summary>The level loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.LoadLater(name); }
		public static void LoadLevel(int index) { Host.LoadLater(index); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Host.LoadAdditiveLater(name); }
		public static void Quit() { Host.quit = true; }

		/// <summary>
		/// Only records the link in Host.openedUrls and prints it, whereas Unity opens the link in
		/// the system's browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Host.openedUrls.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}

		/// <summary>Nothing is rendered, so the screenshot is a blank PNG of the screen's size.</summary>
		public static void CaptureScreenshot(string filename)
		{
			int w = Screen.width, h = Screen.height;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			using (var file = File.Create(filename))
			{
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				Chunk(file, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 2, 0, 0, 0 });
				Chunk(file, "IDAT", raw.ToArray());
				Chunk(file, "IEND", new byte[0]);
			}
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] all = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) all[i] = (byte)type[i];
			data.CopyTo(all, 4);
			uint crc = 0xffffffff;
			foreach (byte b in all)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			crc = ~crc;
			Write(s, (uint)data.Length);
			s.Write(all, 0, all.Length);
			Write(s, crc);
		}

		static void Write(Stream s, uint v) { s.Write(new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
	}
}
