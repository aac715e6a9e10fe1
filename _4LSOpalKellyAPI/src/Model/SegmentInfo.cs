/*
 * Describes one segment of a line by its Segment value and its first and last pixel indices. Only
 * code in this assembly can build one, through the internal constructor.
 */
using System;

namespace _4LSOpalKellyAPI.Model
{
    public struct SegmentInfo
    {
        /// <summary>
        /// The pixel bounds are stored exactly as given, with no ordering check between them.
        /// </summary>
        internal SegmentInfo(Segment description, Int32 firstPixel, Int32 lastPixel) : this()
        {
            Description = description;
            FirstPixel = firstPixel;
            LastPixel = lastPixel;
        }

        private Segment description;
        public Segment Description
        {
            get { return description; }
            private set { description = value; }            
        }

        private int firstPixel;
        public int FirstPixel
        {
            get { return firstPixel; }
            private set { firstPixel = value; }            
        }

        private int lastPixel;
        public int LastPixel
        {
            get { return lastPixel; }
            private set { lastPixel = value; }            
        }
    }
}
