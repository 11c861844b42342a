using System.Collections.Generic;
using Mirilix.Studio.Notifications;
using Xunit;

namespace Mirilix.Tests.StudioNotifications
{
    public class PushNotificationTests
    {
        [Fact]
        public void MentionIsFormattedAndSurvivesTheQueueDictionary()
        {
            var sent = new PushNotification(42, "abc-123", "Check {this} wall", "Ann", "Site walk", "arn:endpoint");
            Assert.Equal("You have been mentioned by Ann within a comment \"Check {this} wall\" for Site walk, View now: https://studio2.mirilix.com/#/viewer/abc-123", sent.Message);

            var received = new PushNotification(sent.ToDictionary());
            Assert.Equal(sent.Message, received.Message);
            Assert.Equal(42, received.AlertID);
            Assert.Equal("abc-123", received.PublicSessionID);
            Assert.Equal("arn:endpoint", received.PlatformEndpointArn);
        }

        [Fact]
        public void IncompleteOrBadQueueDataIsRefused()
        {
            var data = new PushNotification(7, "s", "x", "a", "n", "e").ToDictionary();
            data.Remove("SessionPublicID");
            Assert.Throws<KeyNotFoundException>(() => new PushNotification(data));
            data["SessionPublicID"] = "s";
            data["AlertID"] = "seven";
            Assert.Throws<System.FormatException>(() => new PushNotification(data));
        }
    }
}
