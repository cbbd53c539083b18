using System.Net;
using System.Net.Sockets;
using NLog;
using Xunit;

namespace WebApi.Tests
{
    public class RequestFailureTests
    {
        [Fact]
        public void CallToPortWithoutListenerReportsConnectFailure()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var handler = new WebApiHandler(new ApiData { Url = "http://127.0.0.1:" + port + "/", Timeout = 5000 }, LogManager.GetLogger("test"));

            var response = handler.GetYears();

            Assert.Equal(WebExceptionStatus.ConnectFailure, response.response.Status);
        }
    }
}
