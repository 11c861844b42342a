/*
 * Pairs a Loading or Loaded status with a success flag. The status is a public field that handlers
 * can overwrite, while IsSuccess is set only here.
 */
using System;

namespace Mirilix.Core.Utilities.Web
{
	public class PageLoadStateEventArgs : EventArgs
	{
		public enum EnumPageLoadStatus
		{
			Loading,
			Loaded
		}

		public EnumPageLoadStatus PageLoadStatus;
		public bool IsSuccess { get; private set; }

		public PageLoadStateEventArgs(EnumPageLoadStatus pageLoadStatus, bool isSuccess)
		{
			PageLoadStatus = pageLoadStatus;
			IsSuccess = isSuccess;
		}
	}
}
