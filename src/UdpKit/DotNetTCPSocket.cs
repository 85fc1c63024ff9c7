/*
 * Carries length-prefixed messages over one outgoing TCP connection: every message on the wire is
 * a 2-byte length followed by that many payload bytes. The constructor builds a blocking socket
 * and starts an asynchronous connect, and when the connect succeeds, Connected starts ReadLoop and
 * WriteLoop on their own threads. ReadLoop assembles frames into pooled 2048-byte buffers and
 * queues them for Poll and ReceiveData. SendData copies into a pooled buffer and queues it for
 * WriteLoop, so callers never touch the socket directly. The volatile stop and shutdown flags are
 * shared by both loops and Dispose, and any of the three may shut down and close the socket.
 */
using System;
using System.Linq;
using UdpKit.Collections;
using System.Threading;
using UdpKit.Interfaces.Socket;
using UdpKit.Threads;
using System.Net;
using System.Net.Sockets;

namespace UdpKit {
    public class DotNetTcpSocket : DotNetSocket, ITcpNativeSocket {
        /// <summary>
        /// Filled by ReadLoop and drained by ReceiveData, which returns each message's buffer to
        /// inPacketPool once it is copied or dropped.
        /// </summary>
        private readonly PollableQueue<TCPMessage> incomingPackets = new PollableQueue<TCPMessage>();
        private readonly BlockingQueue<TCPMessage> outgoingPackets = new BlockingQueue<TCPMessage>();
        /// <summary>
        /// Every pooled buffer is 2048 bytes, so ReadLoop rejects longer frames, and SendData needs
        /// bytesToSend of at most 2048 or Buffer.BlockCopy throws.
        /// </summary>
        private readonly ObjectPool<byte[]> inPacketPool = new ObjectPool<byte[]>(() => new byte[2048], 10);
        private readonly ObjectPool<byte[]> outPacketPool = new ObjectPool<byte[]>(() => new byte[2048], 10);
        /// <summary>
        /// Set by Dispose or on ObjectDisposedException; both loops check it between reads and
        /// writes.
        /// </summary>
        private volatile bool stop;
        /// <summary>
        /// Marks that shutdown has been attempted, so Dispose does not repeat it after a loop has
        /// already done it.
        /// </summary>
        private volatile bool shutdown;
        private IUdpThread readingThread;
        private IUdpThread writingThread;
        /// <summary>
        /// Becomes true only in a successful connect callback; cleared by connection reset, abort
        /// or refusal and by ReadLoop's fatal error path.
        /// </summary>
        private bool connected;

        /// <summary>
        /// Starts as IPv6 and switches to IPv4 only if building the IPv6 socket throws
        /// NotSupportedException. Because it is a field initializer, it is already set when the
        /// base constructor reads AddressFamily.
        /// </summary>
        private AddressFamily addressFamily = AddressFamily.InterNetworkV6;
        protected override AddressFamily AddressFamily => this.addressFamily;

        protected override SocketType SocketType => SocketType.Stream;

        protected override ProtocolType ProtocolType => ProtocolType.Tcp;

        public UdpEndPoint RemoteEndPoint { get; private set; }

        private IPlatformThread PlatformThread { get; }

        public DotNetTcpSocket(UdpEndPoint remoteEndpoint, IPlatformThread platformThread) {
            this.PlatformThread = platformThread;
            this.RemoteEndPoint = remoteEndpoint;
            var remoteTransmissionEndPoint = UdpEndPoint.ConvertEndPoint(remoteEndpoint, false);
            UdpLog.Info($"[{nameof(DotNetTcpSocket)}]:Connect to {remoteTransmissionEndPoint}");

            try {
                try {
                    // Replaces the socket the base constructor made. A SocketException from either
                    // attempt lands in HandleSocketException, which records Error and may clear
                    // connected.
                    socket = this.BuildSocket(remoteTransmissionEndPoint);
                }
                catch (NotSupportedException) {
                    UdpLog.Warn("[DotNetTcpSocket] failed to create TCP socket with IPV6 support");
                    this.addressFamily = AddressFamily.InterNetwork;
                    socket = this.BuildSocket(remoteTransmissionEndPoint);
                }
            }
            catch (SocketException e) {
                HandleSocketException(e);
            }
        }

        /// <summary>
        /// The connect is started asynchronously; unless it finishes at once, the returned socket is
        /// not connected yet and Connected() stays false until the callback succeeds.
        /// </summary>
        protected Socket BuildSocket(IPEndPoint remoteEndpoint) {
            // Timeouts of 0 mean no timeout, so Receive and Send in the loops wait indefinitely;
            // the linger option makes Close wait up to 2 seconds for unsent data.
            Socket newSocket = new Socket(this.AddressFamily, this.SocketType, this.ProtocolType) {
                //Non blocking mode would cause busy waiting because 
                //we call .Receive and .Send synchronously.
                Blocking = true,

                //Blocking send
                SendTimeout = 0,

                //Send Buffer Size 8k
                SendBufferSize = 8192,

                //Blocking receive
                ReceiveTimeout = 0,

                //Receive Buffer Size 8k
                ReceiveBufferSize = 8192,

                //Enable Nagle algorithm
                NoDelay = false,

                //Linger a bit
                LingerState = new LingerOption(true, 2)
            };
            var connectEventArgs = new SocketAsyncEventArgs();
            connectEventArgs.RemoteEndPoint = remoteEndpoint;
            connectEventArgs.Completed += this.Connected;
            // The handler reads and writes through socket, so it is stored before the connect starts.
            // ConnectAsync returns false when it finishes synchronously, and then Completed is not
            // raised, so the handler is called here.
            socket = newSocket;
            if (!newSocket.ConnectAsync(connectEventArgs)) {
                this.Connected(newSocket, connectEventArgs);
            }
            return newSocket;
        }

        /// <summary>
        /// Runs either on the thread that completes the async connect or directly from BuildSocket.
        /// Only a successful connect starts the two loops, so after a failure nothing ever fills
        /// incomingPackets.
        /// </summary>
        private void Connected(object sender, SocketAsyncEventArgs e) {
            if (e.SocketError == SocketError.Success) {
                UdpLog.Info($"[{nameof(DotNetTcpSocket)}] connected {this.socket.LocalEndPoint} -> {this.RemoteEndPoint}");
                this.connected = true;
                this.readingThread = this.PlatformThread.CreateThread($"{nameof(DotNetTcpSocket)} ReadLoop", this.ReadLoop);
                this.writingThread = this.PlatformThread.CreateThread($"{nameof(DotNetTcpSocket)} WriteLoop", this.WriteLoop);
                this.readingThread.Start();
                this.writingThread.Start();
            }
            else {
                UdpLog.Warn($"[{nameof(DotNetTcpSocket)}] failed to connect to {this.RemoteEndPoint}");
                this.HandleSocketError(e.SocketError);
            }
        }

        public override bool Poll(int timeout) {
            // Waits on the message queue rather than the socket, because ReadLoop owns all reads.
            return this.incomingPackets.Poll(timeout);
        }

        /// <summary>
        /// Returns 0 when no message is queued, -1 when the message is larger than the smaller of
        /// bufferSize and buffer.Length, and otherwise its size. For example, a 1500-byte message
        /// with bufferSize 1024 gives -1, and that message is discarded. remoteEndpoint is always
        /// set to the connected peer.
        /// </summary>
        public override int ReceiveData(byte[] buffer, int bufferSize, ref UdpEndPoint remoteEndpoint) {
            remoteEndpoint = this.RemoteEndPoint;
            TCPMessage msg;
            if (this.incomingPackets.TryNonBlockingDequeue(out msg)) {
                if (msg.Size > Math.Min(bufferSize, buffer.Length)) {
                    UdpLog.Error(
                        $"[{nameof(DotNetTcpSocket)}.{nameof(ReceiveData)}] Incoming packet size of: {msg.Size} exceeds receive buffer size of: {Math.Min(bufferSize, buffer.Length)}.");
                    this.inPacketPool.PutObject(msg.Buffer);
                    return -1;
                }
                Buffer.BlockCopy(msg.Buffer, 0, buffer, 0, msg.Size);
                this.inPacketPool.PutObject(msg.Buffer);
                return msg.Size;
            }
            return 0;
        }

        /// <summary>
        /// Queues a copy and returns bytesToSend at once, so write failures surface only in
        /// WriteLoop. Any endpoint other than RemoteEndPoint throws InvalidOperationException.
        /// </summary>
        public override int SendData(byte[] buffer, int bytesToSend, UdpEndPoint endpoint) {
            if (endpoint != this.RemoteEndPoint) {
                throw new InvalidOperationException();
            }
            var msg = new TCPMessage() {
                Size = bytesToSend,
                Buffer = this.outPacketPool.GetObject()
            };
            Buffer.BlockCopy(buffer, 0, msg.Buffer, 0, bytesToSend);
            this.outgoingPackets.Enqueue(msg);
            return bytesToSend;
        }

        public bool Connected() {
            return this.connected;
        }

        /// <summary>
        /// stop is set first so the loops leave at their next check, and shutdown runs only if no
        /// loop already did it. Closing the socket also ends a loop blocked in Receive or Send,
        /// which then exits through its ObjectDisposedException or SocketException path.
        /// </summary>
        public override void Dispose() {
            UdpLog.Debug(
                $"Socket.Dispose: Shutdown, Disconnect and Close the Socket. connected={this.socket.Connected} {this.RemoteEndPoint.Address?.ToString()}");
            this.stop = true;
            if (this.socket.Connected && !this.shutdown) {
                this.TrySocketShutdown();
            }

            this.shutdown = true;
            this.incomingPackets.Close();
            this.outgoingPackets.Close();
            this.socket.Close();
            base.Dispose();
        }

        /// <summary>
        /// Shutdown then Disconnect; Shutdown wakes the other loop, which may close the socket
        /// first, so either call may fail.
        /// </summary>
        private void TrySocketShutdown() {
            // Disconnect(false) means the socket is not reused; any exception here is only logged
            // at debug level.
            try {
                this.socket.Shutdown(SocketShutdown.Both);
                this.socket.Disconnect(false);
            }
            catch (Exception ex) {
                UdpLog.Debug("Socket Shutdown Exception: $" + ex.Message);
            }
        }

        /// <summary>
        /// Maps the error first, so connected is already cleared when Error is recorded and logged.
        /// </summary>
        protected override void HandleSocketException(SocketException exn) {
            this.HandleSocketError(exn.SocketErrorCode);
            base.HandleSocketException(exn);
        }

        private void HandleSocketError(SocketError error) {
            switch (error) {
                //SocketError.ConnectionReset (10054), ConnectionAborted (10053)
                case SocketError.ConnectionAborted:
                case SocketError.ConnectionReset:
                case SocketError.ConnectionRefused:
                    this.connected = false;
                    break;
            }
        }

        /// <summary>
        /// Each frame is handled in four steps: read exactly 2 prefix bytes, decode the length,
        /// read exactly that many payload bytes into a pooled buffer, then queue it. Receive can
        /// return fewer bytes than asked, so each part loops on offset; for example, a 300-byte
        /// payload arriving as 200 and then 100 bytes takes two calls.
        /// </summary>
        private void ReadLoop() {
            byte[] preBuffer = new byte[2];

            try {
                while (!this.stop) {
                    int offset = 0;
                    while (offset != preBuffer.Length && !this.stop) {
                        try {
                            offset += this.ReceiveSome(preBuffer, offset, preBuffer.Length - offset);
                        }
                        catch (SocketException ex) {
                            // Retryable errors sleep and then retry the same read; any other error
                            // goes to the outer catch.
                            HandleSocketIOException(ex);
                        }
                    }

                    // The byte order comes from UdpMath and has to match CopyShortTo in WriteLoop.
                    var length = UdpMath.ShortFromBytes(preBuffer);
                    byte[] buffer = this.inPacketPool.GetObject();
                    if (buffer.Length < length) {
                        UdpLog.Error(
                            $"[{nameof(DotNetTcpSocket)}.{nameof(ReadLoop)}] Incoming packet size of: {length} exceeds expected buffer size of: {buffer.Length}.");
                        this.inPacketPool.PutObject(buffer);
                        // Thrown outside the inner try, so it skips the retry handling and closes
                        // the connection through the outer catch.
                        throw new SocketException((int)SocketError.MessageSize);
                    }
                    
                    offset = 0;
                    while (offset != length && !this.stop) {
                        try {
                            offset += this.ReceiveSome(buffer, offset, length - offset);
                        }
                        catch (SocketException ex) {
                            HandleSocketIOException(ex);
                        }
                    }

                    // The queue now owns the buffer until ReceiveData returns it to the pool.
                    this.incomingPackets.Enqueue(new TCPMessage() {
                        Buffer = buffer,
                        Size = length
                    });
                }
            }
            catch (SocketException ex) {
                // Reached on any non-retryable error, including the peer close reported by
                // ReceiveSome and an oversized frame. The connection is marked down and the socket
                // closed, which also makes WriteLoop's later socket calls fail.
                UdpLog.Error($"ReadLoop.SocketException: errorCode=[{ex.SocketErrorCode}] msg=[{ex.Message}] Shutdown and Close the Socket.");
                this.connected = false;
                if (this.socket.Connected && ex.SocketErrorCode != SocketError.Shutdown) {
                    this.TrySocketShutdown();
                }
                this.shutdown = true;
                this.socket.Close();
            }
            catch (ObjectDisposedException) {
                // The socket was closed by Dispose or by WriteLoop, so the loop just ends.
                this.stop = true;
            }
        }

        /// <summary>
        /// Receive returns 0 once the peer has closed the connection; that ends the read loop.
        /// </summary>
        private int ReceiveSome(byte[] buffer, int offset, int size) {
            // The socket is blocking, so this waits until at least one byte arrives, the
            // connection closes or the socket is closed.
            int received = this.socket.Receive(buffer, offset, size, SocketFlags.None);
            if (received == 0) {
                throw new SocketException((int)SocketError.ConnectionReset);
            }
            return received;
        }

        /// <summary>
        /// Sleeps 30 ms and returns for the three codes that mean try again, so the caller repeats
        /// its call; any other code is rethrown to the loop's outer catch.
        /// </summary>
        private static void HandleSocketIOException(SocketException ex) {
            switch (ex.SocketErrorCode) {
                case SocketError.WouldBlock:
                case SocketError.IOPending:
                case SocketError.NoBufferSpaceAvailable:
                    // socket buffer is probably full, wait and try again
                    Thread.Sleep(30);
                    break;
                default:
                    throw ex;
            }
        }

        private void WriteLoop() {
            try {
                var preBuffer = new byte[2];
                while (!this.stop) {
                    TCPMessage msg;
                    if (this.outgoingPackets.TryDequeue(out msg)) {
                        if (msg.Buffer.Length < msg.Size) {
                            // this would be a bug
                            UdpLog.Error("[DotNetTcpSocket.WriteLoop] Buffer Overrun!");
                        }
                        // The length written is the smaller of the buffer length and Size. For
                        // example, Size 100 in a 2048-byte buffer writes prefix 100, then 100
                        // payload bytes.
                        UdpMath.CopyShortTo((ushort)Math.Min(msg.Buffer.Length, msg.Size), preBuffer);
                        bool successfullySent;
                        // On a retryable error, both the prefix and the payload are sent again
                        // from the start, until one pass succeeds.
                        do {
                            successfullySent = false;
                            try {
                                this.socket.Send(preBuffer, SocketFlags.None);
                                this.socket.Send(msg.Buffer, msg.Size, SocketFlags.None);
                                successfullySent = true;
                            }
                            catch (SocketException ex) {
                                HandleSocketIOException(ex);
                            }
                        } while (!successfullySent);
                        // The buffer goes back to the pool only after a successful send.
                        this.outPacketPool.PutObject(msg.Buffer);
                    }
                }
            }
            catch (SocketException ex) {
                // Shuts down unless the error itself was Shutdown, then closes the socket, which
                // also ends ReadLoop's blocked Receive.
                UdpLog.Error($"WriteLoop.SocketException: errorCode=[{ex.SocketErrorCode}] msg=[{ex.Message}] Shutdown and Close the Socket.");
                if (this.socket.Connected && ex.SocketErrorCode != SocketError.Shutdown) {
                    this.TrySocketShutdown();
                }
                this.shutdown = true;
                this.socket.Close();
            }
            catch (ObjectDisposedException) {
                this.stop = true;
            }
        }
    }
}
