using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.UI.Revu.DialogService
{
    /// <summary>
    /// Helper classes for Forms Dialogs
    /// </summary>
    public static class FormsDialogHelper
    {
        /// <summary>
        /// Converts a <see cref="AlertButtons"/> object to its Forms counterpart.
        /// </summary>
        /// <param name="pButtons">The buttons modeled in the <see cref="AlertButtons"/> enum</param>
        /// <returns>The <see cref="MessageBoxButtons"/> that represents <paramref name="pButtons"/></returns>
        /// <exception cref="ArgumentException">When no correspondence was found for <paramref name="pButtons"/></exception>
        public static MessageBoxButtons GetMessageBoxButtons(AlertButtons pButtons)
        {
            switch (pButtons)
            {
                case AlertButtons.Ok:
                    return MessageBoxButtons.OK;
                case AlertButtons.OkCancel:
                    return MessageBoxButtons.OKCancel;
                case AlertButtons.YesNo:
                    return MessageBoxButtons.YesNo;
                case AlertButtons.YesNoCancel:
                    return MessageBoxButtons.YesNoCancel;
                default:
                    // Any value outside the four mapped members throws instead of falling back to
                    // a default button set.
                    throw new ArgumentException(nameof(pButtons));
            }
        }

        /// <summary>
        /// Converts a <see cref="AlertIcons"/> object to its Forms counterpart.
        /// </summary>
        /// <param name="pIcon">The icon modeled in the <see cref="AlertIcons"/> enum</param>
        /// <returns>The <see cref="MessageBoxIcon"/> that represents <paramref name="pIcon"/></returns>
        /// <exception cref="ArgumentException">When no correspondence was found for <paramref name="pIcon"/></exception>
        public static MessageBoxIcon GetMessageBoxIcon(AlertIcons pIcon)
        {
            switch (pIcon)
            {
                case AlertIcons.Error:
                    return MessageBoxIcon.Error;
                case AlertIcons.Information:
                    return MessageBoxIcon.Information;
                case AlertIcons.Warning:
                    return MessageBoxIcon.Warning;
                case AlertIcons.Question:
                    return MessageBoxIcon.Question;
                default:
                    // Any unmapped icon throws instead of showing no icon.
                    throw new ArgumentException(nameof(pIcon));
            }
        }

        /// <summary>
        /// Creates the filter for the Open/Save dialogs
        /// </summary>
        /// <param name="pFilters">The filters the user would like to have</param>
        /// <returns>A string that contains the file filters in Forms format
        /// Ex: "Text (*.txt)|*.txt|Excel (*.xls;*.xlsx)|*.xls;*.xlsx"
        /// </returns>
        public static string CreateFileFilter(FileDialogFilter[] pFilters)
        {
            // pFilters must not be null; an empty array gives an empty filter string.
            var list = new List<string>(pFilters.Length);
            foreach (var filter in pFilters)
            {
                // Join adds ";*" only between extensions, and the format adds the leading "*".
                // Extensions are expected with their dot, e.g. ".xls" and ".xlsx" give
                // "*.xls;*.xlsx".
                var exs = string.Join(";*", filter.Extensions);
                // Each entry is "Name (patterns)|patterns", e.g. "Text (*.txt)|*.txt".
                list.Add(string.Format("{0} (*{1})|*{1}", filter.Name, exs));
            }

            // Entries are joined with "|", which is the separator the Forms file dialogs expect
            // between entries.
            return string.Join("|", list);
        }
    }
}
