using Ralveto.Drivers.Grabbers.Events;

namespace Ralveto.Drivers.Grabbers
{
    /// <summary>
    ///   Generic interface for multi-channel cameras.
    /// </summary>
    /// <typeparam name = "TChannel">Generic channel type.</typeparam>
    public interface IMultiChannelCamera<TChannel> : ICameraDataProvider
    {
        /// <summary>
        ///   Gets or sets the current channel for the camera.
        /// </summary>
        TChannel Channel { get; set; }
    }
}
