using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DradeZa.Util;
using Mirilix.PostScript.Support;
using Mirilix.PostScript.Resources;


namespace Mirilix.PostScript.PSTypes
{
	/// <summary>
	/// The PSString class represents the string object, either plain or hex encoded.
	/// </summary>
	/// <remarks>
	/// PSString objects are created by reading strings from a file, <see cref="Mirilix.PostScript.PSTypes.PSFile"/>,
	/// entered directly into the PostScript code, or from a .NET string.
	/// 
	/// A series of delimiters are used to mark the beginning and end of the string. In the
	/// instance of a plain string, '(' and ')' are used. In the instance of hex strings, '<' and '>'
	/// are used.
	/// </remarks>
	internal class PSString : PSObject
	{
		#region Constructors
		/// <summary>
		/// Public constructor that creates a PSString object based on input from a
		/// PostScript file.
		/// </summary>
		/// <param name="pInterpreter">
		/// A <see cref="Mirilix.PostScript.PSInterpreter"/> the instance of the
		/// interpreter reponsible for the program.
		/// </param>
		/// <param name="pDelimeter">
		/// A char containing the delimeter point.
		/// </param>
		internal PSString( PSInterpreter pInterpreter, char pDelimeter )
		{
			// Strings are literal data; Execute pushes them on the operand stack instead of
			// running them.
			m_bExecutable = false;

			m_bInvalid = false;
			m_nInvalidByte = 0;

			// Any delimiter other than '(' or '<' leaves the decoded string null, so Length and
			// ToString must not be relied on for such an object.
			switch( pDelimeter )
			{
				case '(':
					ParseNormal( pInterpreter );
					break;

				case '<':
					ParseHex( pInterpreter );
					break;
			}

		}




		/// <summary>
		/// Public constructor that creates a PSString object based on a .NET string.
		/// </summary>
		/// <param name="pString">
		/// A <see cref="System.String"/> containing the string value.
		/// </param>
		internal PSString( String pString )
		{
			m_bExecutable = false;
			m_bInvalid = false;
			m_nInvalidByte = 0;
			m_sDecodedString = pString;
		}



		/// <summary>
		/// Public constructor that creates a PSString based on the length of the string.
		/// </summary>
		/// <param name="pLength">
		/// An <see cref="Int"/> containing the length of the string.
		/// </param>
		internal PSString( Int32 pLength )
		{
			// This constructor leaves m_bInvalid at its default of false, so the string reports as
			// valid.
			m_bExecutable = false;
			m_nInvalidByte = 0;

			// Builds a string of pLength NUL characters, e.g. 3 gives "\0\0\0"; a negative length
			// throws from the StringBuilder constructor.
			StringBuilder l3_sBuilder = new StringBuilder( pLength );
			for( Int32 l3_nIndex = 0; l3_nIndex < pLength; l3_nIndex++ )
			{
				l3_sBuilder.Append( '\0' );
			}
			m_sDecodedString = l3_sBuilder.ToString();
		}



		/// <summary>
		/// Private constructor used to create a copy of a StringObject.
		/// </summary>
		/// <param name="pString">
		/// A <see cref="Mirilix.PostScript.PSTypes.PSString"/> the object to copy.
		/// </param>
		private PSString( PSString pString )
		{
			// The copy shares the decoded .NET string, which is immutable, so the indexer setter
			// on one copy never changes the other.
			m_bExecutable = false;
			m_sDecodedString = pString.m_sDecodedString;
			m_oStringType = pString.m_oStringType;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Public read-only property of the decoded string contents.
		/// </summary>
		public String Decoded
		{
			get
			{
				return m_sDecodedString;
			}
		}



		/// <summary>
		/// Public read-only property of the string length.
		/// </summary>
		public Int32 Length
		{
			get
			{
				return m_sDecodedString.Length;
			}
		}

		#endregion Properties


		#region Internal Properties
		internal Boolean Valid { get { return !m_bInvalid; } }
		internal Int32 InvalidByte { get { return m_nInvalidByte; } }
		#endregion Internal Properties


		#region Indexers
		/// <summary>
		/// Public indexer that returns a character on a string location.
		/// </summary>
		/// <value>
		/// A <see cref="System.Char"/> containing the character.
		/// </value>
		/// <param name="pIndex">
		/// An <see cref="Int"/> containing the index.
		/// </param>
		public Char this[ Int32 pIndex ]
		{
			get
			{
				return m_sDecodedString[ pIndex ];
			}
			set
			{
				// Replaces one character by rebuilding the string, so each write costs the full
				// string length; pIndex must be inside the string.
				m_sDecodedString = m_sDecodedString.Remove( pIndex, 1 );
				m_sDecodedString = m_sDecodedString.Insert( pIndex, value.ToString() );
			}
		}
		#endregion

		/// <summary>
		/// Enumeration that details the possible string types.
		/// </summary>
		public enum PSStringType
		{
			Regular,
			Hex,
			ASCII85
		} // End enum PSStringType



		#region Private Methods
		/// <summary>
		/// Method used to parse normal PostScript strings, e.g. (...).
		/// </summary>
		private void ParseNormal( PSInterpreter pInterpreter )
		{
			m_oStringType = PSStringType.Regular;
			StringBuilder l3_sBuilder = new StringBuilder();

			Int32 l3_nInt = 0;
			// Depth starts at 1 for the '(' already consumed; nested balanced parentheses stay in
			// the text and only the matching ')' ends it.
			Int32 l3_nDepth = 1;
			Boolean l3_bIgnore = false;
			while( true )
			{
				l3_nInt = pInterpreter.ExecutionStack.ReadByte();
				if( l3_nInt == -1 )
				{
					// Running out of input before the closing parenthesis is a malformed program,
					// not an empty string.
					throw new InvalidProgramException( Errors.INVALID_EXCEPTION_TEXT );
				}
				else if( !l3_bIgnore )
				{
					if( l3_nInt == 0x5C ) // Backslash
					{
						// A backslash is dropped and the next byte is taken literally, so "\("
						// does not change the depth; escape letters such as "\n" are kept as the
						// bare letter.
						l3_bIgnore = true;
						continue;
					}
					else if( l3_nInt == 0x28 ) // Open Parenthesis
					{
						l3_nDepth++;
					}
					else if( l3_nInt == 0x29 ) // Close Parenthesis
					{
						l3_nDepth--;
						if( l3_nDepth == 0 )
						{
							break;
						}
					}
				}
				else
				{
					l3_bIgnore = false;
					// A backslash before a line feed joins the lines: both bytes are dropped.
					if( l3_nInt == 0x0A ) // Newline
					{
						continue;
					}
				}

				// Each byte becomes one char of value 0 to 255, so GetStream can cast back to Byte
				// without loss.
				l3_sBuilder.Append( ( Char )l3_nInt );
			}

			m_sDecodedString = l3_sBuilder.ToString();
		}



		/// <summary>
		/// Method used to parse hex strings, e.g. <...>.
		/// </summary>
		private void ParseHex( PSInterpreter pInterpreter )
		{
			m_oStringType = PSStringType.Hex;

			StringBuilder l3_sBuilder = new StringBuilder();
			Boolean l3_bLastWhack = false;
			Boolean l3_bDone = false;
			Int32 l3_nInt = 0;
			Byte l3_nByte = 0x00;
			Byte l3_nFirstByte = 0x00;
			// Reaching end of input gives -1, which falls to the default branch and marks the
			// string invalid rather than looping forever.
			while( !l3_bDone )
			{
				l3_nInt = pInterpreter.ExecutionStack.ReadByte();

				switch( l3_nInt )
				{
					case 0x30: // '0'
						l3_nByte = ( Byte )0x00;
						break;

					case 0x31: // '1'
						l3_nByte = ( Byte )0x01;
						break;

					case 0x32: // '2'
						l3_nByte = ( Byte )0x02;
						break;

					case 0x33: // '3'
						l3_nByte = ( Byte )0x03;
						break;

					case 0x34: // '4'
						l3_nByte = ( Byte )0x04;
						break;

					case 0x35: // '5'
						l3_nByte = ( Byte )0x05;
						break;

					case 0x36: // '6'
						l3_nByte = ( Byte )0x06;
						break;

					case 0x37: // '7'
						l3_nByte = ( Byte )0x07;
						break;

					case 0x38: // '8'
						l3_nByte = ( Byte )0x08;
						break;

					case 0x39: // '9'
						l3_nByte = ( Byte )0x09;
						break;

					case 0x41: // 'A'
					case 0x61: // 'a'
						l3_nByte = ( Byte )0x0A;
						break;

					case 0x42: // 'B'
					case 0x62: // 'b'
						l3_nByte = ( Byte )0x0B;
						break;

					case 0x43: // 'C'
					case 0x63: // 'c'
						l3_nByte = ( Byte )0x0C;
						break;

					case 0x44: // 'D'
					case 0x64: // 'd'
						l3_nByte = ( Byte )0x0D;
						break;

					case 0x45: // 'E'
					case 0x65: // 'e'
						l3_nByte = ( Byte )0x0E;
						break;

					case 0x46: // 'F'
					case 0x66: // 'f'
						l3_nByte = ( Byte )0x0F;
						break;

					case 0x3E: // '>'
						l3_bDone = true;
						// '>' goes to the shared code below as a zero digit, so an odd trailing
						// digit is padded with zero.
						l3_nByte = ( Byte )0x00;
						break;

					default:
						// Whitespace between digits is skipped without toggling the digit pairing;
						// any other byte stops parsing, keeps no decoded text, and records the
						// byte in InvalidByte.
						if( !PSObject.IsWhiteSpace( ( Char )l3_nInt ) )
						{
							m_bInvalid = true;
							m_nInvalidByte = l3_nInt;
							return;
						}
						continue;
				} // End Switch

				// Only do these tasks if the value is a hex number
				if( !l3_bLastWhack )
				{
					l3_nFirstByte = l3_nByte;
				}
				else
				{
					// Two digits make one char, high digit first, e.g. "4F" gives 4 * 16 + 15 =
					// 79.
					l3_sBuilder.Append( ( Char )( l3_nByte + ( l3_nFirstByte * 16 ) ) );
				}
				l3_bLastWhack = !l3_bLastWhack;

			} // End While

			m_sDecodedString = l3_sBuilder.ToString();
		} // End ParseHex
		#endregion Private Methods



		#region Internal Methods
		/// <summary>
		/// Method that returns a MemoryStream containing the string data.
		/// </summary>
		public Stream GetStream()
		{
			Byte[] l3_aData = new Byte[ m_sDecodedString.Length ];
			for( Int32 l3_nIndex = 0; l3_nIndex < m_sDecodedString.Length; l3_nIndex++ )
			{
				// The cast keeps only the low 8 bits, so chars above 255 from the .NET string
				// constructor are truncated.
				l3_aData[ l3_nIndex ] = ( Byte )m_sDecodedString[ l3_nIndex ];
			}

			Stream l3_oStream = new MemoryStream( l3_aData );
			l3_oStream.Position = 0;
			return l3_oStream;
		}
		#endregion Internal Methods


		#region Public Methods
		/// <summary>
		/// Public method that executes the string.  This pushes the string object on the
		/// operand stack.
		/// </summary>
		public override ExecuteReturnEnum Execute( PSInterpreter pInterpreter, Boolean pDirect )
		{
			pInterpreter.OperandStack.Push( this );
			return base.Execute( pInterpreter, pDirect );
		}



		/// <summary>
		/// Public method that makes a string version of the string.
		/// </summary>
		public override string ToString()
		{
			return m_sDecodedString;
		}


		
		/// <summary>
		/// Public method that returns a copy of the string.
		/// </summary>
		public override PSObject Clone()
		{
			PSString l3_oString = new PSString( this );
			return l3_oString;
		}



		/// <summary>
		/// Method that adds the operator to the debug tree.
		/// </summary>
		public override void AddTreeNodes( TreeNode pTreeNode )
		{
			TreeNode l3_oNode = new TreeNode( "String: " + m_sDecodedString );
			pTreeNode.Nodes.Add( l3_oNode );
		}
		#endregion Public Methods


		#region Member Variables
		private PSStringType m_oStringType;
		private String m_sDecodedString;
		private Boolean m_bInvalid;
		private Int32 m_nInvalidByte;
		#endregion Member Variables

	} // End class PSString




} // End namespace Mirilix.PostScript.PSTypes
