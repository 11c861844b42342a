using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data.Parsing
{
    /// <summary>
    /// Reads each markup's reply and status from its stored blob and keeps them as the markup's MarkupReply row in the
    /// studio database. The queue holds the live markups with a blob that have no such row yet.
    /// </summary>
    public class SqlStatusStorage : IStatusStorage
    {
        private const string KEY_IN_REPLY_TO = "IRT";
        private const string KEY_STATE = "State";
        private const string KEY_STATEMODEL = "StateModel";

        private readonly StudioDbContext dbContext;
        private Queue<Markup> queue;

        public SqlStatusStorage()
            : this(StudioUtilities.CreateStudioDbContext())
        {
        }

        public SqlStatusStorage(StudioDbContext dbContext)
        {
            this.dbContext = dbContext;
        }

        public void EnqueueAllMarkups()
        {
            var markups = from m in dbContext.Markups
                          where m.Blob != null && m.Deleted == null
                             && !dbContext.MarkupReplies.Any(r => r.ReplyMarkupID == m.MarkupID)
                          orderby m.MarkupID
                          select m;
            queue = new Queue<Markup>(markups.ToList());
        }

        public bool TryGetMarkupFromQueue(out Markup markup)
        {
            if (queue == null)
            {
                EnqueueAllMarkups();
            }

            markup = queue.Count > 0 ? queue.Dequeue() : null;
            return markup != null;
        }

        /// <summary>
        /// A reply names the markup it answers (IRT); a status reply also carries a state model, and its state is the
        /// status it sets.
        /// </summary>
        public IReportMarkup ProcessMarkup(Markup markup)
        {
            PDFDictionary blob = PDFObject.ParseData(MarkupParseUtilities.UncompressBlob(markup)) as PDFDictionary;

            bool isReply = blob != null && blob[KEY_IN_REPLY_TO] != null;
            bool isStatus = isReply && blob[KEY_STATEMODEL] != null;
            string state = isStatus && blob[KEY_STATE] != null ? MarkupParseUtilities.Trim(blob[KEY_STATE].ToPDFString()) : null;

            MarkupReply reply = dbContext.MarkupReplies.FirstOrDefault(r => r.ReplyMarkupID == markup.MarkupID);
            if (reply == null)
            {
                reply = dbContext.MarkupReplies.Add(new MarkupReply() { ReplyMarkupID = markup.MarkupID, ReplyMarkup = markup });
            }
            reply.IsReply = isReply;
            reply.Status = state;
            dbContext.SaveChanges();

            return new SqlReportMarkup(isReply, isStatus, state, markup);
        }

        /// <summary>
        /// Drops the MarkupReply rows of markups deleted since they were read.
        /// </summary>
        public void CleanOldReportInformation()
        {
            var old = dbContext.MarkupReplies.Where(r => r.ReplyMarkup.Deleted != null).ToList();
            if (old.Count > 0)
            {
                dbContext.MarkupReplies.RemoveRange(old);
                dbContext.SaveChanges();
            }
        }

        public void Dispose()
        {
            dbContext.Dispose();
        }
    }
}
