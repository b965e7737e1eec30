/*
 * Controls a relay and IO unit over a comma-separated ASCII protocol and reports its replies
 * through callbacks that callers set. Initialize builds the TcpClientHelper and must run before
 * any command method; until then, and whenever the socket is down, commands are only logged as not
 * sent. Each received chunk goes to AnalysisRet. It picks the reply type by the first field and
 * builds a UshortArrayArg or SingleLoopArg for the matching callback. Callbacks left null are
 * skipped.
 */
using System;
using System.Linq;
using System.Text;

using Crestron.SimplSharp;                          // For Basic SIMPL# Classes
using Crestron.SimplSharp.CrestronSockets;          // For TCP//IP Client


namespace RenviTra
{
    public class MainProg
    {
        /// <summary>
        /// Ten seconds in milliseconds; TcpClientHelper waits this long between reconnect attempts.
        /// </summary>
        const int reconnectInterval = 10 * 1000;
        private TcpClientHelper myClient;
        CrestronLog crestronLog = new CrestronLog("SyrotecMain");
        #region 委托类型
        /// <summary>
        /// 委托类型
        /// </summary>
        /// <param name="connection">连接状态</param>
        public delegate void DelegateConnection(ushort connection);
        public delegate void DelegateDiAll(UshortArrayArg data);
        public delegate void DelegateDoAll(UshortArrayArg data);
        public delegate void DelegateAiAll(UshortArrayArg data);
        public delegate void DelegateSingleLoop(SingleLoopArg data);
        #endregion 委托类型

        #region 回调委托
        private DelegateConnection connectionCallBack;
        /// <summary>
        /// 连接状态
        /// </summary>
        public DelegateConnection ConnectionCallBack { get { return connectionCallBack; } set { connectionCallBack = value; } }
        private DelegateDiAll diAllCallBack;
        public DelegateDiAll DiAllCallBack { get { return diAllCallBack; } set { diAllCallBack = value; } }
        private DelegateDoAll doAllCallBack;
        public DelegateDoAll DoAllCallBack { get { return doAllCallBack; } set { doAllCallBack = value; } }
        private DelegateAiAll aiAllCallBack;
        public DelegateAiAll AiAllCallBack { get { return aiAllCallBack; } set { aiAllCallBack = value; } }
        private DelegateSingleLoop singleLoopCallBack;
        public DelegateSingleLoop SingleLoopCallBack { get { return singleLoopCallBack; } set { singleLoopCallBack = value; } }

        #endregion 回调委托

        public MainProg()
        {
        }

        /// <summary>
        /// Handlers are attached before Connect so the first status change already reaches this
        /// object.
        /// </summary>
        public void Initialize(string ip, int port)
        {
            myClient = new TcpClientHelper(reconnectInterval);
            myClient.ConnectionStatus += myClient_ConnectionStatus;
            myClient.OnReceivedBytes += myClient_OnReceivedBytes;
            myClient.Connect(ip, port);
        }

        void myClient_ConnectionStatus(SocketStatus status)
        {
            try
            {
                switch (status)
                {
                    // The callback gets 1 only for CONNECTED; every other status, transient ones
                    // included, is reported as 0.
                    case SocketStatus.SOCKET_STATUS_CONNECTED:
                        if (ConnectionCallBack != null)
                            ConnectionCallBack(1);
                        break;
                    default:
                        if (ConnectionCallBack != null)
                            ConnectionCallBack(0);
                        break;
                }

            }
            catch(Exception ex)
            {
                crestronLog.Error("Error when connection status call: {0}", ex.Message);
            }
        }

        void myClient_OnReceivedBytes(byte[] data)
        {
            try
            {
                // The whole chunk from the helper is decoded and parsed as one reply; nothing is
                // buffered between chunks.
                string ret = Encoding.ASCII.GetString(data, 0, data.Count());

                AnalysisRet(ret);
            }
            catch(Exception ex)
            {
                crestronLog.Error("Error when receive bytes call: {0}", ex.Message);
            }
        }

        void sendCmd(string cmd)
        {
            try
            {
                // Reads the helper's socketConnected flag; Send then checks the TCP client's own
                // status again and logs if it is not connected.
                if (myClient != null && myClient.socketConnected)
                {
                    myClient.Send(Encoding.ASCII.GetBytes(cmd));
                }
                else
                {
                    crestronLog.PrintLine("Failed to send cmd: client not connected");
                }
            }
            catch(Exception ex)
            {
                crestronLog.Error("Error when send cmd: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Unknown first fields fall through silently. A bad number or a reply with too few fields
        /// throws inside the try and is only logged, so no callback fires for it.
        /// </summary>
        void AnalysisRet(string data)
        {
            try
            {
                var items = data.Split(',');

                switch (items[0])
                {
                    case "RELAY-STATE-255":
                        // One slot per field between the header and the last field, which is left
                        // out; "RELAY-STATE-255,1,1,0,OK" has 5 fields, so 3 slots.
                        var doStates = new ushort[items.Length - 2];
                        for (int i = 1; i < items.Length - 1; i++)
                        {
                            // Fields land in reverse order: i=1 goes to index 2, i=2 to 1, i=3 to
                            // 0, so the example above yields {0,1,1}.
                            doStates[items.Length - 2 - i] = ushort.Parse(items[i]);
                        }
                        if (DoAllCallBack != null)
                            DoAllCallBack(new UshortArrayArg(doStates));
                        break;
                    case "RELAY-GET_INPUT-255":
                        // Same layout and same reversed order as the relay-state reply.
                        var diStates = new ushort[items.Length - 2];
                        for (int i = 1; i < items.Length - 1; i++)
                        {
                            diStates[items.Length - 2 - i] = ushort.Parse(items[i]);
                        }
                        if (DiAllCallBack != null)
                            DiAllCallBack(new UshortArrayArg(diStates));
                        break;
                    case "RELAY-INPUT-255":
                        // Single-point replies carry the loop in field 1 and the value in field 2;
                        // the text tag tells the listener which kind of point it is.
                        if (SingleLoopCallBack != null)
                            SingleLoopCallBack(new SingleLoopArg("DI", ushort.Parse(items[1]), ushort.Parse(items[2])));
                        break;
                    case "RELAY-GET_DAC-255":
                        // Both the read and set replies for analog output arrive tagged "AO".
                        if (SingleLoopCallBack != null)
                            SingleLoopCallBack(new SingleLoopArg("AO", ushort.Parse(items[1]), ushort.Parse(items[2])));
                        break;
                    case "RELAY-GET_ADC-ALL-255":
                        var aiValues = new ushort[items.Length - 2];
                        // Unlike the DI/DO replies, the values keep field order: aiValues[i] comes
                        // from field i+1, and the last field is again dropped.
                        for (int i = 0; i < items.Length - 2; i++)
                        {
                            aiValues[i] = ushort.Parse(items[i + 1]);
                        }
                        if (AiAllCallBack != null)
                            AiAllCallBack(new UshortArrayArg(aiValues));
                        break;
                    case "RELAY-SET-255":
                        if (SingleLoopCallBack != null)
                            SingleLoopCallBack(new SingleLoopArg("DO", ushort.Parse(items[1]), ushort.Parse(items[2])));
                        break;
                    case "RELAY-SET_DAC-255":
                        if (SingleLoopCallBack != null)
                            SingleLoopCallBack(new SingleLoopArg("AO", ushort.Parse(items[1]), ushort.Parse(items[2])));
                        break;
                    case "RELAY-IR-LEARN-255":
                        if (SingleLoopCallBack != null)
                        {
                            // Field 2 is matched as text: TIMEOUT gives 1, ERROR gives 2, and any
                            // other text leaves 0. Field 1 becomes the Loop.
                            ushort ret = 0;
                            switch (items[2])
                            {
                                case "TIMEOUT":
                                    ret = 1;
                                    break;
                                case "ERROR":
                                    ret = 2;
                                    break;
                            }
                            SingleLoopCallBack(new SingleLoopArg("IRLEARN", ushort.Parse(items[1]), ret));
                        }
                        break;
                }
            }
            catch(Exception ex)
            {
                crestronLog.Error("Error when analysis ret: {0}", ex.Message);
            }
        }

        public void ReadAllDo()
        {
            sendCmd("RELAY-STATE-255");
        }

        public void ReadAllDi()
        {
            sendCmd("RELAY-GET_INPUT-255");
        }

        public void SetDo(ushort channel, ushort state)
        {
            sendCmd(string.Format("RELAY-SET-255,{0},{1}", channel, state));
        }

        /// <summary>
        /// Sends a key command with a fixed second value of 1; AnalysisRet handles no reply with
        /// this header.
        /// </summary>
        public void SetDoToggle(ushort channel)
        {
            sendCmd(string.Format("RELAY-KEY-255,{0},1", channel));
        }

        public void SetAo(ushort channel, ushort value)
        {
            sendCmd(string.Format("RELAY-SET_DAC-255,{0},{1}", channel, value));
        }

        public void SetDoAll(ushort state)
        {
            // Any state other than 1 sends AOF, so 0 and 2 both produce the all-off command.
            string value = state == 1 ? "AON" : "AOF";
            sendCmd(string.Format("RELAY-{0}-255,1,1", value));
        }

        /// <summary>
        /// The learn result comes back later as an IRLEARN SingleLoopArg whose Loop is the first
        /// reply field.
        /// </summary>
        public void IrLearn(ushort mark,ushort channel)
        {
            sendCmd(string.Format("RELAY-IR-LEARN-255,{0},{1}",mark,channel));
        }

        public void IrSend(ushort mark)
        {
            sendCmd(string.Format("RELAY-IR-RUN-255,{0}", mark));
        }

        public void IrDelete(ushort mark)
        {
            sendCmd(string.Format("RELAY-IR-DEL-255,{0}", mark));
        }
    }
}
