/*
 * Receives task pane view event calls through the DTaskpaneViewEvents interface and forwards each
 * one to the matching public delegate field. Each method returns that delegate's result, or 0 when
 * the field is null. The constructor clears the cookie and all four delegates.
 */
#pragma warning disable 1591

namespace Mirilix.Interop.sldworks
{
	/// <summary>
	/// ClassInterfaceType.None means COM clients reach this class only through DTaskpaneViewEvents,
	/// not through a class interface of its own.
	/// </summary>
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class DTaskpaneViewEvents_SinkHelper : Mirilix.Interop.sldworks.DTaskpaneViewEvents
	{
		public int m_dwCookie;
		
		/// <summary>
		/// Callers may replace or clear these fields at any time; each event checks its field again
		/// on every call.
		/// </summary>
		public Mirilix.Interop.sldworks.DTaskpaneViewEvents_TaskPaneActivateNotifyEventHandler m_TaskPaneActivateNotifyDelegate;
		
		public Mirilix.Interop.sldworks.DTaskpaneViewEvents_TaskPaneDeactivateNotifyEventHandler m_TaskPaneDeactivateNotifyDelegate;
		
		public Mirilix.Interop.sldworks.DTaskpaneViewEvents_TaskPaneDestroyNotifyEventHandler m_TaskPaneDestroyNotifyDelegate;
		
		public Mirilix.Interop.sldworks.DTaskpaneViewEvents_TaskPaneToolbarButtonClickedEventHandler m_TaskPaneToolbarButtonClickedDelegate;
		
		public int TaskPaneActivateNotify()
		{
			if ((this.m_TaskPaneActivateNotifyDelegate != null))
			{
				return this.m_TaskPaneActivateNotifyDelegate();
			}
			else
			{
				return 0;
			}
		}
		
		public int TaskPaneDeactivateNotify()
		{
			if ((this.m_TaskPaneDeactivateNotifyDelegate != null))
			{
				return this.m_TaskPaneDeactivateNotifyDelegate();
			}
			else
			{
				return 0;
			}
		}
		
		public int TaskPaneDestroyNotify()
		{
			if ((this.m_TaskPaneDestroyNotifyDelegate != null))
			{
				return this.m_TaskPaneDestroyNotifyDelegate();
			}
			else
			{
				return 0;
			}
		}
		
		public int TaskPaneToolbarButtonClicked(int buttonIndex)
		{
			if ((this.m_TaskPaneToolbarButtonClickedDelegate != null))
			{
				// The button index is passed unchanged, and the delegate's return value becomes
				// the method's result.
				return this.m_TaskPaneToolbarButtonClickedDelegate(buttonIndex);
			}
			else
			{
				return 0;
			}
		}
		
		/// <summary>
		/// Being internal, this constructor can only be called from inside this assembly.
		/// </summary>
		internal DTaskpaneViewEvents_SinkHelper()
		{
			this.m_dwCookie = 0;
			this.m_TaskPaneActivateNotifyDelegate = null;
			this.m_TaskPaneDeactivateNotifyDelegate = null;
			this.m_TaskPaneDestroyNotifyDelegate = null;
			this.m_TaskPaneToolbarButtonClickedDelegate = null;
		}
	}
}
