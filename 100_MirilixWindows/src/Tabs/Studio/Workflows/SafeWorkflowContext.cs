using System;

using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    /// <summary>
    /// Represents an <see cref="IWorkflow"/> that encapsulates an inner workflow and runs it in a user-safe way.
    /// </summary>
    internal class SafeWorkflowContext : IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SafeWorkflowContext"/> class.
        /// Based on the provided <paramref name="pSource"/>, this constructor resolves an executable
        /// instance of the context which performs the task contained in <paramref name="pSource"/>
        /// and handles all of the exceptions that arise.
        /// </summary>
        /// <param name="pSource">
        /// The underlying workflow instance which will be executed by the context and presented to the user.
        /// </param>
        public SafeWorkflowContext(IWorkflow pSource)
        {
            if (pSource == null)
            {
                throw new ArgumentNullException(nameof(pSource));
            }

            _inner = pSource;
        }

        /// <summary>
        /// Gets or sets the <see cref="IRevuIntegrationService"/> that supports displaying an error message and the cursor state.
        /// </summary>
        public IRevuIntegrationService RevuIntegration
        {
            get
            {
                if (_revuIntegration == null)
                {
                    _revuIntegration = new RevuIntegrationService();
                }
                return _revuIntegration;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (_revuIntegration != null)
                {
                    throw new InvalidOperationException();
                }
                _revuIntegration = value;
            }
        }
        
        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// All exceptions that are thrown during this operation are handled gracefully.
        /// </summary>
        public void Execute()
        {
            try
            {
                // The wait cursor is shown before the inner workflow runs, and the finally block
                // restores it on every path.
                RevuIntegration.DisplayWaitCursor();

                // Cancellations are ignored silently; any other exception is shown to the user and
                // is not rethrown.
                _inner.Execute();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                RevuIntegration.DisplayError(ex);
            }
            finally
            {
                RevuIntegration.DisplayDefaultCursor();
            }
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IWorkflow _inner;
        private IRevuIntegrationService _revuIntegration;

        #endregion Fields
    }
}
