/*
 * Gives a file's last modified time, which may be null, and who last checked it in.
 */
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
    public interface IFileHistoryViewModel : IViewModel
    {
        DateTime? LastModified { get; }
        string LastCheckedInBy { get; }
    }
}
