// Stand-in of Unity's engine for this project: AssetBundle, TextAsset and AssetBundleCreateRequest.
// The stand-in's bundle is a zip archive, one entry an asset (entry name = asset name).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
		public byte[] bytes { get { return (byte[])data.Clone(); } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public override string ToString() { return text; }
	}

	public class AssetBundle : Object
	{
		Dictionary<string, byte[]> entries;

		/// Reads a zip archive; logs and returns null when the bytes are not one.
		internal static AssetBundle FromBytes(byte[] data, string source)
		{
			try
			{
				var map = new Dictionary<string, byte[]>();
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						var ms = new MemoryStream();
						using (Stream s = e.Open()) s.CopyTo(ms);
						map[e.FullName] = ms.ToArray();
					}
				return new AssetBundle { entries = map, name = source };
			}
			catch (InvalidDataException)
			{
				Debug.LogError("Failed to read data for the AssetBundle '" + source + "'.");
				return null;
			}
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			if (binary == null) throw new ArgumentNullException("binary");
			return new AssetBundleCreateRequest(FromBytes(binary, "memory"));
		}

		/// The asset of that name (entry name, or entry name without its extension) as a TextAsset; null if absent.
		public Object Load(string name, Type type)
		{
			byte[] b;
			if (!entries.TryGetValue(name, out b))
				foreach (var kv in entries)
					if (Path.GetFileNameWithoutExtension(kv.Key) == name) { b = kv.Value; break; }
			if (b == null || !type.IsAssignableFrom(typeof(TextAsset))) return null;
			return new TextAsset(b) { name = name };
		}

	}

	/// Done at once: the bundle is read when the request is made.
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; private set; }
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; isDone = true; progress = 1f; }
	}
}
