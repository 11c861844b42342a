using Mirilix.Studio.API;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Xunit;

namespace Mirilix.Tests.CollabWebApi
{
    /// <summary>
    /// The Web API's conversions between the bodies clients send and the server's requests (DtoConverter's maps).
    /// </summary>
    public class DtoConverterTests
    {
        [Fact]
        public void A_posted_chat_becomes_the_servers_chat_request_with_its_type_and_markups()
        {
            var request = new DtoConverter().Convert<ChatWebRequest>(new ChatCreateDto
            {
                ChatType = "Markup", ChatMessage = "see the cloud", DocumentID = "7", MarkupIDs = new[] { 3, 4 }
            });

            Assert.Equal(ChatTypeEnum.Markup, request.ChatType);
            Assert.Equal("see the cloud", request.ChatMessage);
            Assert.Equal("7", request.DocumentID);
            Assert.Equal(new[] { 3, 4 }, request.MarkupIDs);
            Assert.Null(request.PublicSessionID);
        }

        [Fact]
        public void A_new_accounts_email_is_its_user_name()
        {
            var request = new DtoConverter().Convert<CreateAccountRequest>(new AccountCreateDto { UserName = "ann@x", Password = "pw", DefaultName = "Ann" });

            Assert.Equal("ann@x", request.Email);
            Assert.Equal("Ann", request.DefaultName);
        }
    }
}
