/*
 * Hooks the process-wide and the WinForms UI-thread exception events and reports each exception to
 * analytics and the error report. Domain-level exceptions are reported as fatal and UI-thread ones
 * as non-fatal. Both handlers replace a null exception with a placeholder and swallow any failure
 * that happens while reporting.
 */
using System;
using System.Windows.Forms;
using PDFUtil = DradeZa.Util.PDFUtil;
using System.Threading;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Windows
{
	internal static class UncaughtExceptionHandler
	{
		internal static void RegisterHandlers()
		{
			AppDomain.CurrentDomain.UnhandledException += (object o, UnhandledExceptionEventArgs args) =>
			{
				// ExceptionObject can be any object, so when the cast gives null, a placeholder
				// exception is reported instead.
				HandleFatal(args.ExceptionObject as Exception ?? new Exception("Encountered null exception instance."),
					"CurrentDomain.UnhandledException");
			};

			Application.ThreadException += (object o, ThreadExceptionEventArgs args) =>
			{
				HandleNonFatal(args.Exception ?? new Exception("Encountered null exception instance in ThreadException."),
					"Application.ThreadException");
			};
		}

		private static void HandleFatal(Exception exception, string eventName)
		{
			void TryInvoke(Action action)
			{
				try
				{
					action();
				}
				catch
				{
				}
			}

			// Analytics and the report run in one guarded action, so if analytics throws,
			// Report.Err is skipped. HandleNonFatal behaves the same way.
			TryInvoke(() =>
			{
				UtilitiesFactory.Worker.GetAnalytics()?.FatalException(exception, eventName);
				PDFUtil.Report.Err(exception, eventName);
			});
		}

		private static void HandleNonFatal(Exception exception, string eventName)
		{
			try
			{
				UtilitiesFactory.Worker.GetAnalytics()?.UnhandledException(exception, eventName);
				PDFUtil.Report.Err(exception, eventName);
			}
			catch
			{
			}
		}
	}
}
