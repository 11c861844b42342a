/*
 * Implements the CMap operators of a PostScript interpreter as a dictionary whose keys are the
 * operator names and whose behaviour lives in ExecuteKey rather than in the stored values. Each
 * begin operator that takes a count pops it into m_nRangeLength, and the matching end operator
 * pops that many entries off the operand stack and adds them as small arrays to one of six range
 * or lookup arrays. begincmap resets those arrays, usecmap seeds them from another named
 * dictionary, and endcmap copies all six into the dictionary on top of the dictionary stack, so
 * begincmap or usecmap must run before the range operators and endcmap comes last.
 */
using System;

using DradeZa.Util;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Dictionaries;


namespace Mirilix.PostScript.Resources.ProcSet
{
	/// <summary>
	/// Implementation of the CIDInit procedure set.
	/// </summary>
	/// <remarks>
	/// CIDInit defines the operators used by CMap programs. The code space ranges, notdef
	/// ranges and the CID and base font lookup tables collected between begincmap and
	/// endcmap are stored in the current dictionary when endcmap is executed.
	/// </remarks>
	internal class CIDInit : PSDictionary
	{
		#region Constructors
		/// <summary>
		/// Builds one PSName per operator before CIDInit_Implementation runs, because that method
		/// uses these fields as its keys.
		/// </summary>
		public CIDInit()
		{
			m_oKey_UsecMap = new PSName( "usecmap", true );
			m_oKey_UseFont = new PSName( "usefont", true );

			m_oKey_BeginCMap	= new PSName( "begincmap", true );
			m_oKey_EndCMap		= new PSName( "endcmap", true );

			m_oKey_BeginUseMatrix	= new PSName( "beginusematrix", true );
			m_oKey_EndUseMatrix		= new PSName( "endusematrix", true );

			m_oKey_BeginCodeSpaceRange	= new PSName( "begincodespacerange", true );
			m_oKey_EndCodeSpaceRange	= new PSName( "endcodespacerange", true );

			m_oKey_BeginNotDefChar	= new PSName( "beginnotdefchar", true );
			m_oKey_EndNotDefChar	= new PSName( "endnotdefchar", true );

			m_oKey_BeginNotDefRange	= new PSName( "beginnotdefrange", true );
			m_oKey_EndNotDefRange	= new PSName( "endnotdefrange", true );

			m_oKey_BeginCIDChar	= new PSName( "begincidchar", true );
			m_oKey_EndCIDChar	= new PSName( "endcidchar", true );

			m_oKey_BeginCIDRange	= new PSName( "begincidrange", true );
			m_oKey_EndCIDRange		= new PSName( "endcidrange", true );

			m_oKey_BeginBFChar = new PSName( "beginbfchar", true );
			m_oKey_EndBFChar   = new PSName( "endbfchar", true );

			m_oKey_BeginBFRange = new PSName( "beginbfrange", true );
			m_oKey_EndBFRange   = new PSName( "endbfrange", true );

			m_oKey_BeginRearrangedFont	= new PSName( "beginrearrangedfont", true );
			m_oKey_EndRearrangedFont	= new PSName( "endrearrangedfont", true );

			CIDInit_Implementation();
		}
		#endregion Constructors


		#region Other Methods

		/// <summary>
		/// Methods that defines the CIDInit
		/// </summary>
		private void CIDInit_Implementation()
		{
			// Every operator is stored with the null object as its value because only the key
			// matters: ContainsKey on these names is what makes DictionaryStack.ExecuteKey choose
			// this dictionary and call the override below, which never reads the stored value.
			this[ m_oKey_UsecMap ]				= PSObject.NullObject;
			this[ m_oKey_UseFont ]				= PSObject.NullObject;
			this[ m_oKey_BeginCMap ]			= PSObject.NullObject;
			this[ m_oKey_EndCMap ]				= PSObject.NullObject;
			this[ m_oKey_BeginUseMatrix ]		= PSObject.NullObject;
			this[ m_oKey_EndUseMatrix ]			= PSObject.NullObject;
			this[ m_oKey_BeginCodeSpaceRange ]	= PSObject.NullObject;
			this[ m_oKey_EndCodeSpaceRange ]	= PSObject.NullObject;
			this[ m_oKey_BeginNotDefChar ]		= PSObject.NullObject;
			this[ m_oKey_EndNotDefChar ]		= PSObject.NullObject;
			this[ m_oKey_BeginNotDefRange ]		= PSObject.NullObject;
			this[ m_oKey_EndNotDefRange ]		= PSObject.NullObject;
			this[ m_oKey_BeginCIDChar ]			= PSObject.NullObject;
			this[ m_oKey_EndCIDChar ]			= PSObject.NullObject;
			this[ m_oKey_BeginCIDRange ]		= PSObject.NullObject;
			this[ m_oKey_EndCIDRange ]			= PSObject.NullObject;
			this[ m_oKey_BeginBFChar ]			= PSObject.NullObject;
			this[ m_oKey_EndBFChar ]			= PSObject.NullObject;
			this[ m_oKey_BeginBFRange ]			= PSObject.NullObject;
			this[ m_oKey_EndBFRange ]			= PSObject.NullObject;
			this[ m_oKey_BeginRearrangedFont ]	= PSObject.NullObject;
			this[ m_oKey_EndRearrangedFont ]	= PSObject.NullObject;
		} // End CIDInit_Implementation

		#endregion  Other Methods


		/// <summary>
		/// Overloaded method that executes a specific key within the dictionary.
		/// </summary>
		/// <param name="pInterpreter">The PostScript interpreter object</param>
		/// <param name="pKey">The key being executed</param>
		/// <returns></returns>
		public override PSObject.ExecuteReturnEnum ExecuteKey( PSInterpreter pInterpreter, PSName pKey )
		{
			// Names not registered here fall through to the final return with no effect.
			if( ContainsKey( pKey ) )
			{
				if( pKey == m_oKey_UsecMap )
				{
					// usecmap pops a name and looks it up with GetObjectByName; if no dictionary
					// is found, nothing changes and the current arrays stay as they are.
					PSName l5_oName = pInterpreter.OperandStack.Pop() as PSName;
					PSDictionary l5_oDict = pInterpreter.GetObjectByName( l5_oName.Name );

					if( l5_oDict != null )
					{
						// Get the range arrays
						m_oCodeSpaceRange = l5_oDict[ "codespacerange" ]?.Clone() as PSArray;
						// Each array is cloned before it is kept, and a key that yields null
						// leaves its field null; the keys are the same ones endcmap writes, so a
						// dictionary filled by endcmap can be read back here.
						m_oNotDefRange    = l5_oDict[ "notdefrange" ]?.Clone() as PSArray;
						m_oCIDLookupRange = l5_oDict[ "cidlookuprange" ]?.Clone() as PSArray;
						m_oCIDLookupChar  = l5_oDict[ "cidelookupchar" ]?.Clone() as PSArray;
						m_oBFLookupRange  = l5_oDict[ "bflookuprange" ]?.Clone() as PSArray;
						m_oBFLookupChar   = l5_oDict[ "bflookupchar" ]?.Clone() as PSArray;
					}
				}
				else if( pKey == m_oKey_UseFont )
				{
					PDFUtil.Report.MsgSilent( "CIDInit", "usefont" );
				}
				else if( pKey == m_oKey_BeginCMap )
				{
					// The code space and notdef arrays start null and are created later by their
					// end operators, sized from the operand stack; the four lookup arrays start
					// empty with room for 100 entries, and any count left by an earlier block is
					// cleared.
					m_oCodeSpaceRange = null;
					m_oNotDefRange    = null;
					m_oCIDLookupRange = new PSArray( 100 );
					m_oCIDLookupChar  = new PSArray( 100 );
					m_oBFLookupRange  = new PSArray( 100 );
					m_oBFLookupChar   = new PSArray( 100 );
					m_nRangeLength    = 0;
				}
				else if( pKey == m_oKey_EndCMap )
				{
					// All six arrays go into whatever dictionary is on top of the dictionary
					// stack, so the target dictionary must be current when endcmap runs; a field
					// that is still null is stored as null.
					pInterpreter.DictionaryStack.CurrentDict[ "codespacerange" ] = m_oCodeSpaceRange;
					pInterpreter.DictionaryStack.CurrentDict[ "notdefrange" ] = m_oNotDefRange;
					pInterpreter.DictionaryStack.CurrentDict[ "cidlookuprange" ] = m_oCIDLookupRange;
					pInterpreter.DictionaryStack.CurrentDict[ "cidelookupchar" ] = m_oCIDLookupChar;
					pInterpreter.DictionaryStack.CurrentDict[ "bflookuprange" ] = m_oBFLookupRange;
					pInterpreter.DictionaryStack.CurrentDict[ "bflookupchar" ] = m_oBFLookupChar;
				}
				else if( pKey == m_oKey_BeginUseMatrix )
				{
					// Only reports the operator; nothing is popped from the operand stack.
					PDFUtil.Report.MsgSilent( "CIDInit", "beginusematrix" );
				}
				else if( pKey == m_oKey_EndUseMatrix )
				{
				}
				else if( pKey == m_oKey_BeginCodeSpaceRange )
				{
					// Each count-taking begin operator pops a number and keeps its integer value
					// in m_nRangeLength, which the next end operator uses as its loop count.
					PSNumber l5_oNumber = pInterpreter.OperandStack.Pop() as PSNumber;
					m_nRangeLength = l5_oNumber.ValueInt;
				}
				else if( pKey == m_oKey_EndCodeSpaceRange )
				{
					if( m_oCodeSpaceRange == null )
					{
						// Capacity is the smaller of the count and the number of whole pairs on
						// the operand stack, never below zero; the loop below still runs
						// m_nRangeLength times.
						m_oCodeSpaceRange = new PSArray( RangeCapacity( pInterpreter, 2 ) );
					}

					for( Int32 i = 0; i < m_nRangeLength; i++ )
					{
						// The high bound is on top because it was pushed last. Adding each pair at
						// the front undoes the reverse popping: for 2 begincodespacerange <00>
						// <7F> <80> <FF> endcodespacerange, the first pass adds [<80> <FF>] and
						// the second puts [<00> <7F>] before it, giving source order.
						PSString l6_oStringHigh = pInterpreter.OperandStack.Pop() as PSString;
						PSString l6_oStringLow  = pInterpreter.OperandStack.Pop() as PSString;
						PSArray l6_oArray = new PSArray( 2 );

						l6_oArray.Add( l6_oStringLow );
						l6_oArray.Add( l6_oStringHigh );

						m_oCodeSpaceRange.AddFront( l6_oArray );
					}
				}
				else if( pKey == m_oKey_BeginNotDefChar )
				{
					// Only reports the operator; no count is popped and endnotdefchar does
					// nothing, so these entries are not collected.
					PDFUtil.Report.MsgSilent( "CIDInit", "beginnotdefchar" );
				}
				else if( pKey == m_oKey_EndNotDefChar )
				{
				}
				else if( pKey == m_oKey_BeginNotDefRange )
				{
					PSNumber l5_oNumber = pInterpreter.OperandStack.Pop() as PSNumber;
					m_nRangeLength = l5_oNumber.ValueInt;
				}
				else if( pKey == m_oKey_EndNotDefRange )
				{
					if( m_oNotDefRange == null )
					{
						// Each notdef entry is three operands, so the capacity divides the stack
						// count by 3.
						m_oNotDefRange = new PSArray( RangeCapacity( pInterpreter, 3 ) );
					}

					for( Int32 i = 0; i < m_nRangeLength; i++ )
					{
						// Pops the CID first, then the high and low strings, and stores them as
						// [low high CID] at the front, which keeps source order as in the code
						// space loop.
						PSNumber l6_oCID   = pInterpreter.OperandStack.Pop() as PSNumber;
						PSString l6_oStrHi = pInterpreter.OperandStack.Pop() as PSString;
						PSString l6_oStrLo = pInterpreter.OperandStack.Pop() as PSString;
						PSArray  l6_oArray = new PSArray( 2 );
						l6_oArray.Add( l6_oStrLo );
						l6_oArray.Add( l6_oStrHi );
						l6_oArray.Add( l6_oCID );

						m_oNotDefRange.AddFront( l6_oArray );
					}
				}
				else if( pKey == m_oKey_BeginCIDChar )
				{
					PSNumber l5_oNumber = pInterpreter.OperandStack.Pop() as PSNumber;
					m_nRangeLength = l5_oNumber.ValueInt;
				}
				else if( pKey == m_oKey_EndCIDChar )
				{
					// The top operand goes second in each pair and the one beneath it first, so
					// each pair keeps the order the program wrote; the array is created here if
					// neither begincmap nor usecmap supplied one.
					for( Int32 i = 0; i < m_nRangeLength; i++ )
					{
						PSObject l6_oCID   = pInterpreter.OperandStack.Pop();
						PSObject l6_oChar  = pInterpreter.OperandStack.Pop();
						PSArray  l6_oArray = new PSArray( 2 );

						l6_oArray.Add( l6_oChar );
						l6_oArray.Add( l6_oCID );

						if( m_oCIDLookupChar == null )
						{
							m_oCIDLookupChar = new PSArray();
						}

						m_oCIDLookupChar.AddFront( l6_oArray );
					}
				}
				else if( pKey == m_oKey_BeginCIDRange )
				{
					PSNumber l5_oNumber = pInterpreter.OperandStack.Pop() as PSNumber;
					m_nRangeLength = l5_oNumber.ValueInt;
				}
				else if( pKey == m_oKey_EndCIDRange )
				{
					// Requires m_oCIDLookupRange to exist already, from begincmap or usecmap; each
					// triple is stored as [low high CID] in source order.
					for( Int32 i = 0; i < m_nRangeLength; i++ )
					{
						PSNumber l6_oCID   = pInterpreter.OperandStack.Pop() as PSNumber;
						PSString l6_oStrHi = pInterpreter.OperandStack.Pop() as PSString;
						PSString l6_oStrLo = pInterpreter.OperandStack.Pop() as PSString;
						PSArray  l6_oArray = new PSArray( 3 );

						l6_oArray.Add( l6_oStrLo );
						l6_oArray.Add( l6_oStrHi );
						l6_oArray.Add( l6_oCID );

						m_oCIDLookupRange.AddFront( l6_oArray );
					}
				}
				else if( pKey == m_oKey_BeginBFChar )
				{
					PSNumber l5_oNumber = pInterpreter.OperandStack.Pop() as PSNumber;
					m_nRangeLength = l5_oNumber.ValueInt;
				}
				else if( pKey == m_oKey_EndBFChar )
				{
					for( Int32 i = 0; i < m_nRangeLength; i++ )
					{
						// Popped top first as in endcidchar, and the pair is again stored with the
						// earlier operand first.
						PSObject l6_oChar = pInterpreter.OperandStack.Pop();
						PSObject l6_oCID  = pInterpreter.OperandStack.Pop();
						PSArray  l6_oArray = new PSArray( 2 );
                        l6_oArray.Add( l6_oCID );
						l6_oArray.Add( l6_oChar );

						if( m_oBFLookupChar == null )
						{
							m_oBFLookupChar = new PSArray();
						}

						m_oBFLookupChar.AddFront( l6_oArray );
					}
				}
				else if( pKey == m_oKey_BeginBFRange )
				{
					PSNumber l5_oNumber = pInterpreter.OperandStack.Pop() as PSNumber;
					m_nRangeLength = l5_oNumber.ValueInt;
				}
				else if( pKey == m_oKey_EndBFRange )
				{
					for( Int32 i = 0; i < m_nRangeLength; i++ )
					{
						// The destination on top may be any object, so it is popped untyped; each
						// triple is stored as [low high destination] at the front of
						// m_oBFLookupRange, which must already exist.
						PSObject l6_oChar  = pInterpreter.OperandStack.Pop();
						PSString l6_oStrHi = pInterpreter.OperandStack.Pop() as PSString;
						PSString l6_oStrLo = pInterpreter.OperandStack.Pop() as PSString;
						PSArray  l6_oArray = new PSArray( 3 );
						
						l6_oArray.Add( l6_oStrLo );
						l6_oArray.Add( l6_oStrHi );
						l6_oArray.Add( l6_oChar );

						m_oBFLookupRange.AddFront( l6_oArray );
					}
				}
				else if( pKey == m_oKey_BeginRearrangedFont )
				{
					// Only reports the operator; endrearrangedfont likewise does nothing.
					PDFUtil.Report.MsgSilent( "CIDInit", "beginrearrangedfont" );
				}
				else if( pKey == m_oKey_EndRearrangedFont )
				{
					// No action required
				}
			}


			// Every operator, and any name not held here, reports None to the caller.
			return PSObject.ExecuteReturnEnum.None;
		} // End Execute

		/// <summary>
		/// Returns the number of range entries that the operand stack can supply.
		/// </summary>
		private Int32 RangeCapacity( PSInterpreter pInterpreter, Int32 pEntrySize )
		{
			// With m_nRangeLength 5, 7 operands on the stack and entries of size 2, 7 / 2 is 3, so
			// the result is Math.Min(5, 3) = 3; a negative count gives 0.
			Int32 l1_nAvailable = pInterpreter.OperandStack.Count / pEntrySize;
			return Math.Max( 0, Math.Min( m_nRangeLength, l1_nAvailable ) );
		}

		#region Member Variables
		private readonly PSName m_oKey_UsecMap;
		private readonly PSName m_oKey_UseFont;

		private readonly PSName m_oKey_BeginCMap;
		private readonly PSName m_oKey_EndCMap;

		private readonly PSName m_oKey_BeginUseMatrix;
		private readonly PSName m_oKey_EndUseMatrix;

		private readonly PSName m_oKey_BeginCodeSpaceRange;
		private readonly PSName m_oKey_EndCodeSpaceRange;

		private readonly PSName m_oKey_BeginNotDefChar;
		private readonly PSName m_oKey_EndNotDefChar;

		private readonly PSName m_oKey_BeginNotDefRange;
		private readonly PSName m_oKey_EndNotDefRange;

		private readonly PSName m_oKey_BeginCIDChar;
		private readonly PSName m_oKey_EndCIDChar;

		private readonly PSName m_oKey_BeginCIDRange;
		private readonly PSName m_oKey_EndCIDRange;

		/// <summary>
		/// Shared by all begin and end pairs, so each end operator uses whichever count was popped
		/// most recently.
		/// </summary>
		private Int32 m_nRangeLength;

		private PSArray m_oCodeSpaceRange;
		private PSArray m_oNotDefRange;
		private PSArray m_oCIDLookupRange;
		private PSArray m_oCIDLookupChar;

		private readonly	PSName m_oKey_BeginBFChar;
		private readonly	PSName m_oKey_EndBFChar;

		private readonly	PSName m_oKey_BeginBFRange;
		private readonly	PSName m_oKey_EndBFRange;

		private PSArray m_oBFLookupChar;
		private PSArray m_oBFLookupRange;

		private readonly	PSName m_oKey_BeginRearrangedFont;
		private readonly	PSName m_oKey_EndRearrangedFont;
		#endregion  Memeber Variables

	} // End class CIDInit

} // End namespace Mirilix.PostScript.Resources.ProcSet
