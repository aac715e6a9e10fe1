/*
 * Event data for a board connection, carrying an integer id, a user id string and a message.
 */
using System;

namespace Ralveto.Drivers.Grabbers.Events {
    public class CesysBoardConnectedEventArgs : EventArgs {
        public int Id { get; set; }

        public string UserId { get; set; }

        public string Message { get; set; }

        public CesysBoardConnectedEventArgs() {

        }
    }
}
