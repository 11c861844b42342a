using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.MarkupCache;
using Mirilix.Studio.Services.MarkupCache.DtoConverters;
using SQLite;
using Xunit;
using CacheObjects = Mirilix.Studio.Services.MarkupCache.CacheObjects;
using ClientDtos = Mirilix.Studio.Services.Markups.DtoModels;
using MarkupDtoConverter = Mirilix.Studio.Services.MarkupCache.DtoConverters.MarkupDtoConverter;

namespace Mirilix.Tests.StudioServices
{
    /// <summary>
    /// The markup cache's store: a page of the service's markups converted and written through MarkupCacheUnitOfWork,
    /// then read back and joined with their links, the way Markups' MarkupCache saves a page and answers GetMarkups.
    /// </summary>
    public class MarkupCacheStoreTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "markup-cache-" + Guid.NewGuid().ToString("N"));
        private string DbPath => Path.Combine(dir, "markups_data.db");

        public MarkupCacheStoreTests() { NativeSqlite.Preload(); Directory.CreateDirectory(dir); }
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        /// <summary>The tables MarkupCache.CreateTables makes.</summary>
        private SQLiteConnection Open()
        {
            var c = new SQLiteConnection(DbPath, false);
            c.CreateTable<CacheObjects.MarkupDto>();
            c.CreateTable<CacheObjects.MarkupLinkDto>();
            c.CreateTable<CacheObjects.DestinationDto>();
            c.CreateTable<CacheObjects.LastUpdatedDto>();
            return c;
        }

        private static ClientDtos.MarkupDto Markup(string id, DateTime checkpoint, params ClientDtos.MarkupLinkDto[] links) =>
            new ClientDtos.MarkupDto
            {
                id = id, type = "Polygon", status = "active", created = "2024-05-01T10:00:00Z", createdBy = "ann",
                projectId = "p-1", sheetVersionId = "sv-1", bBox = new List<double> { 10, 20, 50, 80 },
                checkpoint = checkpoint, links = links.ToList(),
            };

        /// <summary>SaveMarkupsToDatabase: each markup, each link, and the link's destination under the link id.</summary>
        private static void Save(SQLiteConnection c, IEnumerable<ClientDtos.MarkupDto> page)
        {
            var uow = new MarkupCacheUnitOfWork(c);
            foreach (var m in page)
            {
                uow.Markups.InsertOrUpdate(MarkupDtoConverter.ToMarkupDto(m));
                foreach (var link in m.links)
                {
                    var row = MarkupLinkDtoConverter.ToMarkupLinkDto(link);
                    uow.MarkupLinks.InsertOrUpdate(row);
                    uow.Destinations.InsertOrUpdate(DestinationDtoConverter.ToDestinationDto(link.destination, row.Id));
                }
            }
            uow.Complete();
        }

        /// <summary>GetMarkups: the sheet version's markups after the checkpoint, each given its links and their destinations.</summary>
        private static List<IMarkup> Read(SQLiteConnection c, string sheetVersionId, long? checkpoint)
        {
            var uow = new MarkupCacheUnitOfWork(c);
            var result = new List<IMarkup>();
            foreach (var dto in uow.Markups.GetAll().Where(x => x.SheetVersionId == sheetVersionId && x.CheckpointUtcTicks > (checkpoint ?? long.MinValue)))
            {
                var markup = MarkupDtoConverter.ToMarkup(dto);
                var links = uow.MarkupLinks.GetByMarkupId(dto.Id);
                foreach (var link in links) link.Destination = uow.Destinations.GetEntity(link.Id);
                markup.Links = links.Select(MarkupLinkDtoConverter.ToMarkupLink).ToList();
                result.Add(markup);
            }
            return result;
        }

        [Fact]
        public void A_page_of_markups_with_links_round_trips_through_the_file_and_the_checkpoint_filters_it()
        {
            var first = new DateTime(2024, 5, 2, 8, 0, 0);
            var second = first.AddHours(1);
            using (var c = Open())
            {
                // no markup yet: no checkpoint, so the cache's update does a full fetch
                Assert.Null(new MarkupCacheUnitOfWork(c).Markups.GetLatestCheckpointUtcTicks());
                var web = new ClientDtos.MarkupLinkDto
                {
                    id = "l-1", markupId = "m-1", status = "active", destinationType = "url", created = "2024-05-01T10:05:00Z",
                    destination = new ClientDtos.DestinationDto { type = "url", url = "http://localhost/spec.pdf" },
                };
                Save(c, new[] { Markup("m-1", first, web), Markup("m-2", second) });
            }
            using (var c = Open())
            {
                Assert.Equal(second.Ticks, new MarkupCacheUnitOfWork(c).Markups.GetLatestCheckpointUtcTicks());

                var all = Read(c, "sv-1", null).OrderBy(m => m.Id).ToList();
                Assert.Equal(new[] { "m-1", "m-2" }, all.Select(m => m.Id));
                IMarkup m1 = all[0];
                Assert.Equal(MarkupType.Polygon, m1.Type);
                Assert.Equal(MarkupStatus.Active, m1.Status);
                // the box is stored as its corners and read back as origin and size
                Assert.Equal(10, m1.BoundingBox.X);
                Assert.Equal(40, m1.BoundingBox.Width);
                Assert.Equal(60, m1.BoundingBox.Height);
                // the markup's Guid is the MD5 of its id (the core's BBMD5), so every client derives the same one
                Assert.Equal(new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("m-1"))).ToString("D"), m1.Guid);
                // the link's destination comes back from its own table, keyed by the link id
                var link = Assert.IsAssignableFrom<IWebLink>(Assert.Single(m1.Links));
                Assert.Equal("http://localhost/spec.pdf", link.Url);
                Assert.Equal("m-1", link.MarkupId);
                Assert.Empty(all[1].Links);

                // only markups strictly after the checkpoint; another sheet version has none
                Assert.Equal("m-2", Assert.Single(Read(c, "sv-1", first.Ticks)).Id);
                Assert.Empty(Read(c, "sv-other", null));
            }
        }

        [Fact]
        public void A_markup_the_service_sends_without_a_checkpoint_is_cached()
        {
            var markup = Markup("m-3", default(DateTime));
            markup.checkpoint = null;
            using (var c = Open())
            {
                Save(c, new[] { markup });
                Assert.Null(Assert.Single(new MarkupCacheUnitOfWork(c).Markups.GetAll()).CheckpointUtcTicks);
            }
        }
    }
}
