/*
 * Compares two documents over given page index lists using a settings preset, returning success as
 * a bool and reporting progress through ProgressUpdated with a number and a message. Optional
 * arguments add a region window, alignment points, split and sync, and in one overload
 * cancellation and a dimmer.
 */
using Mirilix.Core.Graphics;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	public interface ICompareDocumentsEngine : IDisposable
	{
		/// <summary>
		/// Fired when the compare engine reports progress.
		/// </summary>
		event Action<double, string> ProgressUpdated;

		 
		/// <summary>
		/// Only the first five parameters are required here, while the other overload also requires
		/// a CancellationToken, so a five-argument call binds to this one.
		/// </summary>
		bool CompareDocuments(
			string pDocA,
			List<int> pRangeA,
			string pDocB,
			List<int> pRangeB,
			IComparisonSettingsModel pSetting,
			BBRectangleF? pWindow = null,
			bool pApplyWindowToBoth = false,
			BBPointF[] pPointsA = null,
			BBPointF[] pPointsB = null,
			bool pSplitAndSync = false);

		/// <summary>
		/// Performs a document comparison and optionally saves the result.
		/// </summary>
		bool CompareDocuments(
			string pDocA,
			List<int> pRangeA,
			string pDocB,
			List<int> pRangeB,
			IComparisonSettingsModel pSetting,
			CancellationToken pCancelToken,
			BBRectangleF? pWindow = null,
			bool pApplyWindowToBoth = false,
			BBPointF[] pPointsA = null,
			BBPointF[] pPointsB = null,
			bool pSplitAndSync = false,
			bool pUseDimmer = false);
    }
}
