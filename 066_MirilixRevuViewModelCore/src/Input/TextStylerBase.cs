using System;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public abstract class TextStylerBase
    {
        /// <summary>
        /// Applies the styling operation.
        /// </summary>
        /// <param name="pInput">The input.</param>
        /// <param name="pArgs">The styling event arguments.</param>
        /// <returns>The values to be styled, paired with the desired color.</returns>
        public abstract List<List<StyledTextRun>> StyleTextExecute(List<string> pInput, System.EventArgs pArgs);

        public event EventHandler<System.EventArgs> StyleText;
        public event EventHandler Cleanup;

        /// <summary>
        /// Only raises StyleText with pArgs passed through. It does not call StyleTextExecute.
        /// </summary>
        public void OnStyleText(System.EventArgs pArgs)
        {
            this.StyleText?.Invoke(this, pArgs);
        }

        public void OnCleanup()
        {
            // Handlers receive null as their event args, not EventArgs.Empty.
            this.Cleanup?.Invoke(this, null);
        }
    }
}
