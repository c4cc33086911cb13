// Stand-in for the Telepathy TCP message library (not served by NuGet): length-prefixed frames
// over TCP. Receive threads queue messages; GetNextMessage takes them on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Telepathy
{
    public enum EventType
    {
        Connected,
        Data,
        Disconnected
    }

    public struct Message
    {
        public readonly int connectionId;
        public readonly EventType eventType;
        public readonly byte[] data;

        public Message(int newConnectionId, EventType newEventType, byte[] newData)
        {
            connectionId = newConnectionId;
            eventType = newEventType;
            data = newData;
        }
    }

    public abstract class Common
    {
        private readonly ConcurrentQueue<Message> messages = new ConcurrentQueue<Message>();

        public bool GetNextMessage(out Message message)
        {
            return messages.TryDequeue(out message);
        }

        /// <summary>
        /// Reads frames (a 4-byte big-endian length, then the bytes) until the socket closes.
        /// </summary>
        protected void ReceiveLoop(int connectionId, TcpClient client)
        {
            messages.Enqueue(new Message(connectionId, EventType.Connected, null));
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] header = new byte[4];
                while (ReadExactly(stream, header))
                {
                    int size = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 0));
                    // Any length in the header is allocated here; Telepathy refuses a frame over
                    // its MaxMessageSize and closes that connection.
                    byte[] data = new byte[size];
                    if (!ReadExactly(stream, data))
                    {
                        break;
                    }
                    messages.Enqueue(new Message(connectionId, EventType.Data, data));
                }
            }
            catch (Exception)
            {
            }
            client.Close();
            OnClosed(connectionId);
            messages.Enqueue(new Message(connectionId, EventType.Disconnected, null));
        }

        protected abstract void OnClosed(int connectionId);

        protected static bool SendFrame(TcpClient client, byte[] data)
        {
            try
            {
                byte[] frame = new byte[data.Length + 4];
                BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length)).CopyTo(frame, 0);
                data.CopyTo(frame, 4);
                lock (client)
                {
                    client.GetStream().Write(frame, 0, frame.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool ReadExactly(NetworkStream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = stream.Read(buffer, read, buffer.Length - read);
                if (count <= 0)
                {
                    return false;
                }
                read += count;
            }
            return true;
        }
    }

    public class Server : Common
    {
        private TcpListener listener;
        private readonly ConcurrentDictionary<int, TcpClient> clients = new ConcurrentDictionary<int, TcpClient>();
        private int lastConnectionId;

        public bool Active { get; private set; }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Any, port);
            // A port left in TIME_WAIT by earlier connections can be listened on again.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Active = true;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Active = false;
            listener?.Stop();
            foreach (TcpClient client in clients.Values)
            {
                client.Close();
            }
        }

        public bool Send(int connectionId, byte[] data)
        {
            return clients.TryGetValue(connectionId, out TcpClient client) && SendFrame(client, data);
        }

        public bool Disconnect(int connectionId)
        {
            if (clients.TryGetValue(connectionId, out TcpClient client))
            {
                client.Close();
                return true;
            }
            return false;
        }

        protected override void OnClosed(int connectionId)
        {
            clients.TryRemove(connectionId, out _);
        }

        private void AcceptLoop()
        {
            try
            {
                while (Active)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    int connectionId = Interlocked.Increment(ref lastConnectionId);
                    clients[connectionId] = client;
                    new Thread(() => ReceiveLoop(connectionId, client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                Active = false;
            }
        }
    }

    public class Client : Common
    {
        private TcpClient client;

        public bool Connected { get; private set; }

        /// <summary>
        /// Connects before it returns; a refused connection leaves Connected false.
        /// </summary>
        public void Connect(string ip, int port)
        {
            try
            {
                client = new TcpClient();
                client.NoDelay = true;
                // This blocks until connected; Telepathy's Connect returns at once and connects on
                // a thread of its own.
                client.Connect(ip, port);
                Connected = true;
                new Thread(() => ReceiveLoop(0, client)) { IsBackground = true }.Start();
            }
            catch (Exception)
            {
                Connected = false;
            }
        }

        public bool Send(byte[] data)
        {
            return Connected && SendFrame(client, data);
        }

        public void Disconnect()
        {
            client?.Close();
            Connected = false;
        }

        protected override void OnClosed(int connectionId)
        {
            Connected = false;
        }
    }
}
