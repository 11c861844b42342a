using System;
using System.Collections.Generic;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class StudioItemDateCreatedComparer : IComparer<IStudioItemViewModel>
    {
        private readonly IComparer<DateTime> _comparer = System.Collections.Generic.Comparer<DateTime>.Default;

        public int Compare(IStudioItemViewModel x, IStudioItemViewModel y)
        {
            // Only mixed directory-file pairs are decided by kind. All other pairs, folders
            // included, are ordered by Created rather than by name.
            if (x is IDirectoryViewModel && y is IFileViewModel)
            {
                return -1;
            }
            else if (x is IFileViewModel && y is IDirectoryViewModel)
            {
                return 1;
            }

            // date added to the system if it is a file or if it is a folder item
            DateTime xDate =  x.Created;
	          DateTime yDate =  y.Created;
            // Equal dates tie, with no name fallback.
            return this._comparer.Compare(xDate, yDate);
        }
    }
}
