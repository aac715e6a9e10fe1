/*
 * Event data that carries one byte of interrupt flags, set only through the constructor.
 */
using System;

namespace Ralveto.Drivers.Grabbers.Events {
    public class InterruptEventArgs : EventArgs {
        private byte _flags;

        public byte Flags {
            get { return _flags; }
        }

        public InterruptEventArgs(byte flags) {
            _flags = flags;
        }
    }
}
