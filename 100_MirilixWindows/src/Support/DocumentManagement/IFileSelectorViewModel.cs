/*
 * Defines the view model for file selection: it adds files, open files, the open set or a folder,
 * collects new and current page-range items, checks zero-page files, and prompts before saving.
 * The DMS token that PromptForCheckInMessage returns can be passed to Close, where it defaults to
 * null.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Support.DocumentManagement
{
    public interface IFileSelectorViewModel
    {
        bool AddFiles();
        void AddOpenFiles();
        void AddOpenSet();
        void AddFolder(bool pIncludeSubfolders);
        DMSCheckInToken PromptForCheckInMessage();
        void Close(bool pSaveFiles, DMSCheckInToken pCheckInToken = null, Document.SaveTypeEnum pSaveType = Document.SaveTypeEnum.IncrimentalUpdate);
        bool PromptForSaveMultipleFiles(string pShowAgainKey);
        List<IPageRangeDocItem> NewItems { get; set; }

        bool CheckAndDisplayZeroPageFiles();
        ReadOnlyObservableCollectionWithCollectionChanged<IPageRangeDocItem> DocItems { get; }
    }
}
