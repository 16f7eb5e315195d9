/*
 * Object buffer whose loaded window is shifted by offset from the current index instead of being
 * centred on it; the shorter constructors fill in defaults of width 1, no wrap and async loading.
 */
using UnityEngine;

namespace RenmeVia.Helpers.Loading
{
    public class AsymmetricalObjectBufferBase<T> : ObjectBufferBase<T> where T : Object
    {
        private readonly int offset;

        public AsymmetricalObjectBufferBase(string[] resourceNames, int offset) : this(resourceNames, offset, 1, false, true, null) { }
        public AsymmetricalObjectBufferBase(string[] resourceNames, int offset, int width) : this(resourceNames, offset, width, false, true, null) { }
        public AsymmetricalObjectBufferBase(string[] resourceNames, int offset, int width, IResourceManager resourceManager) : this(resourceNames, offset, width, false, true, resourceManager) { }
        public AsymmetricalObjectBufferBase(string[] resourceNames, int offset, int width, bool wrap) : this(resourceNames, offset, width, wrap, true, null) { }


        public AsymmetricalObjectBufferBase(string[] resourceNames, int offset, int width, bool wrap, bool async,  IResourceManager resourceManager)
            : base(resourceNames, width, wrap, async, resourceManager)
        {
            // An offset of Width - 1 or more is pulled back to Width - 2, floored at 0. For
            // example, Width 5 with offset 7 gives 3, and Width 1 gives 0.
            if (offset >= Width - 1)
            {
                offset = Mathf.Clamp(Width - 2, 0, Width - 1);
            }
            this.offset = offset;
        }

        protected override void GetExtents(out int minValue, out int maxValue)
        {
            // The window spans Width - 1 either side of Index, then slides by offset. For example,
            // Index 10, Width 3 and offset 1 give 9 to 13.
            minValue = Index - (Width - 1) + offset;
            maxValue = Index + (Width - 1) + offset;
        }
    }
}
