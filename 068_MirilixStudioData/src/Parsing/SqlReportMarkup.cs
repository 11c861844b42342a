using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data.Parsing
{
    /// <summary>
    /// One markup as the reports read it: its reply and status flags ("Yes"/"No") and the state it sets.
    /// </summary>
    public class SqlReportMarkup : IReportMarkup
    {
        private readonly bool isReply;
        private readonly bool isStatus;
        private readonly Markup markup;

        public SqlReportMarkup(bool isReply, bool isStatus, string state, Markup markup)
        {
            this.isReply = isReply;
            this.isStatus = isStatus;
            this.State = state;
            this.markup = markup;
        }

        public string Created
        {
            get { return markup.Created.ToString(); }
        }

        public string IsNonStatusReply
        {
            get { return YesNo(isReply && !isStatus); }
        }

        public string IsStatus
        {
            get { return YesNo(isStatus); }
        }

        public int DocumentID
        {
            get { return markup.DocumentID; }
        }

        public int UserID
        {
            get { return markup.UserID; }
        }

        public int MarkupID
        {
            get { return markup.MarkupID; }
        }

        public string Modified
        {
            get { return markup.Modified.ToString(); }
        }

        public string State { get; private set; }

        private static string YesNo(bool value)
        {
            return value ? "Yes" : "No";
        }
    }
}
