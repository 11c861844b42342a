using System;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Controls
{
    /// <summary>
    /// The themed button beside a search box: a click empties the box it is set to.
    /// </summary>
    public class ClearSearchButton : BBButton
    {
        private BBTextBox _searchBox;

        public ClearSearchButton()
        {
            ImageName = "Delete";
            ToolTipText = CoreLoc.Translated.StrClearSearch;
        }

        /// <summary>
        /// Sets the search box that a click empties.
        /// </summary>
        public void SetClearSearch(BBTextBox pSearchBox)
        {
            _searchBox = pSearchBox;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (_searchBox != null)
                _searchBox.Text = string.Empty;
        }
    }
}
