/*
 * Runs one thread that polls a socket handler in 100 ms slices. Whenever the handler reports data,
 * the thread receives into a new buffer and hands the reader ID, response context, byte count and
 * buffer to the Process callback. The constructor starts the thread at once. Stop ends the loop
 * after the current poll, Close also disposes the handler on the way out, and AwaitStopped waits
 * for the event the thread sets as it exits.
 */
using System;
using UdpKit.Interfaces.Socket;
using UdpKit.Threads;

namespace UdpKit {
    internal class NetworkReader {
        private int ReceiveBufferSize;

        private IPlatformThread PlatformThread;

        public const int POLL_INTERVAL = 100;

        public Guid ID { get; } = Guid.NewGuid();
        public ISocketHandler SocketHandler { get; private set; }

        private volatile bool close;
        private volatile bool stop;

        IUdpThread networkReadingThread;

        System.Threading.ManualResetEvent stopEvent;

        readonly Action<Guid, IResponseContext, int, byte[]> Process;

        public NetworkReader(IPlatformThread platformThread, ISocketHandler receiveHandler, Action<Guid, IResponseContext, int, byte[]> process, int bufferSize) {
            this.SocketHandler = receiveHandler ?? throw new ArgumentNullException(nameof(receiveHandler));
            this.PlatformThread = platformThread ?? throw new ArgumentNullException(nameof(platformThread));
            this.ReceiveBufferSize = bufferSize;

            this.stopEvent = new System.Threading.ManualResetEvent(false);
            this.Process = process;
            this.Start();
        }

        private void ReadLoop() {
            // Cleared at thread start, so a wait after a restart waits for the new thread.
            this.stopEvent.Reset();

            while (this.stop == false) {
                this.PollHandler();
            }

            if (this.close) {
                SocketHandler.Dispose();
            }

            if (this.stop) {
                UdpLog.Info("UdpKit network read thread shutdown with id {0}", this.networkReadingThread.ID);
                this.stopEvent.Set();
            }
        }

        private void PollHandler() {
            if (this.SocketHandler.Poll(POLL_INTERVAL)) {
                // A new array is made for each read, so the one given to Process is never
                // overwritten by later reads.
                byte[] receiveBuffer = new byte[this.ReceiveBufferSize];
                // The count is passed on unchecked; the native sockets in these files use 0 and -1
                // for the nothing-read and error cases.
                int bytes = this.SocketHandler.ReceiveSync(receiveBuffer, receiveBuffer.Length, out var context);

                this.Process(this.ID, context, bytes, receiveBuffer);
            }
        }

        public void Start() {
            this.stop = false;
            this.networkReadingThread = this.PlatformThread.CreateThread("Network Read Thread " + SocketHandler.Protocol, new Action(this.ReadLoop));
            this.networkReadingThread.Start();
            UdpLog.Info("UdpKit network read thread started with id {0}", this.networkReadingThread.ID);
        }

        public void Stop() {
            this.stop = true;
        }

        public void Close() {
            this.close = true;
            Stop();
        }

        /// <summary>
        /// -1 waits without limit; false means the timeout ran out first.
        /// </summary>
        public bool AwaitStopped(int millisecondTimeout) {
            return this.stopEvent.WaitOne(millisecondTimeout);
        }

        public bool AwaitStopped() {
            return AwaitStopped(-1);
        }
    }
}
