/*
 * Event data that carries one exception. The exception is set only through the constructor.
 */
using System;

namespace Ralveto.Drivers.Grabbers.Events {
    public class ExceptionEventArgs : EventArgs {
        private Exception ex;

        public Exception Ex {
            get { return ex; }
        }

        public ExceptionEventArgs(Exception ex) {
            this.ex = ex;
        }
    }
}
