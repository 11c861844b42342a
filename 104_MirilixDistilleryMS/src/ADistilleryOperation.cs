using System;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;

namespace Mirilix.DistilleryMS
{
    /// <summary>
    /// This defines a task that is intended to be run in the middle of converting a Distillery
    /// document. Because we support multiple document conversion, the idea is that we need to
    /// allow the conversion pipeline to be paused and start multiple individual conversions
    /// at the same time. The local log allows the errors that happen using a specific instance
    /// so as to be easier to obtain during debugging.  
    /// </summary>
    public abstract class ADistilleryOperation
    {
        private readonly string _operationName;
        private readonly string _title;
        private readonly ILogger _log;

        public ADistilleryOperation(ILogger log, string opName, string progressDialogTitle)
        {
            _log = log;
            _operationName = opName;
            _title = progressDialogTitle;
        }

        public ILogger Log
        {
            get { return _log; }
        }

        public string OperationName
        {
            get { return _operationName; }
        }

        /// <summary>
        /// This function will be used for logging.Easily find out the
        /// parameters of the ADistilleryOperation
        /// </summary>
        public abstract string LogParams { get; }
        public abstract int NumOperationSteps { get; }

        /// <summary>
        /// Steps run in order: Initialize, then Perform, then Finalize. An error from Initialize
        /// returns at once and skips Finalize. Log.End always records the final result; an exception
        /// gives its DistilleryException code, or else UnknownConversionError.
        /// </summary>
        public int Run(IWin32Window owner, bool silent)
        {
            var result = DistilleryResult.UnknownConversionError;
            try
            {
                Log.Begin(LogParams);

                result = InitializeOperation();
                if (DistilleryException.IsError(result))
                {
                    return (int) result;
                }
                
                // In silent mode PerformOperation receives a null callback, so implementations
                // must accept null.
                result = silent ? PerformOperation(null) : RunWithProgress(owner);
                result = FinalizeOperation(result);
            }
            catch (Exception e)
            {
                Log.Err(null, null, e);
                result = e is DistilleryException de ? de.Result : DistilleryResult.UnknownConversionError;
            }
            finally
            {
                Log.End(((int) result) + " : " + result);
            }

            return (int) result;
        }

        private DistilleryResult RunWithProgress(IWin32Window owner)
        {
            return Util.ProgressShow(owner, oCallback =>
            {
                var callback = oCallback as IProgressCallback;
                try
                {
                    if (callback != null)
                    {
                        // NumOperationSteps sets the progress range, so each ProgressBarInc in
                        // PerformOperation should match one counted step.
                        callback.Begin(0, NumOperationSteps);
                    }

                    callback.Result = (int) PerformOperation(callback);
                    // allow the progress dialog to execute one more loop in case it finished early
                    Thread.Sleep(100);
                }
                catch (DistilleryException e)
                {
                    // A DistilleryException keeps its own result code. Any other exception is
                    // logged and reported as -3.
                    callback.Result = (int) e.Result;
                }
                catch (Exception e)
                {
                    callback.Result = -3;
                    Log.Err(OperationName + ".RunWithProgress", null, e);
                }
                finally
                {
                    // A failure while ending the progress dialog is swallowed so it cannot replace
                    // the result already stored.
                    try
                    {
                        if (callback != null)
                        {
                            callback.End();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }, ProgressTitle);
        }

        /// <summary>
        /// This function must perform all needed steps for an operation. Any errors must
        /// be thrown as DistilleryExceptions so that the main body is able to report them
        /// correctly
        /// </summary>
        /// <param name="callback"></param>
        public abstract DistilleryResult PerformOperation(IProgressCallback callback);

        /// <summary>
        /// This function must perform anything that the derived class would need to do before
        /// performing an operation. 
        /// </summary>
        public abstract DistilleryResult InitializeOperation();

        /// <summary>
        /// This function should be used to perform the cleanup before returning from the distillery
        /// operation. 
        /// </summary>
        /// <param name="result"></param>
        public abstract DistilleryResult FinalizeOperation(DistilleryResult result);

        public string ProgressTitle
        {
            get { return _title; }
        }
    }
}
