/*
 * Reads a PostScript font dictionary once, in the constructor, into cached values: font matrix,
 * charstring type, Private dictionary, Subrs, default and nominal widths, and lenIV. When built
 * with a base dictionary, its own FontMatrix is multiplied with the base's, or a copy of the
 * base's is inherited. With neither, the shared standard matrix is used. FontMatrixSet is true
 * only when this dictionary has its own FontMatrix entry.
 */
using Mirilix.PostScript.PSTypes;
using System;

namespace Mirilix.Fonts.Type1
{
	internal class Type1Dict
	{
		PSDictionary m_oFont = null;
		PSDictionary m_oPrivate = null;
		PSArray m_oSubrs = null;
		float[] m_oFontMatrix = null;
		float m_fDefaultWidthX = 0f;
		float m_fNominalWidthX = 0f;
		/// <summary>
		/// These defaults of 4 and 1 stand unless the Private dictionary gives lenIV or the font
		/// dictionary gives CharstringType.
		/// </summary>
		int m_iLenIV = 4;
		int m_iCharStringType = 1;
		bool m_bFontMatrixSet = false;
		Type1Dict m_oBaseDict = null;
		/// <summary>
		/// Scales by 1/1000 with no skew or offset; this one array is shared by every instance
		/// using it.
		/// </summary>
		static float[] STANDARD_MATRIX = new float[6] { 0.001f, 0.0f, 0.0f, 0.001f, 0.0f, 0.0f };

		public Type1Dict(PSDictionary pFont, Type1Dict pBaseDict)
		{
			m_oFont = pFont;
			m_oBaseDict = pBaseDict;
			m_iCharStringType = 1;
			m_iLenIV = 4;
			m_bFontMatrixSet = false;
			Parse();
		}

		internal int CharStringType
		{
			get { return m_iCharStringType; }
		}

		internal int LenIV
		{
			get { return m_iLenIV; }
		}

		internal PSDictionary Private
		{
			get { return m_oPrivate; }
		}

		internal float[] FontMatrix
		{
			get { return m_oFontMatrix; }
		}

		internal bool FontMatrixSet
		{
			get { return m_bFontMatrixSet; }
		}

		internal float DefaultWidthX
		{
			get { return m_fDefaultWidthX; }
		}

		internal float NominalWidthX
		{
			get { return m_fNominalWidthX; }
		}

		internal PSDictionary FontDict
		{
			get { return m_oFont; }
		}

		private void Parse()
		{
			PSArray oFontMatrix = (PSArray)m_oFont["FontMatrix"];
			if (oFontMatrix != null)
			{
				float[] topMatrix = new float[6]{
					((PSNumber)oFontMatrix[0]).ValueFloat, ((PSNumber)oFontMatrix[1]).ValueFloat,
					((PSNumber)oFontMatrix[2]).ValueFloat, ((PSNumber)oFontMatrix[3]).ValueFloat,
					((PSNumber)oFontMatrix[4]).ValueFloat, ((PSNumber)oFontMatrix[5]).ValueFloat };

				// The base matrix is the left operand: a base scale of 0.001 times a child scale
				// of 2 gives 0.002.
				if (m_oBaseDict != null)
				{
					//Multiply matrices
					if (m_oBaseDict.FontMatrixSet)
						m_oFontMatrix = FontUtil.MatrixMultiply(m_oBaseDict.FontMatrix, topMatrix);
					else
						m_oFontMatrix = topMatrix;
				}
				else
					m_oFontMatrix = topMatrix;

				m_bFontMatrixSet = true;
			}
			else
			{
				if (m_oBaseDict != null)
				{
					if (m_oBaseDict.FontMatrixSet)
					{
						//Copy matrix
						m_oFontMatrix = new float[6];
						// Copied so this dictionary does not share the base's array.
						Array.Copy(m_oBaseDict.FontMatrix, m_oFontMatrix, 6);
					}
					else
					{
						//Use standard matrix
						m_oFontMatrix = STANDARD_MATRIX;
					}
				}
				else
				{
					//Use standard matrix
					m_oFontMatrix = STANDARD_MATRIX;
				}

				// Stays false even with an inherited base matrix.
				m_bFontMatrixSet = false;
			}

			PSNumber number = (PSNumber)m_oFont["CharstringType"];
			if (number == null)
				m_iCharStringType = 1;
			else
				m_iCharStringType = number.ValueInt;

			m_oPrivate = (PSDictionary)m_oFont["Private"];
			// Without a Private dictionary, Subrs stays null and widths and lenIV keep their
			// defaults.
			if (m_oPrivate != null)
			{
				m_oSubrs = (PSArray)m_oPrivate["Subrs"];
				PSNumber dwX = (PSNumber)m_oPrivate["defaultWidthX"];
				if (dwX != null)
					m_fDefaultWidthX = dwX.ValueFloat;
				PSNumber nwX = (PSNumber)m_oPrivate["nominalWidthX"];
				if (nwX != null)
					m_fNominalWidthX = nwX.ValueFloat;
				PSNumber value = (PSNumber)m_oPrivate["lenIV"];
				if (value != null)
					m_iLenIV = value.ValueInt;
			}
		}

		public void Dispose()
		{
			//Dispose of the matrix if it isn't standard
			if (m_oFontMatrix != null && m_oFontMatrix != STANDARD_MATRIX)
			{
				m_oFontMatrix = null;
			}
		}
	}
}
