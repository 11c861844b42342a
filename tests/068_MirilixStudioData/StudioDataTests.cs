using System.Collections.Generic;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;
using Xunit;

namespace Mirilix.Tests.StudioData
{
    public class StudioDataTests
    {
        [Fact]
        public void ShareLinkIdsRoundTripAndDifferPerNumber()
        {
            string a = Base34Encoder.Encode(1), b = Base34Encoder.Encode(123456);
            Assert.NotEqual(a, b);
            Assert.True(a.Length >= 4);
            Assert.Matches("^[23456789bcdfghjkmnpqrstvwxyz]+$", b);
            Assert.Equal(1, Base34Encoder.Decode(a));
            Assert.Equal(123456, Base34Encoder.Decode(b));
        }

        [Fact]
        public void SessionGatewaysRefuseSessionsOfTheWrongVersion()
        {
            var v1 = new Session { Version = 1 };
            var v2 = new Session { Version = 2 };
            var onlyV2 = new SessionGatewayComposite(new List<ISessionGateway>
            {
                new SessionGatewayVersionIsLessOrEqual(StudioServerVersions.Version2_0),
                new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0),
            });
            onlyV2.ValidateSession(v2);
            var e = Assert.Throws<StudioException>(() => onlyV2.ValidateSession(v1));
            Assert.Equal(CErrorCodes.ERROR_C_SESSION_INCOMPATIBLE, e.ErrorCode);
            Assert.Throws<StudioException>(() => new SessionGatewayVersionIsLessOrEqual(StudioServerVersions.Version1_0).ValidateSession(v2));
        }

        private const string Agent = "STUDIO-2.5.5_216_1A";

        [Fact]
        public void ThreeDViewDownloadsRefuseOlderSessionsWhileS3DocumentDownloadsTakeAny()
        {
            var v1 = new Session { Version = 1 };
            var v2 = new Session { Version = 2 };
            var threeD = new StudioOperationDownload3DView(new StudioOperationParams<Download3DViewRequest> { UserAgent = Agent }).CreateSessionGateway();
            threeD.ValidateSession(v2);
            var e = Assert.Throws<StudioException>(() => threeD.ValidateSession(v1));
            Assert.Equal(CErrorCodes.ERROR_C_SESSION_INCOMPATIBLE, e.ErrorCode);
            var s3 = new StudioOperationDownloadS3SessionDocument(new StudioOperationParams<DownloadS3SessionDocumentRequest> { UserAgent = Agent }).CreateSessionGateway();
            s3.ValidateSession(v1);
            s3.ValidateSession(v2);
        }

        [Fact]
        public void StoredPasswordsAreSaltedHashesThatOnlyTheRightPasswordMatches()
        {
            ICredentialProvider p = new BCryptCredentialProvider();
            string h1 = p.HashPassword("s3cret!"), h2 = p.HashPassword("s3cret!");
            Assert.NotEqual("s3cret!", h1);
            Assert.NotEqual(h1, h2);
            Assert.True(p.Verify("s3cret!", h2));
            Assert.False(p.Verify("S3cret!", h1));
        }
    }
}
