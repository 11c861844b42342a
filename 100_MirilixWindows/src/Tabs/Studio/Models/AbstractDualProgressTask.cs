/*
 * Adds a top progress channel (bar style, message and value) above the bottom bar and footnote
 * inherited from AbstractSingleProgressTask. This lets a task report overall progress separately
 * from per-item progress. Each Raise method does nothing when no handler is attached.
 */
using System;
using System.Windows.Forms;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Models;

public abstract class AbstractDualProgressTask : AbstractSingleProgressTask
{
   public event EventHandler<MessageUpdatedEventArgs> TopMessageUpdatedEvent;
   public event EventHandler<ProgressUpdatedEventArgs> TopProgressUpdatedEvent;
   public event EventHandler<ProgressBarStyleUpdatedEventArgs> TopProgressBarStyleUpdatedEvent;

   protected virtual void RaiseTopProgressBarStyleUpdatedEvent(ProgressBarStyle style)
   {
      if (TopProgressBarStyleUpdatedEvent != null)
      {
         TopProgressBarStyleUpdatedEvent(this, new ProgressBarStyleUpdatedEventArgs(style));
      }
   }

   protected virtual void RaiseTopMessageUpdatedEvent(string format, params object[] args)
   {
      if (TopMessageUpdatedEvent != null)
      {
         // Formats only when arguments are given, so a message containing literal braces and no
         // arguments passes through unchanged instead of failing in string.Format.
         if (args.Length > 0)
         {
            TopMessageUpdatedEvent(this, new MessageUpdatedEventArgs(string.Format(format, args)));
         }
         else
         {
            TopMessageUpdatedEvent(this, new MessageUpdatedEventArgs(format));
         }
      }
   }

   protected virtual void RaiseTopProgressUpdatedEvent(double progress)
   {
      if (TopProgressUpdatedEvent != null)
      {
         TopProgressUpdatedEvent(this, new ProgressUpdatedEventArgs(progress));
      }
   }
}
