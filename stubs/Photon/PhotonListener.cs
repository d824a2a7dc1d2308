// Stand-in for the Photon server side (no Photon product): loopback TCP listener speaking the same framing and codec as PhotonPeer.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon.Server
{
    public class OperationRequest
    {
        public byte OperationCode { get; set; }

        public Dictionary<byte, object> Parameters { get; set; }

        public bool Encrypt { get; set; }
    }

    // Callbacks of all connections are raised one at a time on background threads, while holding SyncRoot.
    // Code that sends from other threads (timers) should lock SyncRoot too.
    public class PhotonListener
    {
        private readonly TcpListener listener;
        private readonly List<PeerConnection> connections = new List<PeerConnection>();
        private int nextId;

        public PhotonListener(IPAddress address, int port)
        {
            if (!IPAddress.IsLoopback(address))
            {
                throw new ArgumentException("Only loopback addresses are allowed", "address");
            }
            listener = new TcpListener(address, port);
            SyncRoot = new object();
        }

        public event Action<PeerConnection> ClientConnected;

        public event Action<PeerConnection, OperationRequest> OperationRequestReceived;

        public event Action<PeerConnection> ClientDisconnected;

        public object SyncRoot { get; private set; }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "PhotonListener accept" }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (connections)
            {
                foreach (PeerConnection connection in connections.ToArray())
                {
                    connection.Disconnect();
                }
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                client.NoDelay = true;
                var connection = new PeerConnection(Interlocked.Increment(ref nextId), client);
                lock (connections)
                {
                    connections.Add(connection);
                }
                new Thread(() => Read(connection)) { IsBackground = true, Name = "PeerConnection " + connection.Id }.Start();
            }
        }

        private void Read(PeerConnection connection)
        {
            Raise(() => ClientConnected?.Invoke(connection));
            try
            {
                byte[] frame;
                while ((frame = Protocol.ReadFrame(connection.Stream)) != null)
                {
                    OperationRequest request = null;
                    try
                    {
                        request = Protocol.DeserializeMessage(frame) as OperationRequest;
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("PhotonListener: connection " + connection.Id + " sent an unreadable message: " + ex.Message);
                    }
                    if (request != null)
                    {
                        Raise(() => OperationRequestReceived?.Invoke(connection, request));
                    }
                }
            }
            catch (Exception ex)
            {
                if (connection.IsConnected)
                {
                    Console.Error.WriteLine("PhotonListener: connection " + connection.Id + " dropped: " + ex.Message);
                }
            }
            connection.Disconnect();
            lock (connections)
            {
                connections.Remove(connection);
            }
            Raise(() => ClientDisconnected?.Invoke(connection));
        }

        private void Raise(Action callback)
        {
            lock (SyncRoot)
            {
                try
                {
                    callback();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("PhotonListener: callback failed: " + ex);
                }
            }
        }
    }

    public class PeerConnection
    {
        private readonly TcpClient client;

        internal PeerConnection(int id, TcpClient client)
        {
            Id = id;
            this.client = client;
            Stream = client.GetStream();
            IsConnected = true;
        }

        public int Id { get; private set; }

        // Free slot for the server's per-connection state.
        public object Tag { get; set; }

        public bool IsConnected { get; private set; }

        internal NetworkStream Stream { get; private set; }

        public bool SendOperationResponse(OperationResponse response)
        {
            return Send(Protocol.SerializeOperationResponse(response));
        }

        public bool SendEvent(EventData eventData)
        {
            return Send(Protocol.SerializeEventData(eventData));
        }

        public void Disconnect()
        {
            IsConnected = false;
            client.Close();
        }

        private bool Send(byte[] message)
        {
            try
            {
                lock (this)
                {
                    Protocol.WriteFrame(Stream, message);
                }
                return true;
            }
            catch (Exception)
            {
                Disconnect();
                return false;
            }
        }
    }
}
