/*
 * Loads image files from disk into textures or sprites, and captures the screen as a JPEG. The
 * capture is saved under the persistent data path and then handed to the Android gallery through
 * Prime31 Etcetera. ScreenshotData builds file names from a stored format string.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using RenmeVia;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;

namespace RenmeVia.Helpers.Screenshot
{
	public struct ScreenshotData
	{
		public string path;
		public string format;

		public ScreenshotData (string path, string format)
		{
			this.path = path;
			this.format = format;
		}

		public string GetFilename(string identifier)
		{
			// path fills {0} and identifier fills {1}; for example, format "{0}/shot_{1}.jpg" with
			// path "dir" and identifier "7" gives "dir/shot_7.jpg".
			return string.Format(format, path, identifier);
		}
	}

	public static class ScreenshotUtility 
	{
		public static Texture2D LoadScreenshotTexture(string filePath, int width, int height, TextureFormat texFormat)
		{
			var data = File.ReadAllBytes(filePath);
			var texture = new Texture2D (width, height, texFormat, false) {
				filterMode = FilterMode.Trilinear
			};
			// LoadImage resizes the texture to the image's own dimensions, so width and height
			// only set its initial size.
			texture.LoadImage (data);

			return texture;
		}

		public static Sprite LoadScreenshotSprite(string filePath, int width, int height, TextureFormat texFormat)
		{
			var texture = LoadScreenshotTexture(filePath, width, height, texFormat);

			var rect = new Rect(0, 0, texture.width, texture.height);
			// The pivot is placed at the sprite's centre.
			return Sprite.Create(texture, rect,  Vector2.one * 0.5F);
		}

		public static bool TryLoadScreenShotSprite(string filePath, int width, int height, TextureFormat texFormat, out Sprite createdSprite)
		{
			bool found = false;
			if(File.Exists(filePath))
			{
				found = true;
				createdSprite = LoadScreenshotSprite(filePath, width, height, texFormat);
			}
			else
			{
				found = false;
				createdSprite = null;
			}

			return found;
		}

		public static IEnumerator CreateTakeScreenShotRoutine(string filePath, string title)
		{
			// Waits until the frame has finished rendering so that ReadPixels copies the completed
			// image.
			yield return new WaitForEndOfFrame ();
			var result = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			result.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0, false);
			result.Apply ();

			byte[] data = result.EncodeToJPG ();
			// The texture is released as soon as the JPEG bytes exist, since only the bytes are
			// written.
			GameObject.DestroyImmediate (result);

			result = null;
            // filePath is taken relative to the persistent data path.
            var path = Path.Combine(RenmeVia.Platform.PlatformHelper.PersistentDataPath(), filePath);
			File.WriteAllBytes (path, data);
			data = null;

			Prime31.EtceteraAndroid.saveImageToGallery(path, title);

			yield break;
		}
	}
}
