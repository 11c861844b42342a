using System;
using Microsoft.AspNet.SignalR;
using Mirilix.Studio;
using Xunit;

namespace Mirilix.Tests.CollabServer
{
    public class ClientProxyFactoryTests
    {
        class NoHub : Hub { }

        [Fact]
        public void A_client_is_reached_only_through_a_hub_context()
        {
            var factory = new SignalRClientProxyFactory(GlobalHost.ConnectionManager.GetHubContext<NoHub>());
            Assert.NotNull(factory.GetClientProxy(new SignalREndPoint("abc")));

            var outside = new SignalRClientProxyFactory(null);
            Assert.Equal("GetClientProxy called outside of SignalR Process",
                Assert.Throws<Exception>(() => outside.GetClientProxy(new SignalREndPoint("abc"))).Message);
        }
    }
}
