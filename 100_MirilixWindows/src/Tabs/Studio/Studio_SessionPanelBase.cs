/*
 * Holds the data of one session record and the panel base that hosts such records. ARecordItem
 * keeps a record's time, user, chat and document position. CalculateLabel turns it into a measured
 * label width, wrapped lines and a row rectangle, which are read back through LabelWidth, Lines
 * and Rectangle. ToolTip looks up the attendee and document in the session on each call.
 * ASessionPanel keeps a collapsible height tied to the title height and an alert that AlertEvent
 * announces and TryEndAlert clears after 2.5 seconds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Studio.Client;

using Mirilix.Utilities;
using GUI = Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Utilities.GUI;
using Mirilix.Studio;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio;

namespace Mirilix.Windows.Tabs.Studio
{
	using static Mirilix.Framework.Redline;
	public abstract class ARecordItem : Mirilix.Studio.Client.Sessions.IARecordItem
	{
		/// <summary>
		/// Used to look up the attendee by user ID and the document by ID, and to navigate in
		/// Activate.
		/// </summary>
		protected ISession			m_oSession;
		protected DateTime			m_oTimeStamp;
		protected int				m_iUserID;
		protected int				m_iChatID;
		protected string			m_sMessage;
		protected string			m_sDocumentID;
		protected string			m_sPagePosition;
		protected string			m_s3DPosition;

		/// <summary>
		/// The next three fields are set only by CalculateLabel; Lines and Rectangle stay null and
		/// empty until it runs.
		/// </summary>
		string[]					m_Lines;
		Rectangle					m_Rect;
		int							m_LabelWidth;
		int							m_Index;
		ProgessStateEnum			m_ProgressState;
		/// <summary>
		/// Stays -1 until Progress is called; neither ProgressBegin nor ProgressEnd resets it, so
		/// an earlier value survives a new begin.
		/// </summary>
		float						m_ProgressValue;

		public ProgessStateEnum ProgressState
		{
			get { return m_ProgressState; }
		}

		public float ProgressValue
		{
			get { return m_ProgressValue; }
		}

		public DateTime TimeStamp
		{
			get { return m_oTimeStamp; }
		}

		public int ChatID
		{
			get { return m_iChatID; }
		}

		public int Index
		{
			get { return m_Index; }
			internal set { m_Index = value; }
		}

		public virtual Bitmap Image
		{
			get { return null; }
		}

		public string DocumentID
		{
			get { return m_sDocumentID; }
		}

		public string PagePosition
		{
			get { return m_sPagePosition; }
		}

		public string ThreeDPosition
		{
			get { return m_s3DPosition; }
		}

		public int LabelWidth
		{
			get { return m_LabelWidth; }
		}

		public virtual string ToolTip
		{
			get
			{
				StringBuilder		tooltip		= new StringBuilder();
				// Lines come in the order name, email, local date and time, file name, then page;
				// with no attendee the text starts at the time.
				ISessionAttendee	attendee	= GetAttendee();
				if (attendee != null)
				{
					tooltip.AppendLine(GetAttendeeName());
					if (!string.IsNullOrEmpty(attendee.Email))
						tooltip.AppendLine(attendee.Email);
				}

				DateTime			localTime	= m_oTimeStamp.ToLocalTime();
				tooltip.AppendLine(localTime.ToShortDateString() + " " + localTime.ToShortTimeString());

				if (!string.IsNullOrEmpty(m_sDocumentID))
				{
					ISessionDocument	document	= m_oSession.SessionDocuments.FindSessionDocument(m_sDocumentID);
					if (document != null)
						tooltip.AppendLine(document.FileName);

					// The page line needs only a non-empty document ID, not a found document; page
					// index 0 shows as 1, and a negative index adds nothing.
					if (!string.IsNullOrEmpty(m_sPagePosition))
					{
						int		pageIndex	= Mirilix.Framework.View.DocumentContext.PagePosition.GetPageIndex(m_sPagePosition);
						if (pageIndex >= 0)
							tooltip.AppendLine(Mirilix.Windows.Properties.Resources.StrPage + " " + (pageIndex + 1).ToString());
					}
				}
				return tooltip.ToString();
			}
		}

		/// <summary>
		/// Null when the user is not among the session attendees, and CalculateLabel then reserves
		/// no label width.
		/// </summary>
		public virtual string Label
		{
			get { return GetAttendeeName(); }
		}

		public string Message
		{
			get { return m_sMessage; }
		}

		public string[] Lines
		{
			get { return m_Lines; }
		}

		public Rectangle Rectangle
		{
			get { return m_Rect; }
		}

		public virtual bool GrayedOut
		{
			get { return false; }
		}

		protected ARecordItem(ISession pSession, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string p3DPosition)
		{
			m_oSession			= pSession;
			m_oTimeStamp		= pTimeStamp;
			m_iUserID			= pUserID;
			m_iChatID			= pChatID;
			m_sMessage			= pMessage;
			m_sDocumentID		= pDocumentID;
			m_sPagePosition		= pPagePosition;
			m_s3DPosition		= p3DPosition;
			// -1 marks an item with no index yet; the internal setter assigns it.
			m_Index				= -1;
			m_ProgressState		= ProgessStateEnum.None;
			m_ProgressValue		= -1f;
		}

		public void ProgressBegin(bool pSpin)
		{
			m_ProgressState		= pSpin ? ProgessStateEnum.Spin : ProgessStateEnum.Progress;
		}

		public void ProgressEnd()
		{
			m_ProgressState		= ProgessStateEnum.None;
		}

		public void Progress(float pProgress)
		{
			m_ProgressValue		= pProgress;
		}

		public virtual void Activate()
		{
			m_oSession.ProcessPagePosition(m_sDocumentID, m_sPagePosition, m_s3DPosition, false);
		}

		internal void CalculateLabel(RecordControl parent, Rectangle pMessageRect, int yBottom)
		{
			string		message		= Message;
			// An empty message becomes one space, so the wrap still yields one line and the row
			// keeps its height.
			if (string.IsNullOrEmpty(message))
				message = " ";

			string	label		= Label;
			if (!string.IsNullOrEmpty(label))
			{
				// The colon is added before measuring, so the width includes it; only the width is
				// kept, not the label text.
				label				+= ":";
				m_LabelWidth		= DrawingUtil.MeasureText(parent.BoldFont, label, pMessageRect.Width).Width;
			}
			else
			{
				m_LabelWidth		= 0;
			}

			// A width of zero or less skips wrapping and keeps the whole message as one line.
			// Otherwise the label width plus ICON_OFFSET is passed to the wrap, with MAX_LINES as
			// the line limit.
			if (pMessageRect.Width > 0)
				m_Lines				= DrawingUtil.DoWordWrap(parent.Font, message, pMessageRect.Width, m_LabelWidth + RecordControl.ICON_OFFSET, RecordControl.MAX_LINES, 0);
			else
				m_Lines				= new string[] { message };

			int	height			= parent.RowHeight;
			// One line uses RowHeight. More lines use LineHeight per line plus a border on each
			// side; with LineHeight 15 and TEXT_BORDER 2, three lines give 49.
			if(m_Lines.Length>1)
				height	= parent.LineHeight * m_Lines.Length + 2 * DrawingUtil.TEXT_BORDER;

			// The rectangle takes the message rectangle's X and width, and yBottom becomes its top
			// Y.
			m_Rect	= new Rectangle(pMessageRect.X, yBottom, pMessageRect.Width, height);
		}

		string GetAttendeeName()
		{
			ISessionAttendee	attendee	= m_oSession.SessionAttendees.FindSessionAttendee(m_iUserID);
			if (attendee != null)
				return attendee.Name;
			return null;
		}

		ISessionAttendee GetAttendee()
		{
			return m_oSession.SessionAttendees.FindSessionAttendee(m_iUserID);
		}
	}
}

namespace Mirilix.Windows.Tabs.Studio
{
	public abstract class ASessionPanel
	{
		protected ISession					m_oSession;
		protected readonly StudioSessionViewModel	_viewModel;
		protected bool						m_bOpen;
		protected int						m_iHeight;
		/// <summary>
		/// Stays as the last open height while the panel is collapsed, because a collapsing Height
		/// set leaves it alone.
		/// </summary>
		protected int						m_iOpenHeight;
		protected ContextMenuStrip			m_oContextMenu;
		protected DateTime					m_oContextMenuClosed;
		protected List<ItemButton>			m_oButtons;
		protected bool						m_bSelected;
		protected bool						m_bMouseOverHeader;
		protected bool						m_bMousePressedOnHeader;

		/// <summary>
		/// The part of the title bar left of the title buttons, where a click opens or closes the
		/// panel; set each time the title is drawn.
		/// </summary>
		protected Rectangle					TitleFillRect;

		/// <summary>
		/// Holds DateTime.MinValue whenever no alert is active.
		/// </summary>
		DateTime							m_AlertTime;
		bool								m_bAlerted;
		Rectangle							m_TitleRect;

		public event Action<AlertEventArgs>		AlertEvent;

		public Rectangle TitleRect
		{
			get { return m_TitleRect; }
			protected set { m_TitleRect = value; }
		}

		public DateTime AlertTime
		{
			get { return m_AlertTime; }
		}

		public bool Alerted
		{
			get { return m_bAlerted; }
		}

		public ISession Session
		{
			get { return m_oSession; }
		}

		public Rectangle Bounds
		{
			get
			{
				Rectangle		titleRect	= TitleRect;
				// Uses the title's location and width with the current Height, so a collapsed
				// panel's bounds cover only the title.
				return new Rectangle(titleRect.Location, new Size(TitleRect.Width, Height));
			}
		}

		public int HeightTitle
		{
			get { return StudioClientUtil.TITLE_HEIGHT; }
		}

		public virtual int Height
		{
			get { return m_iHeight; }
			set
			{
				// Any value up to the title height collapses the panel: it is marked closed and
				// shows only its title.
				if (value <= StudioClientUtil.TITLE_HEIGHT)
				{
					m_bOpen			= false;
					m_iHeight		= StudioClientUtil.TITLE_HEIGHT;
					return;
				}
				m_bOpen			= true;
				m_iHeight		= value;
				m_iOpenHeight	= value;
			}
		}

		/// <summary>
		/// For the panels that read their session through the session view model; they have no
		/// ISession of their own.
		/// </summary>
		public ASessionPanel(StudioSessionViewModel pViewModel)
			: this((ISession)null)
		{
			// This runs after the chained constructor, so the panel has a view model and a null
			// session.
			_viewModel			= pViewModel;
		}

		public ASessionPanel(ISession pSession)
		{
			m_AlertTime			= DateTime.MinValue;
			m_bAlerted			= false;
			m_oSession			= pSession;
			m_bOpen				= true;
			TitleRect			= Rectangle.Empty;
			// Going through the setter with 0 collapses the panel, so it starts closed at title
			// height despite the m_bOpen assignment above.
			Height				= 0;
			m_iOpenHeight		= 100;
			m_oButtons			= new List<ItemButton>();
			m_bSelected			= false;
			m_oContextMenu		= null;
		}

		public bool TryEndAlert()
		{
			if (m_bAlerted)
			{
				// Within 2500 ms of Alert this returns false and keeps the alert. For example, a
				// call one second after returns false, and a call three seconds after clears it
				// and returns true.
				if ((DateTime.Now - m_AlertTime).TotalMilliseconds < 2500)
					return false;
				m_bAlerted			= false;
				m_AlertTime			= DateTime.MinValue;
			}
			return true;
		}

		public void Alert()
		{
			m_bAlerted			= true;
			// A repeated Alert restarts the 2.5-second window, and subscribers get the same time
			// stamp.
			m_AlertTime			= DateTime.Now;
			if (AlertEvent != null)
				AlertEvent(new AlertEventArgs(this, m_AlertTime));
		}

		public bool OverMouseSection(int pYOffset)
		{
			Rectangle		bounds	= TitleRect;
			// Tests only the vertical span, from TitleRect.Y inclusive to Y plus Height exclusive.
			// With Y 100 and Height 40, offsets 100 and 139 match and 140 does not; X is ignored.
			if (bounds.Y > pYOffset)
				return false;
			if (bounds.Y + Height <= pYOffset)
				return false;

			return true;
		}
	}
}
