/*
 * Pairs a Tap value with the lines read out through it. Both are set once by the internal
 * constructor and have private setters.
 */
using System.Collections.Generic;

namespace _4LSOpalKellyAPI.Model
{
    public struct TapInfo
    {
        internal TapInfo(Tap desc, IEnumerable<LineInfo> lines)
            : this()
        {
            Description = desc;
            Lines = lines;
        }

        private Tap desc;
        public Tap Description
        {
            get { return desc; }
            private set { desc = value; }            
        }
    
        public IEnumerable<LineInfo> Lines { get; private set; }
    }  
}
