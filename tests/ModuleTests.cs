using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Crestron.Logos.SplusObjects;
using UserModule_SYROTEC_CTRL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test loads the module as the example host does, and a TcpListener plays the board.
    /// </summary>
    public class ModuleTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which the constructor reads back from
        /// LocalEndpoint.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly UserModuleClass_SYROTEC_CTRL module = new UserModuleClass_SYROTEC_CTRL("SYROTEC_CTRL", "1", CrestronStringEncoding.eEncodingASCII);
        Socket board;
        string received = "";

        public ModuleTests()
        {
            listener.Start();
            module.LogosSplusInitialize();
            module.LogosSimplSharpInitialize();
            Signal<StringParameter>("IP").Value = "127.0.0.1";
            Signal<UShortParameter>("PORT").Value = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            module.FunctionMain(null);
        }

        T Signal<T>(string name)
        {
            // An unknown name makes GetField return null and GetValue then throw, and a wrong T
            // makes the cast throw, so a misspelled signal fails the test at once.
            return (T)typeof(UserModuleClass_SYROTEC_CTRL).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(module);
        }

        AnalogOutput Output(string name, int index)
        {
            // The digital cast is tried first because the two array types do not convert into each
            // other; an element of either kind is an AnalogOutput.
            var digital = Signal<object>(name) as InOutArray<DigitalOutput>;
            return digital != null ? digital[index] : Signal<InOutArray<AnalogOutput>>(name)[index];
        }

        static bool WaitFor(Func<bool> condition, int milliseconds = 3000)
        {
            var deadline = DateTime.Now.AddMilliseconds(milliseconds);
            // Polls every 10 ms; the last call of the condition after the loop lets a condition
            // met right at the deadline still count.
            while (!condition() && DateTime.Now < deadline)
                Thread.Sleep(10);
            return condition();
        }

        /// <summary>
        /// Accepts the module's connection and answers the two state reads it sends on connect.
        /// </summary>
        void Connect(string relays = "RELAY-STATE-255,0,0,OK", string inputs = "RELAY-GET_INPUT-255,0,0,OK", int acceptWithin = 3000)
        {
            // The module must send RELAY-STATE-255 and then RELAY-GET_INPUT-255 before anything
            // else on a new link.
            Task<Socket> accept = listener.AcceptSocketAsync();
            Assert.True(accept.Wait(acceptWithin), "the module did not connect");
            board = accept.Result;
            // Makes a Receive in Expect throw after 3 s instead of blocking, so a command that
            // never comes fails the test.
            board.ReceiveTimeout = 3000;
            received = "";
            Expect("RELAY-STATE-255");
            Reply(relays);
            Expect("RELAY-GET_INPUT-255");
            Reply(inputs);
            Assert.True(WaitFor(() => Signal<DigitalOutput>("CONNECTED").Value == 1));
        }

        /// <summary>
        /// Commands carry no separator, so several can arrive in one Receive; only the expected
        /// length is taken and the rest is kept. With "RELAY-STATE-255RELAY-GET_INPUT-255"
        /// received, Expect("RELAY-STATE-255") leaves "RELAY-GET_INPUT-255" for the next call.
        /// </summary>
        void Expect(string command)
        {
            var buffer = new byte[1024];
            while (received.Length < command.Length)
                received += Encoding.ASCII.GetString(buffer, 0, board.Receive(buffer));
            Assert.Equal(command, received.Substring(0, command.Length));
            received = received.Substring(command.Length);
        }

        void Reply(string reply)
        {
            board.Send(Encoding.ASCII.GetBytes(reply));
            Thread.Sleep(50);
        }

        [Fact]
        public void ConnectReadsRelayAndInputStates()
        {
            // Bytes come most significant first. A 1 in the first byte is bit 0 of relays 9 to 16,
            // so relay 9; a 5 in the second byte is bits 0 and 2, so relays 1 and 3. Inputs 0,2
            // set input 2 only.
            Connect("RELAY-STATE-255,1,5,OK", "RELAY-GET_INPUT-255,0,2,OK");

            var relaysOn = new[] { 1, 3, 9 };
            Assert.True(WaitFor(() => Output("DI_FB", 2).Value == 1));
            for (int n = 1; n <= 128; n++)
            {
                Assert.Equal(relaysOn.Contains(n) ? 1 : 0, Output("DO_FB", n).Value);
                Assert.Equal(n == 2 ? 1 : 0, Output("DI_FB", n).Value);
            }
        }

        [Fact]
        public void LinkLossReconnectsAndDropsCommandsWhileDown()
        {
            Connect();
            // Closing makes the module's pending Receive return 0, which the socket stub reports
            // as broken remotely.
            board.Close();
            Assert.True(WaitFor(() => Signal<DigitalOutput>("CONNECTED").Value == 0));

            // Pushed while the link is down. Connect below expects RELAY-STATE-255 as the first
            // text on the new link, so a command queued by this push would fail it.
            Signal<InOutArray<DigitalInput>>("DO_ON")[1].Push();

            // Allows 12 s for the new connection instead of 3. The state reply 0,4 sets bit 2 of
            // the low byte, which is relay 3.
            Connect("RELAY-STATE-255,0,4,OK", acceptWithin: 12000);
            Assert.True(WaitFor(() => Output("DO_FB", 3).Value == 1));
        }

        [Fact]
        public void RelayOnAndOffSetFeedbackFromReply()
        {
            Connect();

            Signal<InOutArray<DigitalInput>>("DO_ON")[5].Push();
            Expect("RELAY-SET-255,5,1");
            Reply("RELAY-SET-255,5,1,OK");
            Assert.True(WaitFor(() => Output("DO_FB", 5).Value == 1));

            Signal<InOutArray<DigitalInput>>("DO_OFF")[5].Push();
            Expect("RELAY-SET-255,5,0");
            Reply("RELAY-SET-255,5,0,OK");
            Assert.True(WaitFor(() => Output("DO_FB", 5).Value == 0));
        }

        [Fact]
        public void ToggleSendsKeyAndInvertsFeedbackAtOnce()
        {
            Connect();

            Signal<InOutArray<DigitalInput>>("DO_TOGGLE")[12].Push();

            // Read straight after Push with no WaitFor, so the feedback must already be set when
            // Push returns; the stub allows this because it runs handlers on the pushing thread.
            Assert.Equal(1, Output("DO_FB", 12).Value);
            Expect("RELAY-KEY-255,12,1");
        }

        [Fact]
        public void AllRelaysOnAndOff()
        {
            Connect();

            Signal<DigitalInput>("DO_ALL_ON").Push();
            Expect("RELAY-AON-255,1,1");
            Signal<DigitalInput>("DO_ALL_OFF").Push();
            Expect("RELAY-AOF-255,1,1");
        }

        [Fact]
        public void AnalogOutSetsFeedbackFromReply()
        {
            Connect();

            Signal<InOutArray<AnalogInput>>("AO_VALUE")[2].Change(500);
            Expect("RELAY-SET_DAC-255,2,500");
            Reply("RELAY-SET_DAC-255,2,500,OK");

            Assert.True(WaitFor(() => Output("AO_FB", 2).Value == 500));
        }

        [Theory]
        [InlineData("OK", "IR_LEARN_OK")]
        [InlineData("TIMEOUT", "IR_LEARN_TIMEOUT")]
        [InlineData("ERROR", "IR_LEARN_ERROR")]
        [InlineData("BUSY", "IR_LEARN_OK")]
        public void IrLearnPulsesTheOutcome(string result, string pulsed)
        {
            Connect();
            var seen = new List<string>();
            foreach (string name in new[] { "IR_LEARN_OK", "IR_LEARN_TIMEOUT", "IR_LEARN_ERROR" })
                Signal<DigitalOutput>(name).Changed += value => { lock (seen) seen.Add(name + "=" + value); };

            Signal<AnalogInput>("IR_ID").Change(5);
            Signal<AnalogInput>("IR_TUBE").Change(2);
            Signal<DigitalInput>("IR_LEARN").Push();
            Expect("RELAY-IR-LEARN-255,5,2");
            Reply("RELAY-IR-LEARN-255,5," + result);

            // Exactly two changes are expected, the pulse raising its output to 1 and dropping it
            // to 0; a pulse on any other output makes the list differ.
            Assert.True(WaitFor(() => seen.Count == 2));
            Assert.Equal(new[] { pulsed + "=1", pulsed + "=0" }, seen);
            Assert.Equal(5, Signal<AnalogOutput>("IR_MARK_FB").Value);
        }

        [Fact]
        public void IrSendAndDelete()
        {
            Connect();

            Signal<AnalogInput>("IR_ID").Change(7);
            Signal<DigitalInput>("IR_SEND").Push();
            Expect("RELAY-IR-RUN-255,7");
            Signal<DigitalInput>("IR_DELETE").Push();
            Expect("RELAY-IR-DEL-255,7");
        }

        [Fact]
        public void BoardReportsSetFeedback()
        {
            Connect();

            Reply("RELAY-INPUT-255,4,1,OK");
            Assert.True(WaitFor(() => Output("DI_FB", 4).Value == 1));
            Reply("RELAY-GET_ADC-ALL-255,10,700,30,40,OK");
            Assert.True(WaitFor(() => Output("AI_FB", 4).Value == 40));
            Assert.Equal(new[] { 10, 700, 30, 40, 0 }, Enumerable.Range(1, 5).Select(n => (int)Output("AI_FB", n).Value));
            Reply("RELAY-GET_DAC-255,3,250,OK");
            Assert.True(WaitFor(() => Output("AO_FB", 3).Value == 250));
        }

        [Fact]
        public void UnknownShortOrUnparsableRepliesChangeNoOutput()
        {
            Connect();

            // An unknown command, a reply that is too short, a channel that does not parse, and a
            // state reply with no bytes; none of them may change DO_FB 1 or drop CONNECTED.
            Reply("RELAY-FOO-255,1,1,OK");
            Reply("RELAY-SET-255,1");
            Reply("RELAY-SET-255,x,1,OK");
            Reply("RELAY-STATE-255");
            // Sent last, so once its feedback shows, the replies before it have had their turn.
            Reply("RELAY-SET-255,2,1,OK");

            Assert.True(WaitFor(() => Output("DO_FB", 2).Value == 1));
            Assert.Equal(0, Output("DO_FB", 1).Value);
            Assert.Equal(1, Signal<DigitalOutput>("CONNECTED").Value);
        }
    }
}
