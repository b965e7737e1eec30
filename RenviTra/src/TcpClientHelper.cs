/*
 * Keeps a Crestron TCPClient connected to one address and raises error, received-bytes and status
 * events. Connect starts an async connect; the status handler starts one receive loop on the first
 * connected status, and the loop re-arms after each read. Received bytes are copied and raised on
 * another thread through CrestronInvoke. When a connection that was up drops while SocketEnable is
 * set, a repeating CTimer calls reconnect each interval until a connected status stops it.
 */
using System;
using System.Text;
using Crestron.SimplSharp;                          // For Basic SIMPL# Classes
using Crestron.SimplSharp.CrestronSockets;          // For TCP//IP Client

namespace RenviTra
{
    public class TcpClientHelper
    {
        /// <summary>
        /// Replaced on each Connect; reconnect, Send and the receive loop all use whichever client
        /// is current.
        /// </summary>
        private TCPClient myClient;
        public TCPClient MyClient
        {
            get { return myClient; }
        }
        private CTimer reconnectTimer;
        /// <summary>
        /// Set by Connect and cleared by Disconnect; a drop starts reconnecting only while it is
        /// true.
        /// </summary>
        bool SocketEnable = false;
        /// <summary>
        /// Set when the timer starts and cleared only on a connected status, so further drops
        /// during the cycle start no second timer.
        /// </summary>
        bool reconnecting = false;
        int reconnectInterval = 0;
        CrestronLog crestronLog = new CrestronLog("TcpClientHelper");

        /// <summary>
        /// MainProg reads this before sending. It becomes true on the first connected status and
        /// false on the next non-connected one, and it keeps a second receive chain from starting.
        /// </summary>
        public bool socketConnected = false;

        #region Public Methods

        //构造函数
        public TcpClientHelper(int reconnectInterval)
        {
            this.reconnectInterval = reconnectInterval;
        }

        #endregion

        #region Public Events

        public event Action<string> OnError;

        public event Action<byte[]> OnReceivedBytes;

        public event Action<SocketStatus> ConnectionStatus;

        #endregion

        #region Public Methods
        //连接函数
        public void Connect(string IP, int port)
        {
            try
            {
                // A repeated Connect drops the old client so its status events stop feeding this
                // helper, and the new client starts its own receive loop.
                if (myClient != null)
                {
                    myClient.SocketStatusChange -= myClient_SocketStatusChange;
                    myClient.Dispose();
                    myClient = null;
                    socketConnected = false;
                }

                myClient = new TCPClient();

                myClient.SocketStatusChange += myClient_SocketStatusChange;     // event handler for status changes

                SocketEnable = true;

                //异步连接
                try
                {
                    CrestronConsole.PrintLine("xxxxxxxx ip: {0}, port: {1}", IP, port);
                    myClient.AddressClientConnectedTo = IP;//IP地址
                    myClient.PortNumber = port;//端口号
                    // Returns before the connect finishes. The result is seen only through
                    // myClient_SocketStatusChange, since ConnectCallback does nothing.
                    myClient.ConnectToServerAsync(ConnectCallback);
                    crestronLog.PrintLine("------TCP/IP client connecting: {0}", IP);
                }
                catch (Exception ex)
                {
                    if (OnError != null)
                        OnError(ex.Message);
                    ErrorLog.Error("------Error when TCP/IP connect: {0}", ex.Message);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Error("------Error when TCP/IP connect: {0}", ex.Message);
            }
        }
        //断开连接函数
        public void Disconnect()
        {
            if (myClient != null)
            {
                try
                {
                    SocketEnable = false;
                    // SocketEnable is cleared first, so the status change this causes does not
                    // start a reconnect, and a reconnect timer that is running is stopped.
                    if (reconnectTimer != null)
                        reconnectTimer.Stop();
                    myClient.DisconnectFromServer();
                }
                catch (Exception ex)
                {
                    if (OnError != null)
                        OnError(ex.Message);
                    ErrorLog.Error("------Error when TCP/IP disconnect: {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// 重连，断后可用
        /// </summary>
        public void reconnect()//ip and port stay the same
        {
            // Outside a reconnect cycle this only starts the timer, so the first attempt comes one
            // interval later.
            try
            {
                // While the timer cycle runs, each tick drops the client's current state and
                // starts a fresh async connect to the same address and port.
                if (reconnecting) //if could havent reach timer,try to reconnect directly
                {
                    try
                    {
                        myClient.DisconnectFromServer();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        //error ignored, connectCallBack will check whether connected not.
                        myClient.ConnectToServerAsync(ConnectCallback);
                    }
                }
                else startReconnect();
            }
            catch (Exception ex)
            {
                ErrorLog.Error("------Error when reconnect socket: {0}", ex.Message);
            }
        }

        /// <summary>
        /// 开始重连
        /// </summary>
        private void startReconnect()
        {
            try
            {
                // Set before the timer is created, so a status change that arrives meanwhile does
                // not start another cycle.
                reconnecting = true;
                crestronLog.PrintLine("------TCP/IP client start to reconnect");

                //start timer
                if (reconnectTimer != null)
                    reconnectTimer.Dispose();
                // The old timer is disposed before it is replaced, so only one timer fires
                // reconnects.
                reconnectTimer = new CTimer(reconnectTimerCall, 0);
                // Reset makes both the due time and the repeat period reconnectInterval, so ticks
                // then come every interval (10 000 ms from MainProg).
                reconnectTimer.Reset(reconnectInterval, reconnectInterval);
            }
            catch (Exception ex)
            {
                ErrorLog.Error("------Error when start reconnect: {0}", ex.Message);
            }
        }

        private void reconnectTimerCall(object unused)
        {
            reconnect();
        }
        #endregion
       

        #region Private Methods
        /// <summary>
        /// 发送字符串命令
        /// </summary>
        /// <param name="s"></param>
        public void Send(string s)
        {
            try
            {
                // A string sent while not connected is dropped without a log, unlike in the byte
                // overload.
                if (myClient.ClientStatus == SocketStatus.SOCKET_STATUS_CONNECTED)
                {
                    // Encoding.Default is used here, while MainProg sends ASCII bytes through the
                    // byte overload.
                    byte[] bytes = Encoding.Default.GetBytes(s);
                    myClient.SendData(bytes, 0, bytes.Length);
                }
            }
            catch (Exception ex)
            {
                if (OnError != null)
                    OnError(ex.Message);
                ErrorLog.Error("------Error when TCP/IP send info: {0}", ex.Message);
            }
        }

        public void Send(byte[] b)
        {
            try
            {
                if (myClient.ClientStatus == SocketStatus.SOCKET_STATUS_CONNECTED)
                {
                    myClient.SendData(b, 0, b.Length);
                }
                else
                    ErrorLog.Error("------Error when TCP/IP send info: socket not connected");
            }
            catch (Exception ex)
            {
                if (OnError != null)
                    OnError(ex.Message);
                ErrorLog.Error("------Error when TCP/IP send info: {0}", ex.Message);
            }
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="myTCPClient"></param>
        /// <param name="bytes"></param>
        void Client_ReceiveDataCallback(TCPClient myTCPClient, int bytes)
        {
            try
            {
                // A callback with zero or fewer bytes passes nothing upward but still reaches the
                // finally that re-arms the read.
                if (bytes > 0)
                {
                    byte[] buffer = new byte[bytes];

                    // The bytes are copied into an array of their own before the hand-off, so the
                    // handler never reads IncomingDataBuffer.
                    Array.Copy(myTCPClient.IncomingDataBuffer, buffer, bytes);
                    // The handler runs on another thread, so re-arming the receive does not wait
                    // for it.
                    CrestronInvoke.BeginInvoke(myCrestronBytesInvoke_FN, buffer);
                }
            }
            catch (Exception ex)
            {
                if (OnError != null)
                    OnError(ex.Message);
                ErrorLog.Error("------Error when TCP Client receive: {0}", ex.Message);
            }
            finally
            {
                //Continue listening for data....
                if (myClient.ClientStatus == SocketStatus.SOCKET_STATUS_CONNECTED)
                    myClient.ReceiveDataAsync(Client_ReceiveDataCallback);
            }
        }

        /// <summary>
        /// Input that is empty or is not a byte array is ignored. Handler exceptions are logged
        /// here and never reach the receive loop.
        /// </summary>
        void myCrestronBytesInvoke_FN(object obj)
        {
            try
            {
                var temp = obj as byte[];
                if (temp == null || temp.Length == 0)
                    return;
                if (OnReceivedBytes != null)
                    OnReceivedBytes(temp);
            }
            catch(Exception ex)
            {
                ErrorLog.Error("------Error when invoke TCP Client receive bytes: {0}", ex.Message);
            }
        }

        /// <summary>
        /// 连接后的处理
        /// </summary>
        /// <param name="myTCPClient"></param>
        void ConnectCallback(TCPClient myTCPClient)
        {
            // The connect result is not read here; the status handler alone decides whether the
            // client counts as connected.
            try
            {
            }
            catch (Exception ex)
            {
                if (OnError != null)
                    OnError(ex.Message);
            }
        }

        /// <summary>
        /// The event is raised after the connection state is updated, so a listener can send at
        /// once on connect. Listeners see every status, including transient ones.
        /// </summary>
        void myClient_SocketStatusChange(TCPClient myTCPClient, SocketStatus clientSocketStatus)
        {
            try
            {
                crestronLog.PrintLine("------TCP/IP client statue_changed: {0}, socketConnected is: {1}, socketEnable is: {2}, reconnecting is: {3}",
                    clientSocketStatus.ToString(), socketConnected, SocketEnable, reconnecting);

                //connected
                if (clientSocketStatus == SocketStatus.SOCKET_STATUS_CONNECTED)
                {
                    // A connect during the reconnect cycle ends it. The flag is cleared so the
                    // next drop can start a new timer.
                    if (reconnecting)
                    {
                        reconnecting = false;
                        //stop reconnect timer
                        if (reconnectTimer != null)
                            reconnectTimer.Stop();
                    }
                    // Guards against a second ReceiveDataAsync chain when the client reports
                    // connected more than once.
                    if (!socketConnected)
                    {
                        socketConnected = true;
                        //call receive only once
                        myClient.ReceiveDataAsync(Client_ReceiveDataCallback);
                    }
                }
                //not connected
                else
                {
                    // Only a drop from a connected state reacts. A failed first connect leaves
                    // socketConnected false and starts no timer.
                    if (socketConnected)
                    {
                        socketConnected = false;
                        if (SocketEnable && !reconnecting)
                            startReconnect();
                    }
                }

                // delegate
                if (ConnectionStatus != null)
                    ConnectionStatus(clientSocketStatus);
            }
            catch (Exception ex)
            {
                crestronLog.Error("------Error when client socket status change: {0}", ex.Message);
                if (OnError != null)
                    OnError(ex.Message);
            }
        }
        #endregion

    }
}
