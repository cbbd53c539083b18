/*
 * Checks how WebApiHandler reports calls that get no HTTP answer. A port nobody listens on gives
 * ConnectFailure. A TcpListener that accepts connections but never replies gives Timeout after the
 * set timeout, or RequestCanceled after Cancel from another thread.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using NLog;
using Xunit;

namespace WebApi.Tests
{
    public class RequestFailureTests
    {
        private static WebApiHandler Handler(int port, int timeout)
        {
            return new WebApiHandler(new ApiData { Url = "http://127.0.0.1:" + port + "/", Timeout = timeout }, LogManager.GetLogger("test"));
        }

        [Fact]
        public void CallToPortWithoutListenerReportsConnectFailure()
        {
            var response = Handler(WebApiHandlerTests.FreePort(), 5000).GetYears();

            Assert.Equal(WebExceptionStatus.ConnectFailure, response.response.Status);
        }

        [Fact]
        public async Task CallThatIsNeverAnsweredTimesOutOrIsCanceled()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                var timedOut = Handler(port, 500).GetYears().response;
                Assert.Equal(WebExceptionStatus.Timeout, timedOut.Status);
                // The 500 ms timeout must show in TotalRequestTime, with room for slow machines.
                Assert.InRange(timedOut.TotalRequestTime.TotalMilliseconds, 400, 5000);

                var api = Handler(port, 10000);
                var call = Task.Run(() => api.GetYears());
                // Lets the call get under way before Cancel, which must end it well before its 10
                // second timeout.
                await Task.Delay(500);
                api.Cancel();
                Assert.Equal(WebExceptionStatus.RequestCanceled, (await call).response.Status);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
