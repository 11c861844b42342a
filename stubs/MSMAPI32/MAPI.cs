// Stand-in for Mirilix.Interop.MSMAPI32 (the MAPI session and message controls of MSMAPI32.OCX, a COM
// control no package serves). Only the members 151's GUI/Express/EmailControl.cs calls. It does not send
// mail: SignOn throws as the control does where no MAPI mail client is set up, so no session is opened
// and nothing is composed or sent; the message members only hold what they are given.
using System;

namespace Mirilix.Interop.MSMAPI32
{
	public interface MAPISession
	{
		bool LogonUI { get; set; }
		int SessionID { get; }
		void SignOn();
		void SignOff();
	}

	public class MAPISessionClass : MAPISession
	{
		public bool LogonUI { get; set; }

		public int SessionID { get; private set; }

		public void SignOn()
		{
			throw new InvalidOperationException("Login has failed: no MAPI mail client here (stand-in for MSMAPI32).");
		}

		public void SignOff()
		{
			SessionID = 0;
		}
	}

	public interface MAPIMessages
	{
		int SessionID { get; set; }
		int MsgIndex { get; set; }
		string MsgSubject { get; set; }
		string MsgNoteText { get; set; }
		int RecipIndex { get; set; }
		string RecipAddress { get; set; }
		string RecipDisplayName { get; set; }
		short RecipType { get; set; }
		int AttachmentIndex { get; set; }
		string AttachmentName { get; set; }
		string AttachmentPathName { get; set; }
		int AttachmentPosition { get; set; }
		void Compose();
		void Send(object vDialog);
	}

	public class MAPIMessagesClass : MAPIMessages
	{
		public int SessionID { get; set; }
		public int MsgIndex { get; set; }
		public string MsgSubject { get; set; }
		public string MsgNoteText { get; set; }
		public int RecipIndex { get; set; }
		public string RecipAddress { get; set; }
		public string RecipDisplayName { get; set; }
		public short RecipType { get; set; }
		public int AttachmentIndex { get; set; }
		public string AttachmentName { get; set; }
		public string AttachmentPathName { get; set; }
		public int AttachmentPosition { get; set; }

		public void Compose()
		{
			if (SessionID == 0)
			{
				throw new InvalidOperationException("No MAPI session (stand-in for MSMAPI32).");
			}
		}

		public void Send(object vDialog)
		{
			throw new InvalidOperationException("No MAPI mail client here (stand-in for MSMAPI32): nothing is sent.");
		}
	}
}
