/*
 * A disposable light controller that exposes its connection state, a settable control value, and
 * its range.
 */
using System.Collections.Generic;

namespace Ralveto.Drivers.LightController
{
    public interface ILightController : System.IDisposable
    {
        bool IsConnected { get; }
        float ControlValue { get; set; }
        IEnumerable<float> ControlRange { get; }
    }
}
