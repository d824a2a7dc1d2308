// Stand-in for the Photon client library (ExitGames.Client.Photon): PhotonPeer over TCP, listener interface, messages and enums.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon.Server;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Udp,
        Tcp
    }

    public enum PeerStateValue
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting
    }

    public enum DebugLevel
    {
        OFF,
        ERROR,
        WARNING,
        INFO,
        ALL
    }

    /// <summary>
    /// The members take the default values from 0 upward here, unlike Photon's StatusCode, which
    /// gives each one a fixed code such as Connect = 1024, so casts to or from int give other
    /// numbers than with Photon.
    /// </summary>
    public enum StatusCode
    {
        Connect,
        Disconnect,
        Exception,
        ExceptionOnConnect,
        SendError,
        EncryptionEstablished,
        EncryptionFailedToEstablish,
        TimeoutDisconnect,
        DisconnectByServer,
        DisconnectByServerUserLimit,
        DisconnectByServerLogic
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);

        void OnOperationResponse(OperationResponse operationResponse);

        void OnStatusChanged(StatusCode statusCode);

        void OnEvent(EventData eventData);
    }

    public class OperationResponse
    {
        public byte OperationCode { get; set; }

        public short ReturnCode { get; set; }

        public string DebugMessage { get; set; }

        public Dictionary<byte, object> Parameters { get; set; }
    }

    public class EventData
    {
        public byte Code { get; set; }

        public Dictionary<byte, object> Parameters { get; set; }
    }

    public class PhotonPeer
    {
        private class Connection
        {
            public TcpClient Client = new TcpClient();
            public NetworkStream Stream;
            public bool Closed;
        }

        private readonly IPhotonPeerListener listener;
        private readonly object sync = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private Connection connection;

        /// <summary>
        /// The protocolType argument is ignored and this stub always connects over TCP, whereas
        /// Photon's PhotonPeer uses the protocol it is given, UDP included.
        /// </summary>
        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            this.listener = listener;
            PeerState = PeerStateValue.Disconnected;
        }

        public PeerStateValue PeerState { get; private set; }

        /// <summary>
        /// Both values are stored but never read here, while Photon uses them to tune timeout and
        /// resend behaviour.
        /// </summary>
        public int DisconnectTimeout { get; set; }

        public int SentCountAllowance { get; set; }

        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            return Protocol.RegisterType(customType, code, serializeMethod, constructor);
        }

        /// <summary>
        /// The applicationName argument is ignored here, while Photon sends it to the server when
        /// it connects.
        /// </summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            if (PeerState != PeerStateValue.Disconnected)
            {
                return false;
            }
            int colon = serverAddress == null ? -1 : serverAddress.LastIndexOf(':');
            int port;
            if (colon <= 0 || !int.TryParse(serverAddress.Substring(colon + 1), out port))
            {
                throw new ArgumentException("Server address must be \"host:port\": " + serverAddress);
            }
            string host = serverAddress.Substring(0, colon);
            var conn = new Connection();
            connection = conn;
            PeerState = PeerStateValue.Connecting;
            new Thread(() => Run(conn, host, port)) { IsBackground = true, Name = "PhotonPeer reader" }.Start();
            return true;
        }

        public void Disconnect()
        {
            Connection conn = connection;
            if (conn == null || PeerState == PeerStateValue.Disconnected || PeerState == PeerStateValue.Disconnecting)
            {
                return;
            }
            PeerState = PeerStateValue.Disconnecting;
            Close(conn, StatusCode.Disconnect);
            conn.Client.Close();
        }

        public void Service()
        {
            int count;
            lock (sync)
            {
                count = queue.Count;
            }
            // Only what was queued before this call; callbacks queued meanwhile wait for the next Service().
            for (int i = 0; i < count; i++)
            {
                Action action;
                lock (sync)
                {
                    action = queue.Dequeue();
                }
                action();
            }
        }

        /// <summary>
        /// No key exchange happens: the EncryptionEstablished status is simply queued, whereas
        /// Photon's EstablishEncryption first trades keys with the server.
        /// </summary>
        public bool EstablishEncryption()
        {
            if (PeerState != PeerStateValue.Connected)
            {
                QueueDebug(DebugLevel.ERROR, "EstablishEncryption() needs a connected peer");
                return false;
            }
            Enqueue(connection, () => listener.OnStatusChanged(StatusCode.EncryptionEstablished));
            return true;
        }

        /// <summary>
        /// The frame is written at once on the calling thread, and only the encrypt flag travels
        /// with the message, which is not itself encrypted. Photon instead queues operations until
        /// Service or SendOutgoingCommands and encrypts the parameters when asked.
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
        {
            Connection conn = connection;
            if (PeerState != PeerStateValue.Connected)
            {
                QueueDebug(DebugLevel.ERROR, "OpCustom(" + customOpCode + ") dropped: peer is " + PeerState);
                return false;
            }
            byte[] message;
            try
            {
                message = Protocol.SerializeOperationRequest(new OperationRequest { OperationCode = customOpCode, Parameters = customOpParameters, Encrypt = encrypt });
            }
            catch (Exception ex)
            {
                QueueDebug(DebugLevel.ERROR, "OpCustom(" + customOpCode + ") not sent: " + ex.Message);
                return false;
            }
            try
            {
                lock (conn)
                {
                    Protocol.WriteFrame(conn.Stream, message);
                }
                return true;
            }
            catch (Exception ex)
            {
                QueueDebug(DebugLevel.ERROR, "OpCustom(" + customOpCode + ") send failed: " + ex.Message);
                conn.Client.Close();
                return false;
            }
        }

        private void Run(Connection conn, string host, int port)
        {
            try
            {
                conn.Client.NoDelay = true;
                conn.Client.Connect(host, port);
                conn.Stream = conn.Client.GetStream();
            }
            catch (Exception ex)
            {
                Enqueue(conn, () => listener.DebugReturn(DebugLevel.ERROR, "Connect to " + host + ":" + port + " failed: " + ex.Message));
                Enqueue(conn, () => listener.OnStatusChanged(StatusCode.ExceptionOnConnect));
                Close(conn, StatusCode.Disconnect);
                conn.Client.Close();
                return;
            }
            Enqueue(conn, () =>
            {
                PeerState = PeerStateValue.Connected;
                listener.OnStatusChanged(StatusCode.Connect);
            });
            try
            {
                byte[] frame;
                while ((frame = Protocol.ReadFrame(conn.Stream)) != null)
                {
                    object message;
                    try
                    {
                        message = Protocol.DeserializeMessage(frame);
                    }
                    catch (Exception ex)
                    {
                        string text = "Received message could not be read: " + ex.Message;
                        Enqueue(conn, () => listener.DebugReturn(DebugLevel.ERROR, text));
                        continue;
                    }
                    var response = message as OperationResponse;
                    var eventData = message as EventData;
                    if (response != null)
                    {
                        Enqueue(conn, () => listener.OnOperationResponse(response));
                    }
                    else if (eventData != null)
                    {
                        Enqueue(conn, () => listener.OnEvent(eventData));
                    }
                }
            }
            catch (Exception)
            {
            }
            Close(conn, StatusCode.DisconnectByServer);
            conn.Client.Close();
        }

        private void Enqueue(Connection conn, Action action)
        {
            lock (sync)
            {
                if (!conn.Closed)
                {
                    queue.Enqueue(action);
                }
            }
        }

        // Queues the final status of a connection; nothing from that connection is queued after it.
        private void Close(Connection conn, StatusCode statusCode)
        {
            lock (sync)
            {
                if (conn.Closed)
                {
                    return;
                }
                conn.Closed = true;
                queue.Enqueue(() =>
                {
                    PeerState = PeerStateValue.Disconnected;
                    listener.OnStatusChanged(statusCode);
                });
            }
        }

        private void QueueDebug(DebugLevel level, string message)
        {
            lock (sync)
            {
                queue.Enqueue(() => listener.DebugReturn(level, message));
            }
        }
    }
}
