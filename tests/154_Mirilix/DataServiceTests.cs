using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.RevuDataConnector;
using Xunit;

namespace Mirilix.Tests.RevuDataConnector
{
    /// <summary>
    /// The data connector's calls run as its WCF host runs them, the test playing the host's part
    /// (the request's user agent and address). Each operation's client check runs before its work;
    /// a caller without the client's user agent gets the incompatible-client code back in errorCode.
    /// </summary>
    public class DataServiceTests
    {
        private class HostedDataService : DataService
        {
            public override StudioResponse ExecuteOperation<TOperation, TRequest>(TRequest request, out int errorCode, params object[] constructorArgs)
            {
                var opParams = new StudioOperationParams<TRequest> { Request = request, UserAgent = "Mozilla/5.0", ClientIP = "127.0.0.1" };
                return StudioUtilities.ExecuteOperationWithParams<TOperation, StudioOperationParams<TRequest>>(opParams, out errorCode, constructorArgs);
            }
        }

        [Fact]
        public void AThreeDViewDownloadOfAnUnknownClientIsRefusedAndItsChunkPositionEnds()
        {
            var connector = new HostedDataService();
            int errorCode;

            Assert.Null(connector.Download3DViewStart("t", "123-456-789", 4, out errorCode));
            Assert.Equal(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT, errorCode);

            int position = 4096;
            Assert.Null(connector.Download3DViewChunk("t", "123-456-789", 4, "k", 1024, ref position, out errorCode));
            Assert.Equal(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT, errorCode);
            Assert.Equal(-1, position);
        }
    }
}
