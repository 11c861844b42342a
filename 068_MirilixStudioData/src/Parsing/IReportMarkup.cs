/*
 * Declares a read-only view of a markup for reports. Its ids are ints, and its dates, flags and
 * state are strings.
 */
using System.Xml.Serialization;
using Mirilix.Core.PDF;

namespace Mirilix.Studio.Data.Parsing
{
    public interface IReportMarkup
    {
        string Created { get; }
        string IsNonStatusReply { get; }
        string IsStatus { get; }
        int DocumentID { get; }
        int UserID { get; }
        int MarkupID { get; }
        string Modified { get; }
        string State { get; }
    }
}
