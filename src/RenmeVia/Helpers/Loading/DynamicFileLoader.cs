/*
 * Keeps the bytes of the files around an index in memory: LoadFromIndex reads the existing files
 * within loadRadius of the index (raising OnFileLoaded) and drops those outside it (raising
 * OnFileUnloaded). The excluded index is never loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RenmeVia.Helpers.Loading
{
    public class DynamicFileLoader : MonoBehaviour
    {
        public class FileToLoad
        {
            public string FilePath;
            public byte[] FileData;
        }

        [SerializeField]
        private int loadRadius = 1;

        private int exclusionIndex = -1;

        public event Action<int> OnFileLoaded;
        public event Action<int> OnFileUnloaded;

        public List<FileToLoad> FilesToLoad { get; private set; }

        public void SetFilePaths(List<string> filePaths)
        {
            FilesToLoad = new List<FileToLoad>();
            foreach (string path in filePaths)
            {
                FilesToLoad.Add(new FileToLoad { FilePath = path });
            }
        }

        public void SetExclusionIndex(int index)
        {
            exclusionIndex = index;
        }

        public void LoadFromIndex(int index)
        {
            if (FilesToLoad == null)
            {
                return;
            }
            for (int i = 0; i < FilesToLoad.Count; i++)
            {
                FileToLoad file = FilesToLoad[i];
                bool wanted = Mathf.Abs(i - index) <= loadRadius && i != exclusionIndex;
                if (!wanted && file.FileData != null)
                {
                    file.FileData = null;
                    if (OnFileUnloaded != null)
                    {
                        OnFileUnloaded(i);
                    }
                }
            }
            for (int i = 0; i < FilesToLoad.Count; i++)
            {
                FileToLoad file = FilesToLoad[i];
                bool wanted = Mathf.Abs(i - index) <= loadRadius && i != exclusionIndex;
                if (wanted && file.FileData == null && File.Exists(file.FilePath))
                {
                    file.FileData = File.ReadAllBytes(file.FilePath);
                    if (OnFileLoaded != null)
                    {
                        OnFileLoaded(i);
                    }
                }
            }
        }
    }
}
