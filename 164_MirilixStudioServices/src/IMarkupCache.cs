using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Mirilix.Studio.Services.Markups.DtoModels;

namespace Mirilix.Studio.Services
{
    public interface IMarkupCache : IServiceCache
    {

        /// <summary>
        /// return all markups for  a given sheet
        /// </summary>
        IReadOnlyList<IMarkup> GetMarkups(string sheetVersionId, long? checkpoint = null);

        /// <summary>
        /// gets all active markups for the current sheet version id that do not exist in the deleted table
        /// </summary>
        IReadOnlyList<IMarkup> GetActiveMarkups(string sheetVersionId, long? checkpoint = null);

        /// <summary>
        /// Null when no markups are cached yet.
        /// </summary>
        long? GetMarkupCheckpoint();

        Task<bool> AddMarkupLink(string pSheetVersionId, MarkupDto pMarkup);

        /// <summary>
        /// pSwitchType lets the edit change the markup to pType as well as change where its link
        /// points.
        /// </summary>
        Task<bool> EditMarkupLinkDestination(string pSheetVersionId, IMarkup pMarkup, string pDestination, MarkupType pType, bool pSwitchType);

        /// <summary>
        /// pLinkRect holds the coordinates of the link area as a list of doubles.
        /// </summary>
        Task<bool> EditMarkupLinkLocation(string pSheetVersionId, string pMarkupId, List<double> pLinkRect);

        event EventHandler<UpdateInitiatedEventArgs> UpdateInitiated;

        event EventHandler<UpdateCompletedEventArgs> UpdateCompleted;
    }
}
