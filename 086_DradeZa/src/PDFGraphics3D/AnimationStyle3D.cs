/*
 * Reads the animation style of a 3D annotation: the Subtype name picks None, Linear or
 * Oscillating, PC gives the play count and TM the time multiplier. The public constructor gives
 * defaults for a new object. The dictionary constructor resolves each entry through the
 * annotation's document and overrides only the entries of the expected type. Only the style is
 * exposed.
 */
using System;

namespace DradeZa.PDFGraphics3D
{
	public class AnimationStyle3D
	{
		#region Constants

		private const string KEY_TYPE = "Type";
		private const string KEY_SUBTYPE = "Subtype";
		private const string KEY_PC = "PC";
		private const string KEY_TM = "TM";

		private const string VALUE_SUBTYPE_NONE = "None";
		private const string VALUE_SUBTYPE_LINEAR = "Linear";
		private const string VALUE_SUBTYPE_OSCILLATING = "Oscillating";

		#endregion

		public enum AnimationStyleEnum { None, Linear, Oscillating }

		private DradeZa.Annotations.Annotation3D m_oAnnotation3D = null;

		private AnimationStyleEnum m_eAnimationStyle;
		private int m_iPlayCount;
		private float m_fTimeMultiplier;

		public AnimationStyle3D( DradeZa.Annotations.Annotation3D pAnnotation3D )
		{
			m_oAnnotation3D = pAnnotation3D;

			// Defaults are no animation, play count 0 and time multiplier 1. Each is kept when its
			// entry is missing or of another type, and the style is also kept for an unrecognised
			// Subtype.
			m_eAnimationStyle = AnimationStyleEnum.None;
			m_iPlayCount = 0;
			m_fTimeMultiplier = 1.0f;
		}

		internal AnimationStyle3D( DradeZa.Annotations.Annotation3D pAnnotation3D, DradeZa.PDFTypes.PDFDictionary pDict )
			: this( pAnnotation3D )
		{
			if( pDict != null && m_oAnnotation3D != null )
			{
				Document oDocument = m_oAnnotation3D.Document;
				if( oDocument == null )
					return;

				DradeZa.PDFTypes.PDFName oName = oDocument.GetXRefItem( pDict[KEY_SUBTYPE] ) as DradeZa.PDFTypes.PDFName;
				if( oName != null )
				{
					switch( oName.Value )
					{
						case VALUE_SUBTYPE_NONE: m_eAnimationStyle = AnimationStyleEnum.None; break;
						case VALUE_SUBTYPE_LINEAR: m_eAnimationStyle = AnimationStyleEnum.Linear; break;
						case VALUE_SUBTYPE_OSCILLATING: m_eAnimationStyle = AnimationStyleEnum.Oscillating; break;
					}
				}
				// The same number type is read through ValueInt for PC and through ValueFloat for
				// TM.
				DradeZa.PDFTypes.PDFNumber oNumber = oDocument.GetXRefItem( pDict[KEY_PC] ) as DradeZa.PDFTypes.PDFNumber;
				if( oNumber != null )
				{
					m_iPlayCount = oNumber.ValueInt;
				}
				oNumber =oDocument.GetXRefItem( pDict[KEY_TM] ) as DradeZa.PDFTypes.PDFNumber;
				if( oNumber != null )
				{
					m_fTimeMultiplier = oNumber.ValueFloat;
				}
			}
		}

		public AnimationStyleEnum AnimationStyle
		{ get { return m_eAnimationStyle; } }
	}
}
