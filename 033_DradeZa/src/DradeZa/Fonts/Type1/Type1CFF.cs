/*
 * Reads a CFF font set from a stream. Parse reads the four header bytes, then the Name, Top DICT,
 * String and Global Subr indexes one after another, each starting where the one before left the
 * stream. Each top dictionary is then given the global subroutines and registered with the
 * interpreter's font dictionary under its full or base font name. Each one is also wrapped in a
 * Type1Font. Fonts and both indexers only hold data after Parse has run; ValidateCFF can be called
 * first because it puts the stream back where it was.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Mirilix.Fonts;
using Mirilix.Fonts.Type1.CFF;

namespace Mirilix.Fonts.Type1
{
	/// <summary>
	/// Summary description for Type1CFF.
	/// </summary>
	internal class Type1CFF
	{
		private IFontServiceProvider mServiceProvider;
		private PSInterpreter	mInterpreter;
		private Stream			mStream;

		private CFFNameIndex	mNameIndex;
		private CFFTopIndex		mTopIndex;
		private CFFStringIndex	mStringIndex;
		private CFFIndex		mRootGSubrIndex;

		private ArrayList		mFonts;
		private bool			mCID;

		public Type1CFF(IFontServiceProvider pServiceProvider, PSInterpreter pInterpreter, Stream pStream, bool pCID)
		{
			mServiceProvider = pServiceProvider;
			mInterpreter = pInterpreter; 
			mStream = pStream;
			mCID = pCID;
		}

		private void ResetIndexes()
		{
			mNameIndex = null;
			mTopIndex = null;
			mStringIndex = null;
			mRootGSubrIndex = null;
		}

		public void Parse()
		{
			mFonts = new ArrayList();

			int lMajor		= mStream.ReadByte();
			int lMinor		= mStream.ReadByte();
			byte lHdrSize	= (byte)mStream.ReadByte();
			int lOffSz		= mStream.ReadByte();

			// The Name index starts at the header size given in the header, not right after the
			// four bytes read, so any extra header bytes are skipped.
			mNameIndex		= new CFFNameIndex(mInterpreter, mStream, lHdrSize);
			mTopIndex		= new CFFTopIndex(this, mInterpreter, mStream, mStream.Position);
			mStringIndex	= new CFFStringIndex(mInterpreter, mStream, mStream.Position);
			mRootGSubrIndex = new CFFIndex(mInterpreter, mStream, mStream.Position);

			PSArray lRootGSubr = mRootGSubrIndex.ToPSArray();

			// Top dictionaries are parsed only after the String index has been read, because their
			// string operands refer to it.
			mTopIndex.ParseDictionaries(mStringIndex);

			foreach (CFFDictionary lEntry in mTopIndex.FontDicts)
			{
				if (lRootGSubr.Count > 0)
				{
					lEntry.PSDict["GlobalSubrs"] = lRootGSubr;
				}

				PSString lFontName = (PSString)((PSDictionary)lEntry.PSDict["FontInfo"])["FullName"];
				if (lFontName == null)
				{
					lFontName = (PSString)((PSDictionary)lEntry.PSDict["FontInfo"])["BaseFontName"];
				}

				if (lFontName != null)
				{
					mInterpreter.FontDictionary[lFontName.Decoded] = lEntry.PSDict;
				}

				Type1Font lFont			= new Type1Font(mServiceProvider, mInterpreter, lEntry.PSDict);
				mFonts.Add(lFont);
			}
		}

		public bool CID
		{
			get { return mCID; }
		}
		
		public ArrayList Fonts
		{
			get {return mFonts;}
		}

		/// <summary>
		/// Returns the first font whose name occurs anywhere in the key, ignoring case; for the key
		/// "Times-Bold", a font named "Times" that is listed first wins.
		/// </summary>
		public Type1Font this[string pKey]	
		{
			get
			{
				foreach(Type1Font lFont in mFonts)
				{
					if(pKey.ToLower().IndexOf(lFont.FontName.ToLower()) > -1)
					{
						return lFont;
					}
				}
				return null;
			}
		
		}
		
		public Type1Font this[int pIndex]	
		{
			get
			{
				if(pIndex >= 0 && pIndex < mFonts.Count)
				{
					return (Type1Font)mFonts[pIndex];
				}
				return null;
			}
		}
		
		public void Close()
		{
			mStream.Close();
		}

		public static bool ValidateCFF(Stream pStream)
		{
			byte lMajor = (byte)pStream.ReadByte();
			// Steps back over the byte just read so that Parse still sees the header from its
			// start.
			pStream.Position -= 1;
			return lMajor == 1;
		}
	}
}
