using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Mirilix.Studio.HttpServices;
using Xunit;

namespace Mirilix.Tests.StudioHttpServices
{
    /// <summary>The REST service's request and reply contracts, read and written by the serializers that WCF's
    /// web-http binding uses for a JSON body (DataContractJsonSerializer) and an XML body (DataContractSerializer).</summary>
    public class HttpServiceContractTests
    {
        static T ReadJson<T>(string json)
        {
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(ms);
        }

        [Fact]
        public void CreateProjectRequestIsReadFromAJsonBodyWithUnsetValuesAtZero()
        {
            var req = ReadJson<CreateProjectRequest>(
                "{\"UserToken\":\"tok\",\"ProjectName\":\"Tower A\",\"AccessControlMode\":1,\"Notifications\":true}");
            Assert.Equal("tok", req.UserToken);
            Assert.Equal("Tower A", req.ProjectName);
            Assert.Equal(1, req.AccessControlMode);
            Assert.True(req.Notifications);
            Assert.Equal(0, req.Version);
        }

        [Fact]
        public void RepliesCarryTheErrorCodeAndOnlyTheirDataMembers()
        {
            // An XML body in the empty namespace, as the contracts declare.
            var reply = new AccountExistsResponse { ErrorCode = 7, Exists = true };
            var sb = new StringBuilder();
            using (var w = System.Xml.XmlWriter.Create(sb))
                new DataContractSerializer(typeof(AccountExistsResponse)).WriteObject(w, reply);
            string xml = sb.ToString();
            Assert.Contains("<ErrorCode>7</ErrorCode>", xml);
            Assert.Contains("<Exists>true</Exists>", xml);
            Assert.DoesNotContain("xmlns=\"http://schemas.datacontract.org", xml);

            // ChatResponse's chat fields go on the wire after the inherited ErrorCode.
            var ms = new MemoryStream();
            new DataContractJsonSerializer(typeof(ChatResponse)).WriteObject(ms, new ChatResponse { ChatID = 5, IconType = "i", ErrorCode = 2, TimeStamp = new System.DateTime(2020, 1, 2, 0, 0, 0, System.DateTimeKind.Utc) });
            Assert.Equal("{\"ErrorCode\":2,\"ChatID\":5,\"Duplicate\":false,\"IconType\":\"i\",\"TimeStamp\":\"\\/Date(1577923200000)\\/\"}", Encoding.UTF8.GetString(ms.ToArray()));
        }
    }
}
