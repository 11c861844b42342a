namespace DradeZa.JavaScript
{
	/// <summary>
	/// A form event that also carries the field's text before and after the change.
	/// </summary>
	internal class JSXFAEvent : JSEvent
	{
		// Event member variables.
		private string	m_sNewText;
		private string	m_sPrevText;
		private object	m_oSenderObj;
		
		internal JSXFAEvent(AJavaScriptContext pContext, EventTypeEnu pEventType) : base(pContext, pEventType)
		{
		}

		/// <summary>
		/// Used by Clone; copies both text values on top of what the base copy constructor does.
		/// </summary>
		protected JSXFAEvent(JSXFAEvent pCloneSource) : base(pCloneSource)
		{
			m_sNewText = pCloneSource.m_sNewText;
			m_sPrevText = pCloneSource.m_sPrevText;
		}

		public override JSEvent Clone()
		{
			return new JSXFAEvent(this);
		} 
		#region Properties

		/// <summary>
		/// Gets or sets the new text.
		/// </summary>
		/// <value>The new text.</value>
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

		/// <summary>
		/// Gets or sets the prev text.
		/// </summary>
		/// <value>The prev text.</value>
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

		/// <summary>
		/// Sets the sender obj.
		/// </summary>
		/// <value>The sender obj.</value>
		public object SenderObj
		{
			set
			{
				m_oSenderObj = value;
			}
		}
		#endregion
	}
}
