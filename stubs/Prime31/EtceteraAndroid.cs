/*
 * Stand-in for the Prime31 Etcetera plugin: saveImageToGallery copies the file into the gallery
 * folder (GalleryFolder, named by the Player).
 */
using System.IO;
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        public static string GalleryFolder = Path.Combine(Path.GetTempPath(), "palacepets-gallery");

        public static bool saveImageToGallery(string pathToPhoto, string title)
        {
            if (!File.Exists(pathToPhoto)) return false;
            Directory.CreateDirectory(GalleryFolder);
            string target = Path.Combine(GalleryFolder, title + Path.GetExtension(pathToPhoto));
            File.Copy(pathToPhoto, target, true);
            EngineHost.Print("gallery", "saved " + target);
            return true;
        }
    }
}
