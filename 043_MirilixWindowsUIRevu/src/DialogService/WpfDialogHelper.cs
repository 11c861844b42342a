using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Mirilix.Windows.UI.Revu.DialogService
{
    /// <summary>
    /// Helpers functions to ease porting from Windows.Forms to WPF.
    /// </summary>
    public static class WpfDialogHelper
    {
        #region Methods

        /// <summary>
        /// Gets WPF dialog buttons from a <see cref="AlertButtons"/>.
        /// </summary>
        /// <param name="pButtons">The enum value to convert.</param>
        public static MessageBoxButton GetMessageBoxButton(AlertButtons pButtons)
        {
            // Only these four values map. Any other value, including an out-of-range cast, reaches
            // the throw below.
            switch (pButtons)
            {
                case AlertButtons.Ok:
                    return MessageBoxButton.OK;
                case AlertButtons.OkCancel:
                    return MessageBoxButton.OKCancel;
                case AlertButtons.YesNo:
                    return MessageBoxButton.YesNo;
                case AlertButtons.YesNoCancel:
                    return MessageBoxButton.YesNoCancel;
            }

            throw new ArgumentException(nameof(pButtons));
        }

        /// <summary>
        /// Gets a WPF icon from a <see cref="AlertIcons"/>.
        /// </summary>
        /// <param name="pIcon">The enum value to convert.</param>
        public static MessageBoxImage GetMessageBoxImage(AlertIcons pIcon)
        {
            // Hand, Asterisk and Exclamation share values with Error, Information and Warning.
            switch (pIcon)
            {
                case AlertIcons.Error:
                    return MessageBoxImage.Hand;
                case AlertIcons.Information:
                    return MessageBoxImage.Asterisk;
                case AlertIcons.Warning:
                    return MessageBoxImage.Exclamation;
                case AlertIcons.Question:
                    return MessageBoxImage.Question;
            }

            throw new ArgumentException(nameof(pIcon));
        }

        /// <summary>
        /// Gets a standard dialog response from a WPF dialog response.
        /// </summary>
        /// <param name="pResult">The WPF to convert.</param>
        public static Mirilix.Core.Utilities.GUI.BBDialogResult GetBBDialogResult(MessageBoxResult pResult)
        {
            // Unlisted results such as Abort or Retry cannot be produced by WPF and fall through
            // to the throw.
            switch (pResult)
            {
                case MessageBoxResult.None:
                    return Mirilix.Core.Utilities.GUI.BBDialogResult.None;
                case MessageBoxResult.OK:
                    return Mirilix.Core.Utilities.GUI.BBDialogResult.OK;
                case MessageBoxResult.Cancel:
                    return Mirilix.Core.Utilities.GUI.BBDialogResult.Cancel;
                case MessageBoxResult.Yes:
                    return Mirilix.Core.Utilities.GUI.BBDialogResult.Yes;
                case MessageBoxResult.No:
                    return Mirilix.Core.Utilities.GUI.BBDialogResult.No;
            }

            throw new ArgumentException(nameof(pResult));
        }

        /// <summary>
        /// Gets a standard dialog response from a WPF boolean.
        /// </summary>
        /// <param name="pResult">The WPF to convert.</param>
        public static Mirilix.Core.Utilities.GUI.BBDialogResult GetBBDialogResult(bool? pResult)
        {
            // Only an explicit true counts as OK. Both false and null, as from a window closed
            // without a result, give Cancel.
            return (pResult != null && pResult.Value) ? Core.Utilities.GUI.BBDialogResult.OK : Core.Utilities.GUI.BBDialogResult.Cancel;
        }

        /// <summary>
        /// Gets a standard formatted file filter string.
        /// </summary>
        /// <param name="pFilters">The standard format filters to extract from.</param>
        /// <returns>A standard formatted file filter usable with <see cref="Microsoft.Win32.FileDialog"/>.</returns>
        public static string CreateFileFilter(FileDialogFilter[] pFilters)
        {
            // Precondition: pFilters must not be null, since its Length is read first. Each entry
            // becomes "Name (*list)|*list"; for example, Name "Docs" with ".pdf" and ".txt" gives
            // "Docs (*.pdf;*.txt)|*.pdf;*.txt". Extensions therefore need their leading dot.
            var filters = new List<string>(pFilters.Length);
            foreach (FileDialogFilter filter in pFilters)
            {
                var extension = string.Join(";*", filter.Extensions);
                filters.Add(string.Format("{0} (*{1})|*{1}", filter.Name, extension));
            }

            // Entries are joined with "|", the separator FileDialog.Filter expects between pairs.
            // An empty array yields an empty string.
            return string.Join("|", filters);
        }

        #endregion
    }
}
