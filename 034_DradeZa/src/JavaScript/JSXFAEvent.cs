using DradeZa.Util;
using System;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// JavaScript event object that represents the FDF trigger events.
    ///
    /// Section 1.4.4 of the JavaScript Addendum
    /// </summary>
    internal class JSXFAEvent : JSEvent
	{
        #region Propeties

#region JSProperty("NewText")

        /// <summary>
        /// JavaScript Event Property that represents the pending changes made to the
        /// field or list box selection when evaluating the Keystroke event.
        /// </summary>
        private string m_sNewText;

#endregion JSProperty("NewText")
		#region JSProperty("PrevText")

		/// <summary>
		/// JavaScript Event Property that represents the field contents before the current
		/// keystroke event was processed.
		///
		/// JavaScript Event Object data member. Read-only. Supported in Acrobat 4.0.
		/// </summary>
		private string m_sPrevText;

		/// <summary>
		/// Write-only; the shown code never reads it back and the copy constructor does not copy
		/// it.
		/// </summary>
		private object m_oSenderObj;

		#endregion JSProperty("PrevText")
		#endregion Propeties


		#region Ctors

		internal JSXFAEvent(AJavaScriptContext pContext, EventTypeEnu pEventType)
			: base(pContext, pEventType)
		{

		}

		/// <summary>
		/// Only NewText and PrevText are copied on top of what the base class copies; SenderObj is
		/// left null in the clone.
		/// </summary>
		protected JSXFAEvent(JSXFAEvent pCloneSource)
			: base(pCloneSource)
		{
			this.m_sNewText = pCloneSource.m_sNewText;
			this.m_sPrevText = pCloneSource.m_sPrevText;
		}

		#endregion

		#region Public methods

		public override JSEvent Clone()
		{
			return new JSXFAEvent(this);
		}

		#endregion


		public string NewText
		{
			get
			{
				return m_sNewText;
			}
			set
			{
				m_sNewText = value;
			}
		}

		public string PrevText
		{
			get
			{
				return m_sPrevText;
			}
			set
			{
				m_sPrevText = value;
			}
		}

		public object SenderObj
		{
			set
			{
				m_oSenderObj = value;
			}
		}

#region Member functions

#region Methods who build our internal wrapper

#region BuildProperties

        protected override bool BuildProperties()
		{
            base.BuildProperties();
			return true;
		}

        #endregion BuildProperties

        #endregion Methods who build our internal wrapper
        #endregion Member functions
    }
}
