/*
 * Stores four page margins and tracks whether any has changed since construction. Setters mark the
 * object dirty only when the new value differs, and Clone copies both the values and the dirty
 * flag.
 */
using Mirilix.Core.Graphics;


namespace DradeZa.HeaderFooter
{
	public class Margins
	{
		private float					m_fMarginTop;
		private float					m_fMarginBottom;
		private float					m_fMarginLeft;
		private float					m_fMarginRight;
		private bool					m_bDirty;

		/// <summary>
		/// Top and bottom start at 36, left and right at 72, and a new instance starts clean.
		/// </summary>
		public					Margins()
		{
			m_fMarginTop		= 36.0f;
			m_fMarginBottom		= 36.0f;
			m_fMarginLeft		= 72.0f;
			m_fMarginRight		= 72.0f;
			m_bDirty			= false;
		}


		/// <summary>
		/// Private so that copies are made only through Clone.
		/// </summary>
		private					Margins( Margins pCopy )
		{
			m_fMarginTop		= pCopy.m_fMarginTop;
			m_fMarginBottom		= pCopy.m_fMarginBottom;
			m_fMarginLeft		= pCopy.m_fMarginLeft;
			m_fMarginRight		= pCopy.m_fMarginRight;
			m_bDirty			= pCopy.m_bDirty;
		}

		public Margins			Clone()
		{
			return new Margins( this );
		}

		public float				Top
		{
			get
			{
				return m_fMarginTop;
			}
			set
			{
				// Assigning an equal value leaves the flag alone; nothing in this class clears the
				// flag once set.
				if( m_fMarginTop != value )
				{
					m_bDirty		= true;
					m_fMarginTop	= value;
				}
			}
		}

		public float				Bottom
		{
			get
			{
				return m_fMarginBottom;
			}
			set
			{
				if( m_fMarginBottom != value )
				{
					m_bDirty		= true;
					m_fMarginBottom	= value;
				}
			}
		}

		public float				Left
		{
			get
			{
				return m_fMarginLeft;
			}
			set
			{
				if( m_fMarginLeft != value )
				{
					m_bDirty		= true;
					m_fMarginLeft	= value;
				}
			}
		}

		public float				Right
		{
			get
			{
				return m_fMarginRight;
			}
			set
			{
				if( m_fMarginRight != value )
				{
					m_bDirty		= true;
					m_fMarginRight	= value;
				}
			}
		}

		public bool					IsDirty																{ get { return m_bDirty; } }
		/// <summary>
		/// True only when all four margins pass BBMath.IsZero; the dirty flag plays no part.
		/// </summary>
		internal bool				EqualToZero()	{ return( ( BBMath.IsZero( m_fMarginTop ) ) 
																	&& ( BBMath.IsZero( m_fMarginLeft ) )
																		&& ( BBMath.IsZero( m_fMarginRight ) )
																			&& ( BBMath.IsZero( m_fMarginBottom ) ) );		}
	}
}
