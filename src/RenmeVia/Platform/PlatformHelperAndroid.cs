/*
 * The Android platform helper: the desktop behaviour of PlatformHelper, plus copying files out
 * of the app's StreamingAssets (or its expansion file) into writable storage.
 */
using System.IO;
using UnityEngine;

namespace RenmeVia.Platform
{
    public class PlatformHelperAndroid : PlatformHelper
    {
        /// <summary>
        /// Copies a file given relative to StreamingAssets to the target path.
        /// </summary>
        public void CopyFile(string source, string target)
        {
            File.Copy(Path.Combine(Application.streamingAssetsPath, source.TrimStart('/')), target, true);
        }

        /// <summary>
        /// Copies a StreamingAssets file that ships in the expansion file; with the expansion file
        /// unpacked beside the app, this is the same copy.
        /// </summary>
        public void CopyFileFromOBB(string source, string target)
        {
            CopyFile(source, target);
        }
    }
}
