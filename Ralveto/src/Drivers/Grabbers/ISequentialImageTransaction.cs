/*
 * Exposes one received-image event, with the same arguments as ImageTransaction.
 */
using System;
using Ralveto.Drivers.Grabbers.Events;

namespace Ralveto.Drivers.Grabbers
{
    public interface ISequentialImageTransaction
    {
        event EventHandler<ImageReceivedEventArgs> SequentialImageTransaction;
    }
}
