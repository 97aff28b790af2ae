// Written for this program, not one of BestHTTP's files: the WebSocket the game calls, on
// System.Net.WebSockets.ClientWebSocket.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

    /// <summary>
    /// A WebSocket connection; its events are raised on the main thread, during the player loop.
    /// </summary>
    public sealed class WebSocket
    {
        /// <summary>
        /// These handlers are never invoked directly from the receive task; each call is queued
        /// through delegator.Post.
        /// </summary>
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketErrorDelegate OnError;
        public OnWebSocketClosedDelegate OnClosed;

        public Uri Uri { get; private set; }

        ClientWebSocket client;
        HTTPUpdateDelegator delegator;
        /// <summary>
        /// This is the tail of the send chain. It starts completed so that the first Send goes out
        /// at once, and every later Send chains onto it.
        /// </summary>
        Task sending = Task.CompletedTask;

        public WebSocket(Uri uri)
        {
            Uri = uri;
        }

        /// <summary>
        /// This is false before Open, while still connecting, and after the socket has closed.
        /// </summary>
        public bool IsOpen { get { return client != null && client.State == WebSocketState.Open; } }

        public void Open()
        {
            delegator = HTTPUpdateDelegator.CheckInstance();
            client = new ClientWebSocket();
            // Open returns at once. Connecting and receiving both happen in Run on a thread-pool
            // task.
            Task.Run(Run);
        }

        async Task Run()
        {
            try
            {
                // A failed connect falls into the catch below, where it is reported through
                // OnError.
                await client.ConnectAsync(Uri, CancellationToken.None);
                delegator.Post(() => { if (OnOpen != null) OnOpen(this); });
                byte[] buffer = new byte[8192];
                StringBuilder text = new StringBuilder();
                while (true)
                {
                    // A message longer than the 8192-byte buffer arrives over several reads, each
                    // with EndOfMessage false until the last one. The pieces accumulate in text
                    // until then.
                    WebSocketReceiveResult result = await client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        // A close frame that carries no status gives WebSocketCloseStatus.Empty,
                        // which becomes the code 1005.
                        UInt16 code = (UInt16)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
                        string reason = result.CloseStatusDescription;
                        delegator.Post(() => { if (OnClosed != null) OnClosed(this, code, reason); });
                        return;
                    }
                    // Binary frames are decoded as UTF-8 too and delivered through OnMessage like
                    // text frames.
                    text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    if (result.EndOfMessage)
                    {
                        // The string is copied out before Clear because the posted lambda runs
                        // later, after the builder has moved on to the next message.
                        string message = text.ToString();
                        text.Clear();
                        delegator.Post(() => { if (OnMessage != null) OnMessage(this, message); });
                    }
                }
            }
            catch (Exception e)
            {
                // Failures raised once the socket is already Closed are dropped. Any other
                // failure, including a failed connect, is posted to OnError.
                if (client.State != WebSocketState.Closed)
                    delegator.Post(() => { if (OnError != null) OnError(this, e); });
            }
        }

        // Messages go out one after another, in the order they were sent.
        public void Send(string message)
        {
            ArraySegment<byte> bytes = new ArraySegment<byte>(Encoding.UTF8.GetBytes(message));
            // The lock stops two concurrent Sends from both continuing the same tail. The
            // continuation runs whether the previous send succeeded or failed, so one failed send
            // does not stall the ones queued after it.
            lock (this)
                sending = sending.ContinueWith(t => client.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
        }

        public void Close()
        {
            // Calling Close before Open, while connecting, or after closing does nothing.
            if (!IsOpen)
                return;
            try
            {
                // Only the close frame is sent and the task is not awaited. The receive loop
                // raises OnClosed once the peer's close frame comes back.
                client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None);
            }
            catch (InvalidOperationException)
            {
                // Open but not yet done connecting: dropped at once instead.
                client.Abort();
            }
        }
    }
}
