/*
 * Runs a subclass's work in a fixed order. Run logs the start, calls InitializeOperation, and then
 * calls PerformOperation, either directly with no callback when silent or inside a progress dialog
 * through RunWithProgress. It then hands the result to FinalizeOperation. Subclasses supply the
 * steps, the step count for the progress bar and the parameter text for the log. Every outcome,
 * exceptions included, comes back as an integer DistilleryResult code.
 */
using System;
using System.Windows.Forms;

using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using System.Threading;

namespace Mirilix.Distillery
{
	/// <summary>
	/// wraps an operation to perform with pre and post initialization as well as gui interaction, logging, and error handling
	/// </summary>
	public abstract class ADistilleryOperation
	{
		private string _operationName;
		private string _title;
		private ILogger _log;


		public abstract string LogParams { get; }
		public abstract int NumOperationSteps { get; }
		public abstract DistilleryResult PerformOperation(IProgressCallback callback);
		public abstract DistilleryResult InitializeOperation();
		public abstract DistilleryResult FinalizeOperation(DistilleryResult result);

		public ADistilleryOperation(ILogger log, string opName, string progressDialogTitle)
		{
			_log = log;
			_operationName = opName;
			_title = progressDialogTitle;
		}
		public ILogger Log { get { return _log; } }
		public string OperationName { get { return _operationName; } }

		public int Run(IWin32Window owner, bool silent)
		{
			DistilleryResult res = DistilleryResult.UnknownConversionError;
			try
			{
				Log.Begin(this.LogParams);

				res = this.InitializeOperation();
				// An error from InitializeOperation returns at once and skips PerformOperation and
				// FinalizeOperation, but the finally block still writes the End log entry with
				// that code.
				if (DistilleryException.IsError(res))
				    return (int)res;

				res = silent ? this.PerformOperation(null) : this.RunWithProgress(owner);
				res = this.FinalizeOperation(res);
			}
			catch (Exception e)
			{
				// As in RunWithProgress: a DistilleryException keeps its code, any other failure
				// is an unknown conversion error, so a failed run never reports the earlier success.
				res = e is DistilleryException de ? de.Result : DistilleryResult.UnknownConversionError;
				Log.Err(null, null, e);
			}
			finally
			{
				Log.End(((int)res).ToString() + " : " + res.ToString());
			}

			return (int)res;
		}

		private DistilleryResult RunWithProgress(IWin32Window owner)
		{
			// The progress range is set to 0..NumOperationSteps, so a subclass should advance the
			// callback that many times. Exceptions inside the worker become callback.Result codes
			// in the same way Run treats them, and End is always attempted on the callback.
			return Util.ProgressShow(
				owner,
				(object oCallback) =>
				{
					var callback = oCallback as IProgressCallback;
					try
					{
						if (callback != null)
							callback.Begin(0, this.NumOperationSteps);

						callback.Result = (int)this.PerformOperation(callback);
						System.Threading.Thread.Sleep(100);
					}
					catch (DistilleryException e)
					{
						callback.Result = (int)e.Result;
					}
					catch (Exception e)
					{
						callback.Result = (int)DistilleryResult.UnknownConversionError;
						Log.Err(this.OperationName + ".RunWithProgress", null, e);
					}
					finally
					{
						try
						{
							if (callback != null)
								callback.End();
						}
						catch (Exception) { }
					}
				},
				ProgressTitle
			);
		}

		public string ProgressTitle
		{
			get { return _title; }
		}
	}
}
