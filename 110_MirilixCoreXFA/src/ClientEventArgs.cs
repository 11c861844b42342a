/*
 * Defines the argument objects the XFA core hands to its clients: error-state and layout-change
 * notices, a redraw request, and a prompt whose answer the handler writes back. Content is
 * identified by SOM expressions, or, for layout changes, by a SOM string plus a page range.
 */
using System;

using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA
{
    public class ErrorStateChangedEventArgs : EventArgs
    {
        public bool IsInErrorState { get; set; }
        public SOMExpression ContentSOM { get; private set; }

        public ErrorStateChangedEventArgs(bool isInErrorState, SOMExpression contentSOM)
        {
            IsInErrorState = isInErrorState;
            ContentSOM = contentSOM;
        }
    }

    /// <summary>
    /// Unlike the other argument classes here, this one does not derive from EventArgs.
    /// </summary>
    public class InvokeContentRedrawArgs
    {
        public SOMExpression ContentSOM { get; private set; }

        public InvokeContentRedrawArgs(SOMExpression pContentSOM)
        {
            ContentSOM = pContentSOM;
        }
    }

    public class LayoutChangedEventArgs : EventArgs
    {
        public int StartPage
        {
            get; set;
        }

        public int EndPage
        {
            get; set;
        }

        public string SenderSOM
        {
            get; set;
        }

        /// <summary>
        /// The page range and sender SOM are stored exactly as given; no ordering between startPage
        /// and endPage is checked.
        /// </summary>
        public LayoutChangedEventArgs(int startPage, int endPage, string SOM)
        {
            StartPage = startPage;
            EndPage = endPage;
            SenderSOM = SOM;
        }
    }

    public class XfaPromptEventArgs : EventArgs
    {
        public XfaPromptEventArgs(string message, string caption, PromptIconId iconId, PromptButtonId buttonId)
        {
            Message = message;
            Caption = caption;
            IconId = iconId;
            ButtonId = buttonId;
            // Cancel is the default, so a prompt whose handler never sets Result is read as
            // cancelled.
            Result = PromptResult.Cancel;
        }

        public string Message { get; }

        public string Caption { get; }

        public PromptIconId IconId { get; }

        public PromptButtonId ButtonId { get; }

        public PromptResult Result { get; set; }
    }
}
