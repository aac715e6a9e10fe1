/*
 * Captures a fixed number of frames and blocks the caller until they arrive or a timeout passes.
 * The two overloads that own capture subscribe a handler, start capture if it is not running, and
 * wait on a Monitor pulse that the handler sends when the list fills. They then stop capture if
 * they started it and unsubscribe. The sequential overload only listens to its event and waits on
 * an AutoResetEvent with a timeout scaled by the frame count.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;

using Ralveto.Imaging;
using Ralveto.Drivers.Grabbers.Events;

namespace Ralveto.Drivers.Grabbers.CameraExtensions {
    public static class Camera {
        /// <summary>
        /// Blocks while capturing the specified amount of consecutive image frames
        /// </summary>
        /// <param name="count">Number of images to capture</param>
        /// <param name="millisecondsTimeout">Number of milliseconds to wait for the whole sequence before declaring time-out.</param>
        public static IEnumerable<GrayImage> CaptureSequence(this ICameraDataProvider controller, int count, int millisecondsTimeout) {
            if(count < 0) throw new ArgumentException("Count cannot be less than zero");
            if(millisecondsTimeout < -1) throw new ArgumentOutOfRangeException("millisecondsTimeout is a negative number other than -1, which represents an infinite time-out");

            // If capture was already running, it is left running in the finally block. Otherwise
            // this call starts and stops it.
            bool capuringOutsideCallback = controller.IsCapturing;
            List<GrayImage> images = new List<GrayImage>();
            // Counted with Interlocked so that frames arriving on several threads admit at most
            // count entries to the list.
            int ctr = 0;
            EventHandler<ImageReceivedEventArgs> imagecapturedCallback = (o, e) => {
                //exactly count number of images are captured
                if(Interlocked.Increment(ref ctr) > count) return;

                lock(images) { //Receiving thread and this calling thread should do mutual exclusion
                    images.Add(new PGMImage(e.Width, e.Height, e.BitsPerPixel, e.PixelData));
                    if(images.Count == count) {
                        // Pulse is sent under the lock. The waiting caller resumes only after this
                        // handler releases the lock.
                        Monitor.Pulse(images);
                    }
                }
                return;
            };

            try {
                controller.ImageTransaction += imagecapturedCallback;
                if(!capuringOutsideCallback) {
                    controller.StartCapture();
                }

                // Checking Count under the lock covers frames that arrived before the wait. With
                // count 0 the check fails immediately and an empty list is returned, although
                // capture is still started and stopped. Monitor.Wait releases the lock so the
                // handler can add frames.
                lock(images) {
                    //Wait the receiving thread to pulse this thread. If not, must be connection timeout or ....
                    if(images.Count < count && !Monitor.Wait(images, millisecondsTimeout))
                        throw new TimeoutException("Fail to grab images. Connection timeout.");
                }
                return images;

            } catch {
                throw;
            } finally {
                // Capture is stopped before the handler is removed, so the handler stays attached
                // until capture has stopped.
                if(!capuringOutsideCallback) {
                    controller.StopCapture();
                }
                controller.ImageTransaction -= imagecapturedCallback;
            }

        }

        /// <summary>
        /// Does not start or stop capture; it only listens to the controller's sequential event.
        /// </summary>
        public static IEnumerable<GrayImage> CaptureSequence(this ISequentialImageTransaction controller, int count, int millisecondsTimeout) {
            if(count < 0) throw new ArgumentException("Count cannot be less than zero");
            if(millisecondsTimeout < -1) throw new ArgumentOutOfRangeException("millisecondsTimeout is a negative number other than -1, which represents an infinite time-out");

            List<GrayImage> images = new List<GrayImage>();
            AutoResetEvent reset = new AutoResetEvent(false);

            // The comparison is >=, so every frame from the count-th onward sets the event. With
            // count 0 the first frame sets it.
            EventHandler<ImageReceivedEventArgs> imagecapturedCallback = (o1, e1) => {
                images.Add(new PGMImage(e1.Width, e1.Height, e1.BitsPerPixel, e1.PixelData));
                //exactly count number of images are captured
                if(images.Count >= count) {
                    reset.Set();
                }
                return;
            };

            try {
                controller.SequentialImageTransaction += imagecapturedCallback;
                // The per-frame timeout is multiplied by count. For example, 5 frames at 200 ms
                // wait at most 1000 ms. With count 0 and a finite timeout the wait is 0 ms, so it
                // throws unless a frame has already set the event.
                if(!reset.WaitOne(millisecondsTimeout == Timeout.Infinite ? Timeout.Infinite : count * millisecondsTimeout)) {
                    throw new TimeoutException("Fail to grab images. Connection timeout.");
                }
                return images;

            } catch {
                throw;
            } finally {
                controller.SequentialImageTransaction -= imagecapturedCallback;
            }

        }

        /// <summary>
        /// Mirrors the data-provider overload, but stores the event's processed image objects
        /// directly instead of building new images from raw pixels.
        /// </summary>
        public static IEnumerable<GrayImage> CaptureSequence(this ICameraControllerImageProcessor controller, int count, int millisecondsTimeout) {
            if(count < 0) throw new ArgumentException("Count cannot be less than zero");
            if(millisecondsTimeout < -1) throw new ArgumentOutOfRangeException("millisecondsTimeout is a negative number other than -1, which represents an infinite time-out");

            bool capuringOutsideCallback = controller.IsCapturing;
            List<GrayImage> images = new List<GrayImage>();
            int ctr = 0;
            EventHandler<ImageProcessedEventArgs> imagecapturedCallback = (o, e) => {
                //exactly count number of images are captured
                if(Interlocked.Increment(ref ctr) > count) return;

                lock(images) { //Receiving thread and this calling thread should do mutual exclusion
                    images.Add(e.Image);
                    if(images.Count == count) {
                        Monitor.Pulse(images);
                    }
                }
                return;
            };

            try {
                controller.ImageProcessed += imagecapturedCallback;
                if(!capuringOutsideCallback) {
                    controller.StartCapture();
                }

                lock(images) {
                    //Wait the receiving thread to pulse this thread. If not, must be connection timeout or ....
                    if(images.Count < count && !Monitor.Wait(images, millisecondsTimeout))
                        throw new TimeoutException("Fail to grab images. Connection timeout.");
                }
                return images;

            } catch {
                throw;
            } finally {
                if(!capuringOutsideCallback) {
                    controller.StopCapture();
                }
                controller.ImageProcessed -= imagecapturedCallback;
            }
        }
    }
}
