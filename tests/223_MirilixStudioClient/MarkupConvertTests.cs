using System;
using System.Collections.Generic;
using Mirilix.Studio.API.Client.Model.Sessions;
using Mirilix.Studio.Client;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// A session markup between the server's REST form and the client's own: taken in from the server and
    /// sent back unchanged, its resources with it.
    /// </summary>
    public class MarkupConvertTests
    {
        [Fact]
        public void A_markup_from_the_server_keeps_its_long_id_and_resources_when_sent_back()
        {
            var dto = new MarkupRestDto
            {
                MarkupID = 5000000000L, Size = 120, CRC = "0a1b2c3d", Modified = new DateTime(2026, 12, 1), UserID = 7, PageNumber = 3,
                Type = "Cloud", ResourceCount = 1, ResourceSize = 64, SortKey = 2.5, Popup = "check the beam", Blob = "<markup/>", IconType = "Note",
                MarkupResources = new List<MarkupResourceRestDto> { new MarkupResourceRestDto { MarkupResourceID = 6000000000L, MarkupID = 5000000000L, Name = "stamp.png", DocumentID = 11, Size = 64 } },
            };

            Markup markup = MarkupConvertUtilities.fromDto(dto);
            MarkupRestDto back = MarkupConvertUtilities.fromMarkup(markup);

            Assert.Equal(5000000000L, markup.MarkupID);
            Assert.Equal(6000000000L, markup.MarkupResources[0].MarkupResourceID);
            Assert.Equal(dto.Popup, back.Popup);
            Assert.Equal(dto.SortKey, back.SortKey);
            Assert.Equal(5000000000L, back.MarkupResources[0].MarkupID);
            Assert.Equal("stamp.png", back.MarkupResources[0].Name);
        }

        [Fact]
        public void A_markup_with_no_resource_list_keeps_none_rather_than_an_empty_one()
        {
            Markup markup = MarkupConvertUtilities.fromDto(new MarkupRestDto { MarkupID = 1 });

            Assert.Null(markup.MarkupResources);
            Assert.Null(MarkupConvertUtilities.fromMarkup(markup).MarkupResources);
        }
    }
}
