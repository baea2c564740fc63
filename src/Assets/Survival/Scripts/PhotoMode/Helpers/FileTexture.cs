/*
 * Writes textures to disk as JPG at quality 95 or as PNG, and loads image files back as sprites.
 * Save builds a path from an optional name and folder, defaulting to a timestamped name in
 * persistentDataPath. It returns the path, or an empty string after logging a failed write.
 * Loading runs as a coroutine, so it needs an active instance.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Survival.PhotoMode.Helper
{
	public class FileTexture : MonoBehaviour
	{
		private const string _fileFormat = "raft_{0}";

		public static string SaveToJpg(Texture2D texture, string name = "", string path = "")
		{
			var bytes = texture.EncodeToJPG(95);
			return Save(bytes, "jpg", name, path);
		}

		public static string SaveToPng(Texture2D texture, string name = "", string path = "")
		{
			var bytes = texture.EncodeToPNG();
			return Save(bytes, "png", name, path);
		}

		private static string Save(byte[] bytes, string extension, string name = "", string path = "")
		{
			try
			{
				var file = GetFileName(extension, name, path);
				File.WriteAllBytes(file, bytes);
				return file;
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("[FileTexture]| Save \n{0}", e.Message);
				return string.Empty;
			}
		}

		public void LoadImage(string file, Action<Sprite> onLoad)
		{
			StartCoroutine(LoadImages(file, onLoad));
		}

		public static void DeleteFile(string file)
		{
			if (File.Exists(file))
				File.Delete(file);
		}

		private static IEnumerator LoadImages(string file, Action<Sprite> onLoad)
		{
			var www = new WWW("file://" + file);
			yield return www;

			var tex = www.texture;
			// The sprite uses the whole texture with a centred pivot.
			var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
			onLoad(sprite);
		}

		private static string GetFileName(string extension, string name = "", string path = "")
		{
			// An empty name gives raft_ plus the current time as yyyy-MM-dd_HH-mm-ss. Two saves in
			// the same second with the same extension produce the same path, and WriteAllBytes
			// overwrites the earlier file.
			var fileName = name == string.Empty
				? string.Format(_fileFormat, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"))
				: name;

			var realPath = path == string.Empty
				? Application.persistentDataPath
				: path;

			return string.Format("{0}/{1}.{2}", realPath, fileName, extension);
		}
	}
}
