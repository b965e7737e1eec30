/*
 * Checks that a TcpClientHelper neither reconnects after Disconnect nor keeps retrying after a
 * first failed Connect, by watching a loopback listener for new pending connections.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RenviTra;
using Xunit;

namespace Tests
{
    public class TcpClientHelperTests
    {
        [Fact]
        public void NoReconnectAfterDisconnectOrAFirstFailedConnect()
        {
            // Port 0 lets the OS choose a free port, read back below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var helper = new TcpClientHelper(100);

            helper.Connect("127.0.0.1", port);
            listener.AcceptSocket();
            Assert.True(SpinWait.SpinUntil(() => helper.socketConnected, 3000));
            helper.Disconnect();
            Thread.Sleep(500);
            Assert.False(listener.Pending());

            listener.Stop();
            // The listener is stopped here, so this first attempt fails.
            helper.Connect("127.0.0.1", port);
            Thread.Sleep(200);
            listener.Start();
            Thread.Sleep(500);
            // Still no pending connection after restart means no retry.
            Assert.False(listener.Pending());
        }
    }
}
