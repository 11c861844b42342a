/*
 * Declares a disposable markup queue: enqueue all markups, take one at a time with
 * TryGetMarkupFromQueue, and process each into an IReportMarkup.
 */
using System;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data.Parsing
{
    public interface IStatusStorage : IDisposable
    {
        void EnqueueAllMarkups();
        IReportMarkup ProcessMarkup(EntityModel.Markup markup);
        bool TryGetMarkupFromQueue(out EntityModel.Markup markup);
    }
}
