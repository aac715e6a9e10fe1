/*
 * Describes one sensor line: its description, index, light colour, size and the segments it is
 * split into. Only Segments can be reassigned after construction, because its setter is public and
 * the others are private.
 */
using _4LSOpalKellyAPI.Camera;
using System.Collections.Generic;

namespace _4LSOpalKellyAPI.Model
{
    public struct LineInfo
    {
        /// <summary>
        /// Chains to this() so every field starts zeroed, which lets the struct constructor call
        /// the private property setters.
        /// </summary>
        internal LineInfo(LineDescription desc, int index, DriverStackBase.COLOR lightColor, IEnumerable<SegmentInfo> segments, int size)
            : this()
        {
            Description = desc;
            LightColor = lightColor;
            Size = size;
            Index = index;
            Segments = segments;
        }

        private LineDescription desc;
        public LineDescription Description
        {
            get { return desc; }
            private set { desc = value; }
        }


        private DriverStackBase.COLOR lightColor;
        public DriverStackBase.COLOR LightColor
        {
            get { return lightColor; }
            private set { lightColor = value; }
        }

        private int size;
        public int Size
        {
            get { return size; }
            private set { size = value; }            
        }

        private int index;
        public int Index
        {
            get { return index; }
            private set { index = value; }            
        }

        public IEnumerable<SegmentInfo> Segments { get; set; }
    }
}
