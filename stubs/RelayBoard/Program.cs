// Stand-in for the network relay/IO board: 16 relays, 16 digital inputs, 4 analog inputs (ADC),
// 4 analog outputs (DAC) and 4 IR tubes, speaking the board's comma-separated ASCII protocol on
// 127.0.0.1:PORT to one client at a time. Its console stands for the front panel and wiring:
//   input n v | adc n v | dac n v | ir (a remote's key for a learn under way)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace RelayBoard
{
    class Board
    {
        const int LearnTimeout = 10 * 1000;
        readonly object sync = new object();
        readonly bool[] relays = new bool[16];
        readonly bool[] inputs = new bool[16];
        readonly ushort[] adc = new ushort[4];
        readonly ushort[] dac = new ushort[4];
        readonly Dictionary<int, string> irCodes = new Dictionary<int, string>();
        readonly AutoResetEvent irKey = new AutoResetEvent(false);
        int learnedCount;
        bool learning;
        Socket client;

        static void Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: RelayBoard PORT");
                return;
            }
            var board = new Board();
            new Thread(board.ReadConsole) { IsBackground = true }.Start();
            board.Serve(port);
        }

        void Serve(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("board listening on 127.0.0.1:{0}", port);
            while (true)
            {
                var socket = listener.AcceptSocket();
                socket.NoDelay = true;
                lock (sync)
                    client = socket;
                Console.WriteLine("client connected");
                var buffer = new byte[4096];
                int count;
                try
                {
                    while ((count = socket.Receive(buffer)) > 0)
                    {
                        string text = Encoding.ASCII.GetString(buffer, 0, count);
                        foreach (string command in Regex.Split(text, "(?=RELAY-)").Where(c => c.Length > 0))
                            Handle(command);
                    }
                }
                catch (SocketException)
                {
                }
                lock (sync)
                    client = null;
                socket.Close();
                Console.WriteLine("client gone");
            }
        }

        void Send(string message)
        {
            lock (sync)
            {
                Console.WriteLine("  -> {0}", message);
                if (client == null)
                    return;
                try
                {
                    client.Send(Encoding.ASCII.GetBytes(message));
                }
                catch (SocketException)
                {
                }
            }
        }

        static bool Channel(string field, int count, out int channel)
        {
            return int.TryParse(field, out channel) && channel >= 1 && channel <= count;
        }

        /// <summary>
        /// One byte a field, the most significant byte first.
        /// </summary>
        static string Bytes(bool[] bits)
        {
            var bytes = new List<string>();
            for (int i = bits.Length / 8 - 1; i >= 0; i--)
                bytes.Add(Enumerable.Range(0, 8).Sum(j => bits[i * 8 + j] ? 1 << j : 0).ToString());
            return string.Join(",", bytes);
        }

        void Handle(string command)
        {
            Console.WriteLine("<- {0}", command);
            string[] f = command.Split(',');
            int n;
            ushort v;
            lock (sync)
            {
                switch (f[0])
                {
                    case "RELAY-STATE-255":
                        Send(f[0] + "," + Bytes(relays) + ",OK");
                        return;
                    case "RELAY-GET_INPUT-255":
                        Send(f[0] + "," + Bytes(inputs) + ",OK");
                        return;
                    case "RELAY-SET-255":
                        if (f.Length == 3 && Channel(f[1], 16, out n) && (f[2] == "0" || f[2] == "1"))
                        {
                            relays[n - 1] = f[2] == "1";
                            Console.WriteLine("relay {0} = {1}", n, f[2]);
                            Send(command + ",OK");
                            return;
                        }
                        break;
                    case "RELAY-KEY-255":
                        if (f.Length == 3 && Channel(f[1], 16, out n))
                        {
                            relays[n - 1] = !relays[n - 1];
                            Console.WriteLine("relay {0} = {1}", n, relays[n - 1] ? 1 : 0);
                            Send(command + ",OK");
                            return;
                        }
                        break;
                    case "RELAY-AON-255":
                    case "RELAY-AOF-255":
                        bool on = f[0] == "RELAY-AON-255";
                        for (int i = 0; i < relays.Length; i++)
                            relays[i] = on;
                        Console.WriteLine("all relays = {0}", on ? 1 : 0);
                        Send(command + ",OK");
                        return;
                    case "RELAY-SET_DAC-255":
                        if (f.Length == 3 && Channel(f[1], 4, out n) && ushort.TryParse(f[2], out v))
                        {
                            dac[n - 1] = v;
                            Console.WriteLine("dac {0} = {1}", n, v);
                            Send(command + ",OK");
                            return;
                        }
                        break;
                    case "RELAY-IR-LEARN-255":
                        if (f.Length == 3 && ushort.TryParse(f[1], out v))
                        {
                            if (!Channel(f[2], 4, out n) || learning)
                                Send(f[0] + "," + v + ",ERROR");
                            else
                                StartLearn(v, n);
                            return;
                        }
                        break;
                    case "RELAY-IR-RUN-255":
                    case "RELAY-IR-DEL-255":
                        if (f.Length == 2 && ushort.TryParse(f[1], out v))
                        {
                            string code;
                            if (!irCodes.TryGetValue(v, out code))
                            {
                                Console.WriteLine("no IR code under mark {0}", v);
                                Send(command + ",ERROR");
                            }
                            else
                            {
                                if (f[0] == "RELAY-IR-RUN-255")
                                    Console.WriteLine("IR sends mark {0}: {1}", v, code);
                                else
                                {
                                    irCodes.Remove(v);
                                    Console.WriteLine("IR code under mark {0} deleted", v);
                                }
                                Send(command + ",OK");
                            }
                            return;
                        }
                        break;
                }
                Console.WriteLine("unknown command or bad channel: {0}", command);
                Send(command + ",ERROR");
            }
        }

        void StartLearn(ushort mark, int tube)
        {
            learning = true;
            irKey.Reset();
            Console.WriteLine("IR learn on tube {0} for mark {1}: waiting 10 s for a remote's key (type ir)", tube, mark);
            new Thread(() =>
            {
                bool pressed = irKey.WaitOne(LearnTimeout);
                lock (sync)
                {
                    learning = false;
                    if (pressed)
                    {
                        irCodes[mark] = string.Format("code {0} from tube {1}", ++learnedCount, tube);
                        Console.WriteLine("IR mark {0} stored: {1}", mark, irCodes[mark]);
                    }
                    Send(string.Format("RELAY-IR-LEARN-255,{0},{1}", mark, pressed ? "OK" : "TIMEOUT"));
                }
            }) { IsBackground = true }.Start();
        }

        void ReadConsole()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                int n;
                ushort v;
                lock (sync)
                {
                    if (f.Length == 1 && f[0] == "ir")
                    {
                        if (learning)
                            irKey.Set();
                        else
                            Console.WriteLine("no IR learn under way");
                    }
                    else if (f.Length == 3 && f[0] == "input" && Channel(f[1], 16, out n) && (f[2] == "0" || f[2] == "1"))
                    {
                        inputs[n - 1] = f[2] == "1";
                        Console.WriteLine("input {0} = {1}", n, f[2]);
                        Send(string.Format("RELAY-INPUT-255,{0},{1},OK", n, f[2]));
                    }
                    else if (f.Length == 3 && f[0] == "adc" && Channel(f[1], 4, out n) && ushort.TryParse(f[2], out v))
                    {
                        adc[n - 1] = v;
                        Console.WriteLine("adc {0} = {1}", n, v);
                        Send("RELAY-GET_ADC-ALL-255," + string.Join(",", adc) + ",OK");
                    }
                    else if (f.Length == 3 && f[0] == "dac" && Channel(f[1], 4, out n) && ushort.TryParse(f[2], out v))
                    {
                        dac[n - 1] = v;
                        Console.WriteLine("dac {0} = {1}", n, v);
                        Send(string.Format("RELAY-GET_DAC-255,{0},{1},OK", n, v));
                    }
                    else
                        Console.WriteLine("unknown line; try: input n 0|1, adc n v, dac n v, ir");
                }
            }
        }
    }
}
