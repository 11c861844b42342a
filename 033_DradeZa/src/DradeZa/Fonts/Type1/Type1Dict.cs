/*
 * Pulls the values needed to run a font's charstrings out of a PostScript font dictionary: the
 * font matrix, the charstring type, and lenIV and the default and nominal widths from its Private
 * dictionary. The constructor sets defaults, and Initialize then replaces them with whatever keys
 * are present. An optional base dictionary lends its matrix, which is composed with this
 * dictionary's own FontMatrix. Dispose frees any matrix other than the shared default.
 */
using System.Drawing.Drawing2D;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.PSOperators;

namespace DradeZa.Fonts.Type1
{
    internal class Type1Dict
    {
        PSDictionary    mDict;
        PSDictionary    mPrivateDict;

        PSArray         mSubRs;
        Matrix          mMatrix;

        float           mDefWidth;
        float           mNomWidth;

        int             mLenIV;
        int             mCharStringType;

        /// <summary>
        /// True only when this dictionary has its own FontMatrix; a matrix cloned from the base
        /// without one leaves it false.
        /// </summary>
        bool            mOwnsMatrix;

        /// <summary>
        /// Parent dictionary whose matrix is inherited or composed; null for a top-level font.
        /// </summary>
        Type1Dict mBase;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pBaseDict">Base dictionary</param>
        public Type1Dict(PSDictionary pFont, Type1Dict pBaseDict)
        {
            mDict = pFont;
            mBase = pBaseDict;

            mCharStringType = 1;
            mLenIV = 4;
            mOwnsMatrix = false;

            Initialize();
        }

        internal int CharStringType
        {
            get { return mCharStringType; }
        }

        internal int LenIV
        {
            get { return mLenIV; }
        }

        internal PSDictionary PrivateDict
        {
            get { return mPrivateDict; }
        }

        internal Matrix Matrix
        {
            get { return mMatrix; }
        }

        internal bool OwnsMatrix
        {
            get { return mOwnsMatrix; }
        }

        internal float DefWidth
        {
            get { return mDefWidth; }
        }

        internal float NomWidth
        {
            get { return mNomWidth; }
        }

        internal PSDictionary Dictionary
        {
            get { return mDict; }
        }

        /// <summary>
        /// Initialize dictionary parameters
        /// </summary>
        private void Initialize()
        {
            PSArray lMatrix = (PSArray)mDict["FontMatrix"];
            if (lMatrix != null)
            {
                Matrix lFontMatrix = new Matrix(((PSNumber)lMatrix[0]).ValueFloat,
                                                ((PSNumber)lMatrix[1]).ValueFloat,
                                                ((PSNumber)lMatrix[2]).ValueFloat,
                                                ((PSNumber)lMatrix[3]).ValueFloat,
                                                ((PSNumber)lMatrix[4]).ValueFloat,
                                                ((PSNumber)lMatrix[5]).ValueFloat);

                if (mBase != null)
                {
                    // System.Drawing's Multiply prepends, so the result is FontMatrix times the
                    // base matrix: with a base scale of 0.001 and a FontMatrix of 2 0 0 2 0 0,
                    // glyph units scale by 0.002. The base is cloned first so that its own matrix
                    // is left unchanged.
                    if (mBase.OwnsMatrix)
                    {
                        mMatrix = mBase.Matrix.Clone();
                        mMatrix.Multiply(lFontMatrix);
                    }
                    else
                    {
                        mMatrix = lFontMatrix;
                    }
                }
                else
                {
                    mMatrix = lFontMatrix;
                }
                mOwnsMatrix = true;
            }
            else
            {
                // Without a FontMatrix, a base's own matrix is copied; otherwise the 1/1000
                // default is used, so 500 units map to 0.5.
                if (mBase != null)
                {
                    if (mBase.OwnsMatrix)
                    {
                        mMatrix = mBase.Matrix.Clone();
                    }
                    else
                    {
                        mMatrix = mDefaultMatrix;
                    }
                }
                else
                {
                    mMatrix = mDefaultMatrix;
                }
                mOwnsMatrix = false;
            }

            // An absent CharstringType means Type 1 charstrings.
            PSNumber lCharType = (PSNumber)mDict["CharstringType"];
            if (lCharType == null)
            {
                mCharStringType = 1;
            }
            else
            {
                mCharStringType = (int)lCharType.ValueInt;
            }

            mPrivateDict = (PSDictionary)mDict["Private"];
            if (mPrivateDict != null)
            {
                mSubRs = (PSArray)mPrivateDict["Subrs"];

                // Widths missing from Private stay 0, the float default, because the constructor
                // does not set them.
                PSNumber lDefWidth = (PSNumber)mPrivateDict["defaultWidthX"];
                if (lDefWidth != null)
                {
                    mDefWidth = lDefWidth.ValueFloat;
                }

                PSNumber lNomWidth = (PSNumber)mPrivateDict["nominalWidthX"];
                if (lNomWidth != null)
                {
                    mNomWidth = lNomWidth.ValueFloat;
                }

                // lenIV keeps the constructor's 4 unless Private gives another value.
                PSNumber lLenIV = (PSNumber)mPrivateDict["lenIV"];
                if (lLenIV != null)
                {
                    mLenIV = lLenIV.ValueInt;
                }
            }
        }

        /// <summary>
        /// Releases matrix data
        /// </summary>
        public void Dispose()
        {
            // The static default matrix is shared by every instance, so it is never disposed here;
            // any other matrix was created or cloned in Initialize for this instance.
            if (mMatrix != null && mMatrix != mDefaultMatrix)
            {
                mMatrix.Dispose();
                mMatrix = null;
            }
        }

        /// <summary>
        /// Scales by 1/1000 with no offset, the usual 1000-units-per-em mapping for Type 1 glyph
        /// space.
        /// </summary>
        private static readonly Matrix mDefaultMatrix = new Matrix(0.001f, 0f, 0f, 0.001f, 0f, 0f);
    }
}
