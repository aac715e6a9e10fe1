/*
 * Lets callers ask for a single frame, or for a given count.
 */
namespace Ralveto.Drivers.Grabbers
{
    public interface ISupportFrameByRequest {
        void RequestFrame();
        void Request(int frames);
    }
}
