/*
 * Event data pairing a page's load state, Loading or Loaded, with a success flag fixed at
 * construction; PageLoadStatus is a public field and stays writable.
 */
using System;

namespace Mirilix.Core.Utilities.Web
{
    public class PageLoadStateEventArgs : EventArgs
    {
        public enum EnumPageLoadStatus { Loading, Loaded }

        public EnumPageLoadStatus PageLoadStatus;

        public bool IsSuccess { get; private set; }

        public PageLoadStateEventArgs(EnumPageLoadStatus pageLoadStatus, bool isSuccess)
        {
            this.PageLoadStatus = pageLoadStatus;
            this.IsSuccess = isSuccess;
        }
    }
}
