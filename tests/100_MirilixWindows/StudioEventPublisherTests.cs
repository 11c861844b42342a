extern alias revu100;
using System;
using System.Collections.Generic;
using Mirilix.Studio.Client;
using revu100::Mirilix.Windows.Tabs.Studio;
using Xunit;
using StudioEventPublisher = revu100::Mirilix.Windows.Tabs.Studio.StudioEventPublisher;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The collaboration tab's process-wide notifier (StudioEventPublisher.Instance): a group renamed on
    /// the server reaches the alert manager's kind of subscriber through the client's IStudioEventPublisher.
    /// </summary>
    public class StudioEventPublisherTests
    {
        [Fact]
        public void A_renamed_group_published_on_the_instance_reaches_the_subscriber_of_the_interface()
        {
            IStudioEventPublisher publisher = StudioEventPublisher.Instance;
            var received = new List<RenamedGroupEventArgs>();
            EventHandler<RenamedGroupEventArgs> handler = (sender, e) => received.Add(e);
            publisher.RenamedGroupEvent += handler;
            try
            {
                StudioEventPublisher.Instance.PublishRenamedGroupEvent(new RenamedGroupEventArgs("Reviewers", "Checkers"));
            }
            finally
            {
                publisher.RenamedGroupEvent -= handler;
            }

            Assert.Single(received);
            Assert.Equal("Reviewers", received[0].OriginalGroupName);
            Assert.Equal("Checkers", received[0].UpdatedGroupName);
        }
    }
}
