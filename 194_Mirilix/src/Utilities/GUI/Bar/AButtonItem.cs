/*
 * Base class for items in a ButtonGroup, holding key, size, enabled, hidden and check state. Each
 * state setter repaints the group's ButtonBar, but only once AttachParent has set a parent and
 * that parent is the bar's active group. Mouse-up on an enabled item calls Execute, which forwards
 * to the overridable DoExecute; subclasses raise OnClick through PerformClick.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Utilities.GUI.Bar
{
	public abstract class AButtonItem
	{
        public event EventHandler OnClick;

		private string m_sKey;
		/// <summary>
		/// Starts as Size.Empty; subclasses are expected to assign the real size.
		/// </summary>
		protected Size m_oSize;
		protected bool m_bEnabled;
		protected bool m_bHidden;
		private bool m_bChecked;
		private CheckState m_oCheckState;
		protected ButtonGroup m_oParent;

		#region Constructor/Destructor/Initialization
		public AButtonItem(string pKey)
		{
			m_sKey = pKey;
			m_oSize = Size.Empty;
			m_bEnabled = true;
			m_bHidden = false;
			m_bChecked = false;
			m_oCheckState = CheckState.Unchecked;
		}
		#endregion

		#region Methods/Functions
		public string Key
		{
			get { return m_sKey; }
		}

		public virtual void DoColorUpdate()
		{ }
		
		/// <summary>
		/// Until this runs, the setters below change state without repainting anything.
		/// </summary>
		internal virtual void AttachParent(ButtonGroup pParent)
		{
			m_oParent = pParent;
		}
		#endregion

		#region Properties
		public ButtonGroup Parent
		{
			get { return m_oParent; }
		}

		public Size Size
		{
			get { return m_oSize; }
		}

		public bool Enabled
		{
			get { return m_bEnabled; }
			// Invalidates even when the new value equals the old one.
			set
			{
				m_bEnabled = value;
				if (m_oParent != null)
				{
					if (m_oParent.ButtonBar.Active == m_oParent)
						m_oParent.ButtonBar.Invalidate();
				}
			}
		}

		public bool Hidden
		{
			get { return m_bHidden; }
			set
			{
				m_bHidden = value;
				if (m_oParent != null)
				{
					if (m_oParent.ButtonBar.Active == m_oParent)
						m_oParent.ButtonBar.Invalidate();
				}
			}
		}

		public virtual bool AllowHotTrack
		{
			get { return m_bEnabled; }
		}

		/// <summary>
		/// Returns Skip when the item is already active or disabled, so navigation moves past it.
		/// </summary>
		public virtual ActiveReturnVal TrySetActive(bool pAlreadyActive, bool pForward)
		{
			if (pAlreadyActive || !m_bEnabled)
			{
				return ActiveReturnVal.Skip;
			}
			return ActiveReturnVal.Allow;
		}

		public bool Checked
		{
			get { return m_bChecked; }
			// The early return compares against CheckState, not m_bChecked: with Indeterminate,
			// setting true still proceeds and makes the state Checked.
			set
			{
				//if no change, return
                if ((m_oCheckState == CheckState.Checked && value) ||
                    (m_oCheckState == CheckState.Unchecked && !value))
                {
                    return;    
                }       

				m_bChecked = value;
				if (m_bChecked)
				{
					m_oCheckState = CheckState.Checked;
				}
				else
				{
					m_oCheckState = CheckState.Unchecked;
				}

				if (m_oParent != null)
				{
					if (m_oParent.ButtonBar.Active == m_oParent)
						m_oParent.ButtonBar.Invalidate();
				}
			}
		}

		public CheckState CheckState
		{
			get { return m_oCheckState; }
			set
			{
				// Setting the current value again is a no-op with no repaint.
				if (value != m_oCheckState)
				{
					m_oCheckState = value;
					switch (m_oCheckState)
					{
						case CheckState.Checked:
						// Indeterminate counts as checked, so Checked reads true for both Checked
						// and Indeterminate.
						case CheckState.Indeterminate:
							m_bChecked = true;
							break;
						case CheckState.Unchecked:
							m_bChecked = false;
							break;
					}
					if (m_oParent != null)
					{
						if (m_oParent.ButtonBar.Active == m_oParent)
							m_oParent.ButtonBar.Invalidate();
					}
				}
			}
		}
		#endregion

        #region Support Events
        internal virtual void Paint(Graphics pGraphics, int pX, bool pActive)
		{
		}

		internal virtual void DoMouseDown(Point pLocation)
		{
		}

        internal virtual void DoMouseUp(Point pLocation)
		{
			// Disabled items ignore the click, and Execute always gets Mouse mode from here.
			if (m_bEnabled)
			{
				Execute(ExecuteModeEnum.Mouse);
			}
		}

        protected void PerformClick()
        {
            // Nothing is raised unless a subclass calls this and a handler is attached.
            if (OnClick != null)
            {
            	OnClick(this, EventArgs.Empty);
            }
        }

        internal virtual void DoMouseMove(MouseEventArgs e)
        {
        }

		public virtual bool ExecuteOnArrowDown
		{
			get{return false;}
		}
						
		public void Execute(ExecuteModeEnum pMode)
		{
			DoExecute(pMode);
		}

		public enum ActiveReturnVal
		{
			Skip = 0,
			Allow = 1
		}

		public enum ExecuteModeEnum
		{
			Mouse = 0,
			Keyboard = 1
		}
		protected virtual void DoExecute(ExecuteModeEnum pMode)
		{
		}

		protected virtual bool CloseDockOnClick
		{
			get { return false; }
		}

		public virtual string ToolTip
		{
			get { return null; }
		}
        #endregion
	}
}
