/*
 * Gives a cancellable task a bottom progress bar, a bottom message and a footnote message, each
 * reported through its own event. Subclasses call the protected Raise methods from their Task.
 * Every Raise method checks for a handler first, so raising with no listeners does nothing.
 * Handlers run on whichever thread calls the Raise method.
 */
using System;
using System.Windows.Forms;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Models;

public abstract class AbstractSingleProgressTask : AbstractCancellableTask
{
   public event EventHandler<MessageUpdatedEventArgs> BottomMessageUpdatedEvent;
   public event EventHandler<ProgressUpdatedEventArgs> BottomProgressUpdatedEvent;
   public event EventHandler<ProgressBarStyleUpdatedEventArgs> BottomProgressBarStyleUpdatedEvent;
   public event EventHandler<MessageUpdatedEventArgs> FootNoteMessageUpdatedEvent;

   protected virtual void RaiseBottomProgressBarStyleUpdatedEvent(ProgressBarStyle style)
   {
      if (BottomProgressBarStyleUpdatedEvent != null)
      {
         BottomProgressBarStyleUpdatedEvent(this, new ProgressBarStyleUpdatedEventArgs(style));
      }
   }

   protected virtual void RaiseBottomMessageUpdatedEvent(string format, params object[] args)
   {
      if (BottomMessageUpdatedEvent != null)
      {
         // Example: ("Downloading {0}...", "a.pdf") goes through string.Format, while a lone
         // format string is sent verbatim, so its braces need no escaping.
         if (args.Length > 0)
         {
            BottomMessageUpdatedEvent(this, new MessageUpdatedEventArgs(string.Format(format, args)));
         }
         else
         {
            BottomMessageUpdatedEvent(this, new MessageUpdatedEventArgs(format));
         }
      }
   }

   protected virtual void RaiseBottomProgressUpdatedEvent(double progress)
   {
      if (BottomProgressUpdatedEvent != null)
      {
         BottomProgressUpdatedEvent(this, new ProgressUpdatedEventArgs(progress));
      }
   }

   protected virtual void RaiseFootNoteMessageUpdatedEvent(string format, params object[] args)
   {
      if (FootNoteMessageUpdatedEvent != null)
      {
         // The same rule applies here: text is formatted only when arguments are supplied.
         if (args.Length > 0)
         {
            FootNoteMessageUpdatedEvent(this, new MessageUpdatedEventArgs(string.Format(format, args)));
         }
         else
         {
            FootNoteMessageUpdatedEvent(this, new MessageUpdatedEventArgs(format));
         }
      }
   }
}
