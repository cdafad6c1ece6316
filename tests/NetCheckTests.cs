/*
 * Runs the connectivity check against a loopback listener whose port is written into [NetCheck].
 * The check connects to the relay when one is given, otherwise to the target, and binds to the
 * source address when given. Results are SUCCESS or NOT_DEFINED, and the error-message argument is
 * never written.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace AppMgrCppSharp.Tests
{
    public class NetCheckTests
    {
        const int Success = (int)CVNetCheckManagedErrors.CV_MANAGED_NET_CHECK_ERROR_SUCCESS;
        const int NotDefined = (int)CVNetCheckManagedErrors.CV_MANAGED_NET_CHECK_ERROR_NOT_DEFINED;

        // A listener on 127.0.0.1 whose port commcell.ini names.
        static TcpListener Listen()
        {
            // Port 0 lets the OS choose a free port, which is then read back for the ini.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            StandIn.Write($"[NetCheck]\nport={((IPEndPoint)listener.LocalEndpoint).Port}\n");
            return listener;
        }

        static int Check(string target, string relay = "", string source = "")
        {
            string errMessage = "as given";
            // All port arguments are 0, so the port must come from [NetCheck], since that is the
            // only place the listener's port appears.
            int result = new CCVNetCheckAPICppSharp().RunNetworkConnectivityCheck(target, 0, relay, 0, 0, source, "", ref errMessage);
            Assert.Equal("as given", errMessage);
            return result;
        }

        [Fact]
        public void ListenerIsReachedAndAClosedPortIsNot()
        {
            var listener = Listen();
            Assert.Equal(Success, Check("127.0.0.1"));
            listener.Stop();
            // Once stopped the port refuses connections, which reports NOT_DEFINED.
            Assert.Equal(NotDefined, Check("127.0.0.1"));
        }

        [Fact]
        public void RelayIsWhatGetsChecked()
        {
            var listener = Listen();
            try
            {
                Assert.Equal(NotDefined, Check("127.0.0.2"));
                Assert.Equal(Success, Check("127.0.0.2", "127.0.0.1"));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ConnectionComesFromTheSourceAddress()
        {
            var listener = Listen();
            try
            {
                Assert.Equal(Success, Check("127.0.0.1", "", "127.0.0.2"));
                // Accepting the queued connection exposes its remote address, which must be the
                // source, 127.0.0.2.
                using var accepted = listener.AcceptTcpClient();
                Assert.Equal(IPAddress.Parse("127.0.0.2"), ((IPEndPoint)accepted.Client.RemoteEndPoint).Address);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
