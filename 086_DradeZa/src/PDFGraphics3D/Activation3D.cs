/*
 * Holds the activation settings of a 3D annotation: when it activates and deactivates, which state
 * it enters each time, and whether the toolbar, properties and transparency apply. The
 * annotation-only constructor sets defaults. The dictionary constructor then overrides each field
 * whose entry resolves, through the annotation's document, to a recognised name or boolean. Only
 * Transparent is public, and its setter is the only path that writes back into the parsed
 * dictionary.
 */
namespace DradeZa.PDFGraphics3D
{
	public class Activation3D
	{
		#region Constants

		private const string KEY_A   = "A";
		private const string KEY_AIS = "AIS";
		private const string KEY_D   = "D";
		private const string KEY_DIS = "DIS";
		private const string KEY_TB  = "TB";
		private const string KEY_NP  = "NP";
		private const string KEY_TRANSPARENT = "Transparent";

		private const string VALUE_A_PO = "PO";
		private const string VALUE_A_PV = "PV";
		private const string VALUE_A_XA = "XA";
		private const string VALUE_D_PC = "PC";
		private const string VALUE_D_PI = "PI";
		private const string VALUE_D_XD = "XD";

		/// <summary>
		/// AIS and DIS use the same letters for instantiated and live, but only DIS accepts U, so
		/// parsing never gives Uninstantiated as the activation action.
		/// </summary>
		private const string VALUE_AIS_I = "I";
		private const string VALUE_AIS_L = "L";

		private const string VALUE_DIS_I = "I";
		private const string VALUE_DIS_L = "L";
		private const string VALUE_DIS_U = "U";

		#endregion

		public enum ActivationEnum { PageOpen, PageVisible, Explicitly }
		public enum DeactivationEnum { PageClose, PageInvisible, Explicitly }
		public enum ActivationActionEnum { Instantiated, Live, Uninstantiated }

		/// <summary>
		/// Set only by the dictionary constructor, and only when the annotation is also non-null,
		/// so whenever this is non-null m_oAnnotation3D is too.
		/// </summary>
		private DradeZa.PDFTypes.PDFDictionary m_oDictionary = null;
		private DradeZa.Annotations.Annotation3D m_oAnnotation3D = null;

		private ActivationEnum m_eActivateOn;
		private ActivationActionEnum m_eActivationAction;
		private DeactivationEnum m_eDeactivateOn;
		private ActivationActionEnum m_eDeactivationAction;
		private bool m_bDisplayToolbar;
		private bool m_bDisplayProperties;

		private bool m_bTransparent;

		/// <summary>
		/// Builds a dictionary with A set to PV and AIS set to I. Parsing it gives PageVisible and
		/// Instantiated, while the deactivation, toolbar and properties fields keep the constructor
		/// defaults.
		/// </summary>
		internal static DradeZa.PDFTypes.PDFDictionary CreateDefaultDict( )
		{
			DradeZa.PDFTypes.PDFDictionary oDefaultDict = new DradeZa.PDFTypes.PDFDictionary( );
			oDefaultDict[KEY_A] = new DradeZa.PDFTypes.PDFName( VALUE_A_PV, false );
			oDefaultDict[KEY_AIS] = new DradeZa.PDFTypes.PDFName( VALUE_AIS_I, false );
			return oDefaultDict;
		}

		internal Activation3D( DradeZa.Annotations.Annotation3D pAnnotation3D )
		{
			m_oAnnotation3D = pAnnotation3D;

			// These defaults stay for any entry that is absent, of another type, or an
			// unrecognised name.
			m_eActivateOn = ActivationEnum.Explicitly;
			m_eActivationAction = ActivationActionEnum.Live;
			m_eDeactivateOn = DeactivationEnum.PageInvisible;
			m_eDeactivationAction = ActivationActionEnum.Uninstantiated;
			m_bDisplayToolbar = true;
			m_bDisplayProperties = false;

			m_bTransparent = false;
		}

		internal Activation3D( DradeZa.Annotations.Annotation3D pAnnotation3D, DradeZa.PDFTypes.PDFDictionary pDict )
			: this( pAnnotation3D )
		{
			if( pDict != null && m_oAnnotation3D != null )
			{
				// Stored before the document check, so with no document the dictionary is still
				// kept and Transparent can write to it, while every field keeps its default.
				m_oDictionary = pDict;
				Document oDocument = m_oAnnotation3D.Document;
				if( oDocument == null )
					return;

				// Each entry is resolved with GetXRefItem before the type test, and a value of
				// another type fails the as cast and leaves the default. For example, A set to XY
				// matches no case and ActivateOn stays Explicitly.
				DradeZa.PDFTypes.PDFName oName = oDocument.GetXRefItem( pDict[KEY_A] ) as DradeZa.PDFTypes.PDFName;
				if( oName != null )
				{
					switch( oName.Value )
					{
						case VALUE_A_PO: m_eActivateOn = ActivationEnum.PageOpen; break;
						case VALUE_A_PV: m_eActivateOn = ActivationEnum.PageVisible; break;
						case VALUE_A_XA: m_eActivateOn = ActivationEnum.Explicitly; break;
					}
				}
				oName = oDocument.GetXRefItem( pDict[KEY_AIS] ) as DradeZa.PDFTypes.PDFName;
				if( oName != null )
				{
					switch( oName.Value )
					{
						case VALUE_AIS_I: m_eActivationAction = ActivationActionEnum.Instantiated; break;
						case VALUE_AIS_L: m_eActivationAction = ActivationActionEnum.Live; break;
					}
				}
				oName = oDocument.GetXRefItem( pDict[KEY_D] ) as DradeZa.PDFTypes.PDFName;
				if( oName != null )
				{
					switch( oName.Value )
					{
						case VALUE_D_PC: m_eDeactivateOn = DeactivationEnum.PageClose; break;
						case VALUE_D_PI: m_eDeactivateOn = DeactivationEnum.PageInvisible; break;
						case VALUE_D_XD: m_eDeactivateOn = DeactivationEnum.Explicitly; break;
					}
				}
				oName = oDocument.GetXRefItem( pDict[KEY_DIS] ) as DradeZa.PDFTypes.PDFName;
				if( oName != null )
				{
					switch( oName.Value )
					{
						case VALUE_DIS_I: m_eDeactivationAction = ActivationActionEnum.Instantiated; break;
						case VALUE_DIS_L: m_eDeactivationAction = ActivationActionEnum.Live; break;
						case VALUE_DIS_U: m_eDeactivationAction = ActivationActionEnum.Uninstantiated; break;
					}
				}
				DradeZa.PDFTypes.PDFBool oBool = oDocument.GetXRefItem( pDict[KEY_TB] ) as DradeZa.PDFTypes.PDFBool;
				if( oBool != null )
				{
					m_bDisplayToolbar = oBool.Value;
				}
				oBool = oDocument.GetXRefItem( pDict[KEY_NP] ) as DradeZa.PDFTypes.PDFBool;
				if( oBool != null )
				{
					m_bDisplayProperties = oBool.Value;
				}

				oBool = oDocument.GetXRefItem( pDict[KEY_TRANSPARENT] ) as DradeZa.PDFTypes.PDFBool;
				if( oBool != null )
				{
					m_bTransparent = oBool.Value;
				}
				else
				{
					// A missing or non-boolean Transparent entry sets the value back to false.
					m_bTransparent = false;
				}
			}
		}

		private ActivationEnum ActivateOn
		{ get { return m_eActivateOn; } }
		private ActivationActionEnum ActivationAction
		{ get { return m_eActivationAction; } }
		private DeactivationEnum DeactivateOn
		{ get { return m_eDeactivateOn; } }
		private ActivationActionEnum DeactivationAction
		{ get { return m_eDeactivationAction; } }
		private bool DisplayToolbar
		{ get { return m_bDisplayToolbar; } }
		private bool DisplayProperties
		{ get { return m_bDisplayProperties; } }

		public bool Transparent
		{
			get { return m_bTransparent; }
			set
			{
				// The dictionary is written only on a real change, so assigning the current value
				// leaves it untouched.
				if( m_bTransparent != value )
				{
					m_bTransparent = value;
					// An object built without a dictionary keeps the new value in memory only.
					if( m_oDictionary != null )
					{
						// Edit is called on the dictionary before it is changed. Without a
						// document the entry is still written.
						if( m_oAnnotation3D.Document != null )
							m_oAnnotation3D.Document.Edit( m_oDictionary );
						m_oDictionary[KEY_TRANSPARENT] = new DradeZa.PDFTypes.PDFBool( m_bTransparent );
					}
				}
			}
		}
	}
}
