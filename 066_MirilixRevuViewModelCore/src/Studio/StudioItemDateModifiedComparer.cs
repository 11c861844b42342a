/*
 * Orders explorer items with directories first and files by the last-modified date from their
 * history. Only files carry that date here, so directories are ordered among themselves by Name
 * through AlphanumericComparer. Anything that is not an IFileViewModel is treated as a directory.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Utilities.Text;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class StudioItemDateModifiedComparer : IComparer<IStudioItemViewModel>
    {
        private readonly IComparer<DateTime> _dateComparer = System.Collections.Generic.Comparer<DateTime>.Default;
        
        private readonly AlphanumericComparer _alphanumericComparer = new AlphanumericComparer();
        
        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            IFileViewModel xAsFile = x as IFileViewModel;
            IFileViewModel yAsFile = y as IFileViewModel;

            if (xAsFile != null && yAsFile != null)
            {
                // When History, Result or LastModified is null, the date falls back to
                // DateTime.MinValue. Such a file sorts before every dated file in ascending order.
                DateTime xDate =  xAsFile.History?.Result?.LastModified ?? default(DateTime);
	              DateTime yDate =  yAsFile.History?.Result?.LastModified ?? default(DateTime);
                return this._dateComparer.Compare(xDate, yDate);
            }
            else if (xAsFile != null)
            {
                return 1; // Directories come before Files.
            }
            else if (yAsFile != null)
            {
                return -1; // Directories come before Files.
            }
            else
            {
                // Folders do not have a date so we will use name as a fallback.
                return this._alphanumericComparer.Compare(x.Name, y.Name);
            }
        }
    }
}
