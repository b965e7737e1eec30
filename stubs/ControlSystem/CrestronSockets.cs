// Stand-in for the control system's SDK (Crestron.SimplSharp.CrestronSockets): a TCP client over
// System.Net.Sockets that reports each change of its status.
using System;
using System.Net.Sockets;
using System.Threading;

namespace Crestron.SimplSharp.CrestronSockets
{
    /// <summary>
    /// The SDK's SocketStatus has more members than these four, such as SOCKET_STATUS_WAITING and
    /// SOCKET_STATUS_LINK_LOST; this stub never reports any status outside this list.
    /// </summary>
    public enum SocketStatus
    {
        SOCKET_STATUS_NO_CONNECT,
        SOCKET_STATUS_CONNECTED,
        SOCKET_STATUS_CONNECT_FAILED,
        SOCKET_STATUS_BROKEN_REMOTELY,
    }

    public enum SocketErrorCodes
    {
        SOCKET_OK,
        SOCKET_NOT_CONNECTED,
    }

    public delegate void TCPClientSocketStatusChangeEventHandler(TCPClient client, SocketStatus status);
    public delegate void TCPClientConnectCallback(TCPClient client);
    public delegate void TCPClientReceiveCallback(TCPClient client, int numberOfBytesReceived);

    public class TCPClient : IDisposable
    {
        readonly object sync = new object();
        Socket socket;
        SocketStatus status = SocketStatus.SOCKET_STATUS_NO_CONNECT;

        public string AddressClientConnectedTo { get; set; }
        public int PortNumber { get; set; }
        /// <summary>
        /// The buffer is fixed at 65536 bytes here, whereas the SDK's TCPClient takes its buffer
        /// size as a constructor argument.
        /// </summary>
        public byte[] IncomingDataBuffer { get; } = new byte[65536];
        public SocketStatus ClientStatus { get { return status; } }

        public event TCPClientSocketStatusChangeEventHandler SocketStatusChange;

        public void ConnectToServerAsync(TCPClientConnectCallback callback)
        {
            var attempt = new Socket(SocketType.Stream, ProtocolType.Tcp);
            lock (sync)
                socket = attempt;
            RunOnOwnThread(() =>
            {
                var result = SocketStatus.SOCKET_STATUS_CONNECTED;
                try
                {
                    attempt.Connect(AddressClientConnectedTo, PortNumber);
                }
                catch (Exception)
                {
                    result = SocketStatus.SOCKET_STATUS_CONNECT_FAILED;
                }
                if (ChangeStatus(attempt, result))
                    callback(this);
            });
        }

        public void ReceiveDataAsync(TCPClientReceiveCallback callback)
        {
            Socket current = socket;
            RunOnOwnThread(() =>
            {
                int count = 0;
                try
                {
                    count = current.Receive(IncomingDataBuffer);
                }
                catch (Exception)
                {
                }
                if (count == 0 && !ChangeStatus(current, SocketStatus.SOCKET_STATUS_BROKEN_REMOTELY))
                    return;
                callback(this, count);
            });
        }

        public SocketErrorCodes SendData(byte[] buffer, int offset, int count)
        {
            try
            {
                socket.Send(buffer, offset, count, SocketFlags.None);
                return SocketErrorCodes.SOCKET_OK;
            }
            catch (Exception)
            {
                return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            }
        }

        public void DisconnectFromServer()
        {
            ChangeStatus(socket, SocketStatus.SOCKET_STATUS_NO_CONNECT);
        }

        public void Dispose()
        {
            SocketStatusChange = null;
            DisconnectFromServer();
        }

        /// <summary>
        /// The socket's own threads, as on the control system, so that a busy thread pool does not
        /// hold back a receive until two replies run together.
        /// </summary>
        static void RunOnOwnThread(ThreadStart work)
        {
            new Thread(work) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Applies a status that comes from the given socket, and returns false when that socket has
        /// since been replaced or closed. Any status but connected closes the socket.
        /// </summary>
        bool ChangeStatus(Socket from, SocketStatus newStatus)
        {
            bool changed;
            lock (sync)
            {
                if (from != socket)
                    return false;
                if (newStatus != SocketStatus.SOCKET_STATUS_CONNECTED)
                {
                    if (socket != null)
                        socket.Close();
                    socket = null;
                }
                changed = status != newStatus;
                status = newStatus;
            }
            var handler = SocketStatusChange;
            if (changed && handler != null)
                handler(this, newStatus);
            return true;
        }
    }
}
