/*
 * Event data holding one entered message string, fixed at construction; null or empty text is kept
 * unchanged.
 */
using System;

namespace Mirilix.Studio.Client
{
   public class MessageEnteredEventArgs : EventArgs
   {
      public MessageEnteredEventArgs(string pMessage)
      {
         m_sMessage = pMessage;
      }

      private readonly string m_sMessage;
      public string Message
      {
         get { return m_sMessage; }
      }
   }
}
