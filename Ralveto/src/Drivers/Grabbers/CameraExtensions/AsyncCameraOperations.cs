/*
 * Wraps frame capture as a Task through a Begin/End pair that Task.Factory.FromAsync drives. Begin
 * creates an AsyncCameraCapture, subscribes it to the controller's frame event, records the pair
 * in the shared association dictionary under locker, arms a timeout timer, and then starts capture
 * if it was not already running. Frames are queued until the requested count is reached. The
 * operation then ends through SignalEndOfOperation, which stops capture it started, releases the
 * wait handle and invokes the callback. End waits, rethrows any recorded error, returns the queue,
 * and always unsubscribes, removes the entry and disposes the result.
 */
using Ralveto.Drivers.Grabbers.Events;
using Ralveto.Imaging;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using static System.Diagnostics.Debug;

namespace Ralveto.Drivers.Grabbers.CameraExtensions {
    public static class AsyncCameraOperations {

        /// <summary>
        /// Guards association, which Begin, End and SignalEndOfOperation all reach from different
        /// threads.
        /// </summary>
        static object locker = new object();
        /// <summary>
        /// Maps each live operation to the controller it listens to. End uses it to validate the
        /// result it is given, and SignalEndOfOperation uses it to find which controller to stop.
        /// </summary>
        static Dictionary<IAsyncResult, ICameraDataProvider> association = new Dictionary<IAsyncResult, ICameraDataProvider>();

        /// <summary>
        /// With count 0 every frame is ignored, so the operation ends only when the timer fires,
        /// with a TimeoutException. With an infinite timeout it does not end at all.
        /// </summary>
        private static IAsyncResult BeginCaptureSequence(this ICameraDataProvider controller, int count, int millisecondsTimeout, AsyncCallback userCallback, object stateObject) {
            if(count < 0) throw new ArgumentException("Count cannot be less than zero");
            if(millisecondsTimeout < -1) throw new ArgumentOutOfRangeException("millisecondsTimeout is a negative number other than -1, which represents an infinite time-out");

            // Records whether capture was already running. If it was, the operation leaves it
            // running; otherwise SignalEndOfOperation stops it.
            bool wasCapturing = controller.IsCapturing;
            AsyncCameraCapture res = new AsyncCameraCapture(count, wasCapturing, stateObject);
            try {
                controller.ImageTransaction += res.OnImageCapture;
                res.OperationCompleted += userCallback;
                lock(locker) {

                    // Registration comes before StartCapture; SignalEndOfOperation looks the result
                    // up here, so a frame that comes at once finds its entry.
                    association.Add(res, controller);
                }

                // The timer is armed before StartCapture too: a frame that comes at once may end
                // and dispose the operation before StartCapture returns.
                res.StartTimeMonitoring(millisecondsTimeout);

                if(!wasCapturing) {
                    controller.StartCapture();
                }
                return res;
            } catch {
                // On any failure the handlers are detached, the entry removed and the result
                // disposed before rethrowing, so nothing keeps a reference to a half-built
                // operation.
                lock(locker) association.Remove(res);
                controller.ImageTransaction -= res.OnImageCapture;
                res.OperationCompleted -= userCallback;
                res.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Called once per operation, normally from the completion callback that FromAsync
        /// registers. The finally block tears the operation down whether it succeeded or failed.
        /// </summary>
        private static IEnumerable<GrayImage> EndCaptureSequence(this ICameraDataProvider controller, IAsyncResult asyncResult) {
            if(asyncResult == null) throw new ArgumentNullException("The asyncResult parameter cannot be null.");
            // The entry is removed when End finishes, so a second End on the same result fails
            // here with InvalidOperationException.
            if(!association.ContainsKey(asyncResult)) throw new InvalidOperationException("The async operation for this IAsyncResult object has already ended.");

            lock(locker) {
                // Rejects results that were not made by this class or that were made for a
                // different controller.
                if(!(asyncResult is AsyncCameraCapture) || association[asyncResult] != controller) {
                    throw new ArgumentException("This IAsyncResult object was not created by calling BeginCaptureSequence on this class.");
                }
            }

            AsyncCameraCapture cc = asyncResult as AsyncCameraCapture;
            try {
                // Blocks until SignalEndOfOperation sets the handle. Under FromAsync the operation
                // has normally already completed by this point.
                if(!cc.IsCompleted) cc.AsyncWaitHandle.WaitOne();
                if(cc.Error != null) {
                    // Carries either the TimeoutException from the timer or an exception caught in
                    // the frame handler, so the Task ends faulted.
                    throw cc.Error;
                }
                // Returns the capture's queue itself. Dispose releases only the timer and the wait
                // handle, so the queued images stay readable after the finally block runs.
                return cc.Result;

            } catch {
                throw;
            } finally {
                controller.ImageTransaction -= cc.OnImageCapture;
                lock(locker) {
                    association.Remove(cc);
                }
                cc.Dispose();

            }

        }

        /// <summary>
        /// The timeout covers the whole sequence and is measured from Begin, not per frame. The
        /// state object is null, so AsyncState is never used.
        /// </summary>
        public static Task<IEnumerable<GrayImage>> CaptureSequenceAsync(this ICameraDataProvider controller, int count, int millisecondsTimeout) {
            return Task<IEnumerable<GrayImage>>.Factory.FromAsync(controller.BeginCaptureSequence, controller.EndCaptureSequence, count, millisecondsTimeout, null);
        }

        /// <summary>
        /// Same flow as the data-provider overload, but it listens to ImageProcessed and queues the
        /// processed image objects directly.
        /// </summary>
        private static IAsyncResult BeginCaptureSequence(this ICameraControllerImageProcessor controller, int count, int millisecondsTimeout, AsyncCallback userCallback, object stateObject) {
            if(count < 0) throw new ArgumentException("Count cannot be less than zero");
            if(millisecondsTimeout < -1) throw new ArgumentOutOfRangeException("millisecondsTimeout is a negative number other than -1, which represents an infinite time-out");

            bool wasCapturing = controller.IsCapturing;
            AsyncCameraCapture res = new AsyncCameraCapture(count, wasCapturing, stateObject);
            try {
                controller.ImageProcessed += res.OnProcessedImageCapture;
                res.OperationCompleted += userCallback;
                lock(locker) {

                    association.Add(res, controller);
                }

                res.StartTimeMonitoring(millisecondsTimeout);

                if(!wasCapturing) {
                    controller.StartCapture();
                }
                return res;
            } catch {
                lock(locker) association.Remove(res);
                controller.ImageProcessed -= res.OnProcessedImageCapture;
                res.OperationCompleted -= userCallback;
                res.Dispose();
                throw;
            }
        }

        private static IEnumerable<GrayImage> EndCaptureSequence(this ICameraControllerImageProcessor controller, IAsyncResult asyncResult) {
            if(asyncResult == null) throw new ArgumentNullException("The asyncResult parameter cannot be null.");
            if(!association.ContainsKey(asyncResult)) throw new InvalidOperationException("The async operation for this IAsyncResult object has already ended.");

            lock(locker) {
                if(!(asyncResult is AsyncCameraCapture) || association[asyncResult] != controller) {
                    throw new ArgumentException("This IAsyncResult object was not created by calling BeginCaptureSequence on this class.");
                }
            }

            AsyncCameraCapture cc = asyncResult as AsyncCameraCapture;
            try {
                if(!cc.IsCompleted) cc.AsyncWaitHandle.WaitOne();
                if(cc.Error != null) {
                    throw cc.Error;
                }
                return cc.Result;

            } catch {
                throw;
            } finally {
                controller.ImageProcessed -= cc.OnProcessedImageCapture;
                lock(locker) {
                    association.Remove(cc);
                }
                cc.Dispose();

            }
        }

        /// <summary>
        /// One capture operation. Frame handlers, the timer callback and End can all run on
        /// different threads. Completion is decided through the tickets field, and the Interlocked
        /// counter keeps the queue at or below the requested count.
        /// </summary>
        private sealed class AsyncCameraCapture : IAsyncResult, IDisposable {
            object state;
            /// <summary>
            /// Created disarmed. StartTimeMonitoring arms it for a single tick.
            /// </summary>
            Timer timer;

            int totalFrames;
            /// <summary>
            /// Counts every frame seen, including extras, so that concurrent handlers admit at most
            /// totalFrames of them.
            /// </summary>
            int frameCtr;

            bool disposed;

            public event AsyncCallback OperationCompleted;
            /// <summary>
            /// Starts at 1. The timer and the frame that fills the queue each swap it to 0, and
            /// only the one that reads 1 signals completion. The timer therefore does nothing after
            /// a full sequence, and a late final frame does nothing after a timeout.
            /// </summary>
            int tickets = 1;

            bool isDone;

            /// <summary>
            /// Manual-reset, so once set it stays signaled for End no matter when End starts
            /// waiting.
            /// </summary>
            readonly ManualResetEvent wh = new ManualResetEvent(false);
            /// <summary>
            /// Concurrent because handlers enqueue on the receiving threads while End may read the
            /// queue.
            /// </summary>
            readonly ConcurrentQueue<GrayImage> images = new ConcurrentQueue<GrayImage>();

            public AsyncCameraCapture(int totalFrames, bool wasCapturing, object state) {
                this.state = state;
                this.totalFrames = totalFrames;
                WasCapturing = wasCapturing;
                Error = null;
                IsCompleted = false;
                timer = new Timer(OnTimerTick, null, Timeout.Infinite, Timeout.Infinite);
            }

            internal bool WasCapturing { get; private set; }

            internal IEnumerable<GrayImage> Result {
                get {
                    return images;
                }
            }

            internal Exception Error { get; private set; }


            public object AsyncState {
                get {
                    if(disposed) throw new ObjectDisposedException(typeof(AsyncCameraCapture).Name);
                    return state;
                }
                private set { state = value; }
            }

            public WaitHandle AsyncWaitHandle {
                get {
                    if(disposed) throw new ObjectDisposedException(typeof(AsyncCameraCapture).Name);
                    return wh;
                }
            }

            public bool CompletedSynchronously {
                get {
                    // Read by FromAsync once Begin returns, when a frame that came at once may
                    // already have ended and disposed the operation.
                    return false;
                }
            }

            public bool IsCompleted {
                get {
                    if(disposed) throw new ObjectDisposedException(typeof(AsyncCameraCapture).Name);
                    return isDone;
                }
                private set { isDone = value; }
            }

            /// <summary>
            /// Requires the association entry, which Begin adds before StartCapture. The order
            /// below matters: capture is stopped, IsCompleted is set and the handle is released
            /// before the callback runs, because under FromAsync the callback calls End, which
            /// disposes this object.
            /// </summary>
            void SignalEndOfOperation() {
                if(!WasCapturing) {
                    lock(locker) {
                        ICameraDataProvider cm = association[this];
                        cm.StopCapture();
                    }
                }

                IsCompleted = true;
                wh.Set();
                OperationCompleted?.Invoke(this);
            }

            /// <summary>
            /// Runs at most once, after the armed timeout. If the sequence has already finished,
            /// tickets is 0 and the tick is ignored.
            /// </summary>
            private void OnTimerTick(object obj) {
                if(Interlocked.Exchange(ref tickets, 0) == 1) {
                    Error = new TimeoutException("Fail to grab images. Connection timeout.");
                    SignalEndOfOperation();
                    return;
                }
            }

            internal void OnImageCapture(object sender, ImageReceivedEventArgs e) {
                try {
                    // Frames past the requested count are dropped. For example, with totalFrames 3
                    // the fourth frame raises frameCtr to 4 and returns.
                    if(Interlocked.Increment(ref frameCtr) > totalFrames) return;
                    images.Enqueue(new PGMImage(e.Width, e.Height, e.BitsPerPixel, e.PixelData));

                    // Only the frame that brings the queue to exactly totalFrames tries the ticket
                    // swap. A timer that has already fired leaves 0 there, so that frame does not
                    // signal a second time.
                    if(images.Count == totalFrames && Interlocked.Exchange(ref tickets, 0) == 1)
                        SignalEndOfOperation();

                    return;

                } catch(Exception ex) {
                    // Pushes the counter past totalFrames so that every later frame is ignored
                    // once an error has ended the operation.
                    Interlocked.Exchange(ref frameCtr, totalFrames + 1);
                    Error = ex;
                    SignalEndOfOperation();
                }

            }

            internal void OnProcessedImageCapture(object sender, ImageProcessedEventArgs e)
            {
                try {
                    if(Interlocked.Increment(ref frameCtr) > totalFrames) return;
                    // Queues the event's image object as it is, without copying it into a new
                    // image.
                    images.Enqueue(e.Image);

                    if(images.Count == totalFrames && Interlocked.Exchange(ref tickets, 0) == 1)
                        SignalEndOfOperation();

                    return;

                } catch(Exception ex) {
                    Interlocked.Exchange(ref frameCtr, totalFrames + 1);
                    Error = ex;
                    SignalEndOfOperation();
                }
            }

            /// <summary>
            /// A timeout of -1 (Timeout.Infinite) leaves the timer disarmed. Any other value fires
            /// it once after that many milliseconds.
            /// </summary>
            internal void StartTimeMonitoring(int timeout) {
                timer.Change(timeout, Timeout.Infinite);
            }

            /// <summary>
            /// Repeated calls do nothing. Once disposed, AsyncState, AsyncWaitHandle and
            /// IsCompleted throw ObjectDisposedException.
            /// </summary>
            public void Dispose() {
                if(disposed) return;
                timer.Dispose();
                wh.Dispose();
                disposed = true;
            }
        }


    }
}
