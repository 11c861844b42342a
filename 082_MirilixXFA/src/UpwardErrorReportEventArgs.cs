/*
 * Event data carrying one message string; the constructor sets it, and the property stays publicly
 * settable afterward.
 */
using System;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.Common;
using Mirilix.Core.Graphics;
using Mirilix.XFA.DOMExecution;

namespace Mirilix.XFA
{  
    public class UpwardErrorReportEventArgs : EventArgs
    {
        public string Message { get; set; }
        public UpwardErrorReportEventArgs(string message)
        {
            Message = message;
        }
    }
}
