/*
 * Loads the script text once, in the constructor, from a document object that resolves to either a
 * string or a stream, then runs it on demand in the document's JavaScript context. Run returns
 * false when no text was loaded, when the document has no context, or when anything throws.
 */
using System;
using DradeZa.Actions;
using DradeZa.Util;
using DradeZa.JavaScript;

namespace DradeZa.JavaScript
{
	//=========================================================================
	// JavaScriptCode
	//=========================================================================
	/// <summary>
	/// Represents a JavaScript Action
	/// </summary>
	public class JavaScriptCode
	{
		private Document mDocument;
		private string mScript;

		internal JavaScriptCode( Document pDoc, ᐅ pObject )
		{
			mDocument = pDoc;
			Load( pObject );
		}

		private void Load( ᐅ pObj )
		{
			mScript = null;
			ᐴ aStr = mDocument.hqf( pObj ) as ᐴ;
			if( aStr != null )
			{
				ᒐ aStr2 = new ᒐ( aStr );
				mScript = aStr2.ᐁ();
				return;
			}

			// Reached only when the object is not a string. If it is not a stream either, mScript
			// stays null and Run returns false.
			ᑗ aStm = mDocument.hqf( pObj ) as ᑗ;
			if( aStm != null )
			{
				using( System.IO.Stream aStream = aStm.hqq( mDocument ) )
				{
					System.IO.MemoryStream aMemStream = new System.IO.MemoryStream();
					byte[] aBuf = new byte[ 4096 ];
					int aData = -1;
					// Reads until Read returns 0 at end of stream. For example, a 10,000-byte
					// stream could arrive as 4096, 4096 and 1808 bytes, then 0.
					while( aData != 0 )
					{
						aData = aStream.Read( aBuf, 0, 4096 );
						if( aData > 0 )
						{
							aMemStream.Write( aBuf, 0, aData );
						}
					}
					aMemStream.Position = 0;
					ᒐ aResult = new ᒐ( aMemStream.ToArray() );
					mScript = aResult.ᐁ();
					return;
				}
			}
		}

		/// <summary>
		/// Runs the script in the document's JavaScript context
		/// </summary>
		/// <param name="pEvent">The event the script runs for</param>
		/// <returns>Whether the script ran without errors</returns>
		public bool Run( JavaScriptEvent pEvent )
		{
			try
			{
				if( mScript == null )
				{
					return ( false );
				}

				JavaScriptContext aContext = mDocument.JavaScriptContext;
				if( aContext != null )
				{
					string aRetVal;
					bool aOK = aContext.Run( pEvent, mScript, out aRetVal );
					return ( aOK );
				}
				return ( false );
			}
			catch( Exception ex )
			{
				// Any exception is reported and turned into a false result, so callers never see
				// it.
				PDFUtil.Report.Err( ex );
				return ( false );
			}
		}
	}
}
