/*
 * Keeps the named assets around an index loaded through a resource manager: SetIndex loads what
 * enters the window, nearest first, and unloads what leaves it, raising OnAboutToUnload before an
 * item goes and OnObjectLoaded as each item arrives. The window is Index - (Width - 1) to
 * Index + (Width - 1), clamped to the list or wrapped around it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RenmeVia.Helpers.Loading
{
    public class ObjectBufferBase<T> where T : Object
    {
        private readonly string[] resourceNames;
        private readonly T[] objects;
        private readonly bool[] inWindow;
        private readonly bool wrap;
        private readonly bool async;
        private readonly IResourceManager resourceManager;

        public event Action<int> OnObjectLoaded;
        public event Action<int> OnAboutToUnload;

        public ObjectBufferBase(string[] resourceNames, int width) : this(resourceNames, width, false, true, null) { }

        public ObjectBufferBase(string[] resourceNames, int width, bool wrap, bool async, IResourceManager resourceManager)
        {
            this.resourceNames = resourceNames;
            this.wrap = wrap;
            this.async = async;
            this.resourceManager = resourceManager ?? ResourceManager.Instance;
            Width = Mathf.Max(1, width);
            Index = -1;
            objects = new T[resourceNames.Length];
            inWindow = new bool[resourceNames.Length];
        }

        public int Index { get; private set; }

        public int Width { get; private set; }

        public int Count { get { return resourceNames.Length; } }

        public T this[int index]
        {
            get { return objects[index]; }
        }

        protected virtual void GetExtents(out int minValue, out int maxValue)
        {
            minValue = Index - (Width - 1);
            maxValue = Index + (Width - 1);
        }

        /// <summary>
        /// The list indices in the window, nearest the current index first.
        /// </summary>
        private List<int> WindowIndices()
        {
            int minValue, maxValue;
            GetExtents(out minValue, out maxValue);
            var indices = new List<int>();
            int count = resourceNames.Length;
            for (int distance = 0; distance <= Math.Max(Index - minValue, maxValue - Index); distance++)
            {
                foreach (int raw in distance == 0 ? new[] { Index } : new[] { Index - distance, Index + distance })
                {
                    if (raw < minValue || raw > maxValue || count == 0)
                    {
                        continue;
                    }
                    int index = wrap ? ((raw % count) + count) % count : raw;
                    if (index >= 0 && index < count && !indices.Contains(index))
                    {
                        indices.Add(index);
                    }
                }
            }
            return indices;
        }

        public void SetIndex(int index)
        {
            Index = index;
            List<int> wanted = WindowIndices();
            for (int i = 0; i < resourceNames.Length; i++)
            {
                if (inWindow[i] && !wanted.Contains(i))
                {
                    Unload(i, true);
                }
            }
            foreach (int i in wanted)
            {
                if (!inWindow[i])
                {
                    inWindow[i] = true;
                    int slot = i;
                    resourceManager.LoadAsset(resourceNames[slot], async, (name, asset) => Loaded(slot, asset));
                }
            }
        }

        private void Loaded(int index, Object asset)
        {
            if (!inWindow[index])
            {
                return;
            }
            objects[index] = asset as T;
            if (OnObjectLoaded != null)
            {
                OnObjectLoaded(index);
            }
        }

        private void Unload(int index, bool notify)
        {
            if (notify && objects[index] != null && OnAboutToUnload != null)
            {
                OnAboutToUnload(index);
            }
            inWindow[index] = false;
            objects[index] = null;
            resourceManager.UnloadAsset(resourceNames[index]);
        }

        /// <summary>
        /// Unloads every item, without notifying.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < resourceNames.Length; i++)
            {
                if (inWindow[i])
                {
                    Unload(i, false);
                }
            }
            Index = -1;
        }
    }
}
