extern alias revu100;
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client;
using Mirilix.Tests.CollabClient;
using revu100::Mirilix.Windows.Tabs.Studio.UIModels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The project tab's invitation job (ProjectInviteModel run as a busy task): one e-mail invitation per address
    /// through the project, then the project's information is refreshed.
    /// </summary>
    public class StudioProjectInviteTests
    {
        [Fact]
        public void Every_address_is_invited_even_after_a_refusal_and_the_refusal_is_reported()
        {
            var calls = new List<object[]>();
            var project = ServiceFake<IProjectContext>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "SendProjectInvite", args => (string)args[0] != "gone@x.com" },
            });
            var succeeded = false;
            var invite = new ProjectInviteModel(project, new[] { "a@x.com", "gone@x.com", "b@x.com" }, "Please review the plans");
            invite.SuccessfulEvent += () => succeeded = true;

            invite.Execute();

            Assert.True(succeeded);
            Assert.False(invite.AllInvitationsSentSuccessfully);
            Assert.Equal(new[] { "a@x.com", "gone@x.com", "b@x.com" },
                calls.Where(c => (string)c.Last() == "SendProjectInvite").Select(c => (string)c[0]));
            Assert.All(calls.Where(c => (string)c.Last() == "SendProjectInvite"), c => Assert.Equal("Please review the plans", c[1]));
            Assert.Equal("UpdateProjectInfo", (string)calls.Last().Last());
        }
    }
}
