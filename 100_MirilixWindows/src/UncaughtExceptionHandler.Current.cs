/*
 * Registers process-wide handlers for uncaught exceptions. AppDomain unhandled exceptions are
 * logged as fatal and Windows Forms thread exceptions as non-fatal, each sent to analytics and to
 * the error report with the event name as its source.
 */
using System;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Util;
using WinForms = System.Windows.Forms;

namespace Mirilix.Windows
{
    internal static class UncaughtExceptionHandler
    {
		internal static void RegisterHandlers()
		{
			// A null or non-Exception ExceptionObject is replaced by a placeholder exception, so
			// the handlers always receive an Exception.
			AppDomain.CurrentDomain.UnhandledException += (o, args) =>
				HandleFatal(args.ExceptionObject as Exception ?? new Exception("Encountered null exception instance."),
                    nameof(AppDomain.CurrentDomain) + "." + nameof(AppDomain.CurrentDomain.UnhandledException));
			WinForms.Application.ThreadException += (o, args) =>
				HandleNonFatal(args.Exception ?? new Exception("Encountered null exception instance in ThreadException."),
                    nameof(WinForms.Application) + "." + nameof(WinForms.Application.ThreadException));
        }

		static void HandleFatal(Exception exception, string eventName)
		{
			// Swallows any exception from the logging calls, so reporting a failure cannot itself
			// throw from the handler.
			void TryInvoke(Action action)
			{
				try
				{
					action.Invoke();
				}
				catch
				{ }
			}

			TryInvoke(() =>
			{
				UtilitiesFactory.Worker.GetAnalytics()?.FatalException(exception, eventName);
				PDFUtil.Report.Err(exception, eventName);
			});
        }

		static void HandleNonFatal(Exception exception, string eventName)
		{
			try
			{
                UtilitiesFactory.Worker.GetAnalytics()?.UnhandledException(exception, eventName);
				PDFUtil.Report.Err(exception, eventName);
			}
			catch
			{ }
		}
    }
}
