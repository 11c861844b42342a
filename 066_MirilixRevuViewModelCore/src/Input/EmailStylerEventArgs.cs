/*
 * Carries results out of an e-mail styling pass: the styler adds each valid address to the set, so
 * repeats are stored once, and counts every invalid match.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class EmailStylerEventArgs : System.EventArgs
    {
        public EmailStylerEventArgs()
        {
            this.ValidEmails = new HashSet<string>();
            this.InvalidCount = 0;
        }

        public int InvalidCount { get; set; }
        public HashSet<string> ValidEmails { get; }
    }
}
