/*
 * Implements the CMap-building operators of a PostScript CIDInit procedure set as built-in
 * commands of a dictionary. The interpreter dispatches each operator name to ExecuteKey. A begin
 * operator pops an entry count into m_iTempCount, and the matching end operator pops that many
 * entries from the operand stack into the shared range and lookup arrays. begincmap or usecmap
 * seed those arrays, and endcmap stores them into the interpreter's current dictionary under the
 * public KEY_ names. Helper methods turn hex string operands into integer codes or UTF-16 text.
 */
using System;
using System.Collections.Generic;
using Mirilix.PostScript.PSTypes;
using System.Linq;
using System.Text;

namespace Mirilix.PostScript.Resources.ProcSet
{
	/// <summary>
	/// Represents the standard PostScript CIDInit definition.
	/// </summary>
	public class CIDInit : PSDictionary
	{
		#region Fields - Constants Private

		/// <summary>
		/// Each operator name as a string constant, so the switch in ExecuteKey can use them as
		/// case labels.
		/// </summary>
		private const string COMMAND_USECMAP_STR = "usecmap";
		private const string COMMAND_USEFONT_STR = "usefont";
		private const string COMMAND_BEGINCMAP_STR = "begincmap";
		private const string COMMAND_ENDCMAP_STR = "endcmap";
		private const string COMMAND_BEGINUSEMATRIX_STR = "beginusematrix";
		private const string COMMAND_ENDUSEMATRIX_STR = "endusematrix";
		private const string COMMAND_BEGINCODESPACERANGE_STR = "begincodespacerange";
		private const string COMMAND_ENDCODESPACERANGE_STR = "endcodespacerange";
		private const string COMMAND_BEGINNOTDEFCHAR_STR = "beginnotdefchar";
		private const string COMMAND_ENDNOTDEFCHAR_STR = "endnotdefchar";
		private const string COMMAND_BEGINNOTDEFRANGE_STR = "beginnotdefrange";
		private const string COMMAND_ENDNOTDEFRANGE_STR = "endnotdefrange";
		private const string COMMAND_BEGINCIDCHAR_STR = "begincidchar";
		private const string COMMAND_ENDCIDCHAR_STR = "endcidchar";
		private const string COMMAND_BEGINCIDRANGE_STR = "begincidrange";
		private const string COMMAND_ENDCIDRANGE_STR = "endcidrange";
		private const string COMMAND_BEGINBFCHAR_STR = "beginbfchar";
		private const string COMMAND_ENDBFCHAR_STR = "endbfchar";
		private const string COMMAND_BEGINBFRANGE_STR = "beginbfrange";
		private const string COMMAND_ENDBFRANGE_STR = "endbfrange";
		private const string COMMAND_BEGINREARRANGEDFONT_STR = "beginrearrangedfont";
		private const string COMMAND_ENDREARRANGEDFONT_STR = "endrearrangedfont";
		#endregion

		#region Fields - Private

		/// <summary>
		/// Name objects built from the string constants; SetupHash uses them as the dictionary keys
		/// for the registered operators.
		/// </summary>
		private readonly PSName COMMAND_USECMAP;
		private readonly PSName COMMAND_USEFONT;
		private readonly PSName COMMAND_BEGINCMAP;
		private readonly PSName COMMAND_ENDCMAP;
		private readonly PSName COMMAND_BEGINUSEMATRIX;
		private readonly PSName COMMAND_ENDUSEMATRIX;
		private readonly PSName COMMAND_BEGINCODESPACERANGE;
		private readonly PSName COMMAND_ENDCODESPACERANGE;
		private readonly PSName COMMAND_BEGINNOTDEFCHAR;
		private readonly PSName COMMAND_ENDNOTDEFCHAR;
		private readonly PSName COMMAND_BEGINNOTDEFRANGE;
		private readonly PSName COMMAND_ENDNOTDEFRANGE;
		private readonly PSName COMMAND_BEGINCIDCHAR;
		private readonly PSName COMMAND_ENDCIDCHAR;
		private readonly PSName COMMAND_BEGINCIDRANGE;
		private readonly PSName COMMAND_ENDCIDRANGE;
		private readonly PSName COMMAND_BEGINBFCHAR;
		private readonly PSName COMMAND_ENDBFCHAR;
		private readonly PSName COMMAND_BEGINBFRANGE;
		private readonly PSName COMMAND_ENDBFRANGE;
		private readonly PSName COMMAND_BEGINREARRANGEDFONT;
		private readonly PSName COMMAND_ENDREARRANGEDFONT;

		/// <summary>
		/// Entry count popped by the latest begin operator and read by the next end operator, so
		/// each end operator relies on its own begin having run last.
		/// </summary>
		private int m_iTempCount;
		/// <summary>
		/// Code space ranges as two-element arrays of begin and end strings; stays null until
		/// endcodespacerange or usecmap fills it.
		/// </summary>
		private PSArray m_oCodeSpaceRange;
		/// <summary>
		/// Notdef ranges as arrays of begin string, end string and CID number.
		/// </summary>
		private PSArray m_oNotDefRange;
		/// <summary>
		/// CID ranges kept as raw begin and end string pairs, before they are expanded.
		/// </summary>
		private PSArray m_oLookupCidRange;
		/// <summary>
		/// Flat table of [code, CID] pairs, filled by both endcidchar and endcidrange.
		/// </summary>
		private PSArray m_oLookupCidChar;
		/// <summary>
		/// Table of [code, Unicode string] pairs, filled by endbfchar and endbfrange.
		/// </summary>
		private PSArray m_oLookupBfChar;

		#endregion

		#region Fields - Constants Public

		/// <summary>
		/// Dictionary keys that endcmap writes the finished tables under; usecmap reads the same
		/// keys from a resource, so one finished map can be the base of another.
		/// </summary>
		public const string KEY_CODESPACERANGE = "codespacerange";
		public const string KEY_NOTDEFRANGE = "notdefrange";
		public const string KEY_CIDLOOKUPRANGE = "cidlookuprange";
		public const string KEY_CIDLOOKUPCHAR = "cidelookupchar";
		public const string KEY_BFLOOKUPCHAR = "bflookupchar";
		#endregion

		#region Con/Destructor

		/// <summary>
		/// The name fields must be created before SetupHash, because SetupHash uses them as keys.
		/// </summary>
		public CIDInit() : base()
		{
			//	(Name, Flags}
			COMMAND_USECMAP = new PSName(COMMAND_USECMAP_STR, true);
			COMMAND_USEFONT = new PSName(COMMAND_USEFONT_STR, true);
			COMMAND_BEGINCMAP = new PSName(COMMAND_BEGINCMAP_STR, true);
			COMMAND_ENDCMAP = new PSName(COMMAND_ENDCMAP_STR, true);
			COMMAND_BEGINUSEMATRIX = new PSName(COMMAND_BEGINUSEMATRIX_STR, true);
			COMMAND_ENDUSEMATRIX = new PSName(COMMAND_ENDUSEMATRIX_STR, true);
			COMMAND_BEGINCODESPACERANGE = new PSName(COMMAND_BEGINCODESPACERANGE_STR, true);
			COMMAND_ENDCODESPACERANGE = new PSName(COMMAND_ENDCODESPACERANGE_STR, true);
			COMMAND_BEGINNOTDEFCHAR = new PSName(COMMAND_BEGINNOTDEFCHAR_STR, true);
			COMMAND_ENDNOTDEFCHAR = new PSName(COMMAND_ENDNOTDEFCHAR_STR, true);
			COMMAND_BEGINNOTDEFRANGE = new PSName(COMMAND_BEGINNOTDEFRANGE_STR, true);
			COMMAND_ENDNOTDEFRANGE = new PSName(COMMAND_ENDNOTDEFRANGE_STR, true);
			COMMAND_BEGINCIDCHAR = new PSName(COMMAND_BEGINCIDCHAR_STR, true);
			COMMAND_ENDCIDCHAR = new PSName(COMMAND_ENDCIDCHAR_STR, true);
			COMMAND_BEGINCIDRANGE = new PSName(COMMAND_BEGINCIDRANGE_STR, true);
			COMMAND_ENDCIDRANGE = new PSName(COMMAND_ENDCIDRANGE_STR, true);
			COMMAND_BEGINBFCHAR = new PSName(COMMAND_BEGINBFCHAR_STR, true);
			COMMAND_ENDBFCHAR = new PSName(COMMAND_ENDBFCHAR_STR, true);
			COMMAND_BEGINBFRANGE = new PSName(COMMAND_BEGINBFRANGE_STR, true);
			COMMAND_ENDBFRANGE = new PSName(COMMAND_ENDBFRANGE_STR, true);
			COMMAND_BEGINREARRANGEDFONT = new PSName(COMMAND_BEGINREARRANGEDFONT_STR, true);
			COMMAND_ENDREARRANGEDFONT = new PSName(COMMAND_ENDREARRANGEDFONT_STR, true);

			SetupHash();
		}

		#endregion Con/Destructor

		#region Methods - Private

		/// <summary>
		/// Registers every operator name as BUILT_IN_COMMAND, so the ContainsKey check in
		/// ExecuteKey accepts it.
		/// </summary>
		private void SetupHash()
		{
			this[COMMAND_USECMAP] = BUILT_IN_COMMAND;
			this[COMMAND_USEFONT] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINCMAP] = BUILT_IN_COMMAND;
			this[COMMAND_ENDCMAP] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINUSEMATRIX] = BUILT_IN_COMMAND;
			this[COMMAND_ENDUSEMATRIX] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINCODESPACERANGE] = BUILT_IN_COMMAND;
			this[COMMAND_ENDCODESPACERANGE] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINNOTDEFCHAR] = BUILT_IN_COMMAND;
			this[COMMAND_ENDNOTDEFCHAR] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINNOTDEFRANGE] = BUILT_IN_COMMAND;
			this[COMMAND_ENDNOTDEFRANGE] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINCIDCHAR] = BUILT_IN_COMMAND;
			this[COMMAND_ENDCIDCHAR] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINCIDRANGE] = BUILT_IN_COMMAND;
			this[COMMAND_ENDCIDRANGE] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINBFCHAR] = BUILT_IN_COMMAND;
			this[COMMAND_ENDBFCHAR] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINBFRANGE] = BUILT_IN_COMMAND;
			this[COMMAND_ENDBFRANGE] = BUILT_IN_COMMAND;
			this[COMMAND_BEGINREARRANGEDFONT] = BUILT_IN_COMMAND;
			this[COMMAND_ENDREARRANGEDFONT] = BUILT_IN_COMMAND;
		}

		/// <summary>
		/// Runs one operator against the interpreter's stacks and always returns None. Registered
		/// names with no case below, such as endusematrix, endnotdefchar and endrearrangedfont,
		/// have no effect.
		/// </summary>
		public override PSObject.ExecuteReturnEnum ExecuteKey(PSInterpreter pInterpreter, PSName pKey)
		{
			// Names not registered in this dictionary are ignored.
			if (ContainsKey(pKey))
			{
				String key = pKey.Name;
				switch (key)
				{
					case (COMMAND_USECMAP_STR):
						// Operand is the name of a resource whose tables become the starting point
						// for this map.
						PSName usecmap = pInterpreter.OperandStack.Pop() as PSName;
						PSDictionary cmap = pInterpreter.LookupResource(usecmap.Name);
						if (cmap != null)
						{
							// Each table is taken through Clone, not shared with the resource's
							// object. A key the resource lacks gives null through the ?. operator.
							m_oCodeSpaceRange = cmap[KEY_CODESPACERANGE]?.Clone() as PSArray;
							m_oNotDefRange = cmap[KEY_NOTDEFRANGE]?.Clone() as PSArray;
							m_oLookupCidRange = cmap[KEY_CIDLOOKUPRANGE]?.Clone() as PSArray;
							m_oLookupCidChar = cmap[KEY_CIDLOOKUPCHAR]?.Clone() as PSArray;
							m_oLookupBfChar = cmap[KEY_BFLOOKUPCHAR]?.Clone() as PSArray;
						}
						break;
					case (COMMAND_USEFONT_STR):
						// This should never be called.  If it is, throw in a break;
						Fonts.FontUtil.DebugMessage("CIDInit", "usefont");
						break;
					// Starts a new map: no code space or notdef ranges yet, and empty lookup
					// tables whose starting capacity is 100.
					case (COMMAND_BEGINCMAP_STR):
						m_oCodeSpaceRange = null;
						m_oNotDefRange = null;
						m_oLookupCidRange = new PSArray(100);
						m_oLookupCidChar = new PSArray(100);
						m_oLookupBfChar = new PSArray(100);
						m_iTempCount = 0;
						break;
					case (COMMAND_ENDCMAP_STR):
						// Publishes the tables into the current dictionary; a table that was never
						// filled is stored as null.
						pInterpreter.DictionaryStack.CurrentDict[KEY_CODESPACERANGE] = m_oCodeSpaceRange;
						pInterpreter.DictionaryStack.CurrentDict[KEY_NOTDEFRANGE] = m_oNotDefRange;
						pInterpreter.DictionaryStack.CurrentDict[KEY_CIDLOOKUPRANGE] = m_oLookupCidRange;
						pInterpreter.DictionaryStack.CurrentDict[KEY_CIDLOOKUPCHAR] = m_oLookupCidChar;
						pInterpreter.DictionaryStack.CurrentDict[KEY_BFLOOKUPCHAR] = m_oLookupBfChar;
						break;
					case (COMMAND_BEGINUSEMATRIX_STR):
						Fonts.FontUtil.DebugMessage("CIDInit", "beginusematrix");
						break;
					// Each begin operator only records its entry count; the entries themselves
					// stay on the operand stack until the matching end operator.
					case (COMMAND_BEGINCODESPACERANGE_STR):
						PSNumber beginCodeSpaceRangeNumber = pInterpreter.OperandStack.Pop() as PSNumber;
						m_iTempCount = beginCodeSpaceRangeNumber.ValueInt;
						break;
					// Pops end and then begin for each pair and appends it, so pairs come out in
					// reverse of source order. With ranges A then B in the source, B is added
					// before A, after any ranges inherited through usecmap.
					case (COMMAND_ENDCODESPACERANGE_STR):
						if (this.m_oCodeSpaceRange == null)
						{
							this.m_oCodeSpaceRange = new PSArray(m_iTempCount);
						}
						for (int i = 0; i < m_iTempCount; i++)
						{
							PSString endCSR_end = pInterpreter.OperandStack.Pop() as PSString;
							PSString endCSR_begin = pInterpreter.OperandStack.Pop() as PSString;
							PSArray cspRange = new PSArray(2);
							cspRange.Add(endCSR_begin);
							cspRange.Add(endCSR_end);
							this.m_oCodeSpaceRange.Add(cspRange);
						}
						break;
					case (COMMAND_BEGINNOTDEFCHAR_STR):
						Fonts.FontUtil.DebugMessage("CIDInit", "beginnotdefchar");
						break;
					case (COMMAND_BEGINNOTDEFRANGE_STR):
						PSNumber beginNotDefRangeNumber = pInterpreter.OperandStack.Pop() as PSNumber;
						m_iTempCount = beginNotDefRangeNumber.ValueInt;
						break;
					case (COMMAND_ENDNOTDEFRANGE_STR):
						if (this.m_oNotDefRange == null)
						{
							this.m_oNotDefRange = new PSArray(m_iTempCount);
						}
						// Each entry is begin, end, CID in the source, so the pops return them in
						// reverse order.
						for (int i = 0; i < m_iTempCount; i++)
						{
							PSNumber endNDR_cid = pInterpreter.OperandStack.Pop() as PSNumber;
							PSString endNDR_end = pInterpreter.OperandStack.Pop() as PSString;
							PSString endNDR_begin = pInterpreter.OperandStack.Pop() as PSString;
							PSArray ndRange = new PSArray(2);
							ndRange.Add(endNDR_begin);
							ndRange.Add(endNDR_end);
							ndRange.Add(endNDR_cid);
							// Adding at the front undoes the reversal from popping, so entries
							// keep their source order.
							this.m_oNotDefRange.AddFront(ndRange);
						}
						break;
					case (COMMAND_BEGINCIDCHAR_STR):
						PSNumber beginCidCharNumber = pInterpreter.OperandStack.Pop() as PSNumber;
						m_iTempCount = beginCidCharNumber.ValueInt;
						break;
					case (COMMAND_ENDCIDCHAR_STR):
						// Pairs are popped last-first, and the stack reverses them again so they
						// are appended in source order.
						Stack<PSArray> cdChars = new Stack<PSArray>(m_iTempCount);
						for (int i = 0; i < m_iTempCount; i++)
						{
							PSObject endChar_cid = pInterpreter.OperandStack.Pop();
							PSString endChar_start = pInterpreter.OperandStack.Pop() as PSString;
							PSArray cPair = new PSArray(2);
							// The source code is stored as an integer through DecodeString; the
							// CID operand is kept as the popped object.
							cPair.Add(new PSNumber(DecodeString(endChar_start)));
							cPair.Add(endChar_cid);
							if (m_oLookupCidChar == null) m_oLookupCidChar = new PSArray();
							cdChars.Push(cPair);
						}
						while (cdChars.Any()) m_oLookupCidChar.Add(cdChars.Pop());
						break;
					case (COMMAND_BEGINCIDRANGE_STR):
						PSNumber beginCdRangeNumber = pInterpreter.OperandStack.Pop() as PSNumber;
						m_iTempCount = beginCdRangeNumber.ValueInt;
						break;
					case (COMMAND_ENDCIDRANGE_STR):
						// Each range expands to one [code, CID] pair per code, with the CID rising
						// by one per step. For example <0020> <0022> 100 gives (32,100), (33,101),
						// (34,102).
						LinkedList<List<PSArray>> cdRange = new LinkedList<List<PSArray>>();
						for (int i = 0; i < m_iTempCount; i++)
						{
							PSNumber endCdRange = pInterpreter.OperandStack.Pop() as PSNumber;
							PSString endCdEnd = pInterpreter.OperandStack.Pop() as PSString;
							PSString endCdBegin = pInterpreter.OperandStack.Pop() as PSString;
							PSArray cPair = new PSArray(2);
							cPair.Add(endCdBegin);
							cPair.Add(endCdEnd);
							// The unexpanded begin and end pair is also kept, placed at the front
							// to keep source order.
							m_oLookupCidRange.AddFront(cPair);
							if (m_oLookupCidChar == null) m_oLookupCidChar = new PSArray();
							int start = DecodeString(endCdBegin);
							int end = DecodeString(endCdEnd);
							int cid = endCdRange.ValueInt;
							List<PSArray> chars = new List<PSArray>(end - start + 1);
							for (int k = start; k <= end; k++)
							{
								cPair = new PSArray(2);
								cPair.Add(new PSNumber(k));
								cPair.Add(new PSNumber(cid));
								chars.Add(cPair);
								cid++;
							}
							// Adding each expanded range at the front undoes the pop order, so
							// flattening lists the ranges and their codes in source order.
							cdRange.AddFirst(chars);
						}
						foreach (var cd in cdRange.SelectMany(list => list)) m_oLookupCidChar.Add(cd);
						break;
					case (COMMAND_BEGINBFCHAR_STR):
						PSNumber beginBfCharNumber = pInterpreter.OperandStack.Pop() as PSNumber;
						m_iTempCount = beginBfCharNumber.ValueInt;
						break;
					case (COMMAND_ENDBFCHAR_STR):
						Stack<PSArray> bfChars = new Stack<PSArray>(m_iTempCount);
						for (int i = 0; i < m_iTempCount; i++)
						{
							// A destination is either a hex string holding UTF-16 text or a glyph
							// name.
							PSObject endChar_dest = pInterpreter.OperandStack.Pop();
							PSObject endChar_src = pInterpreter.OperandStack.Pop();
							int dest = DecodeString(endChar_src as PSString);
							String destStr = null;
							if (endChar_dest is PSString)
							{
								destStr = DecodeStringToString(endChar_dest as PSString);
							}
							else if (endChar_dest is PSName)
							{
								// A glyph name maps to the single character whose value
								// LookupGlyph returns.
								destStr = new String((char)Fonts.CharCatalog.LookupGlyph((endChar_dest as PSName).Name), 1);
							}
							PSArray cPair = new PSArray(2);
							cPair.Add(new PSNumber(dest));
							cPair.Add(new PSString(destStr));
							if (m_oLookupBfChar == null) m_oLookupBfChar = new PSArray();
							bfChars.Push(cPair);
						}
						while (bfChars.Any()) m_oLookupBfChar.Add(bfChars.Pop());
						break;
					case (COMMAND_BEGINBFRANGE_STR):
						PSNumber beginRangeNumber = pInterpreter.OperandStack.Pop() as PSNumber;
						m_iTempCount = beginRangeNumber.ValueInt;
						break;
					case (COMMAND_ENDBFRANGE_STR):
						// Each range expands to one [code, string] pair per code from begin to end
						// inclusive.
						LinkedList<List<PSArray>> bfRanges = new LinkedList<List<PSArray>>();
						for (int j = 0; j < m_iTempCount; j++)
						{
							PSObject endRange_dest = pInterpreter.OperandStack.Pop();
							PSString endRange_end = pInterpreter.OperandStack.Pop() as PSString;
							PSString endRange_begin = pInterpreter.OperandStack.Pop() as PSString;
							int begin = DecodeString(endRange_begin);
							int end = DecodeString(endRange_end);
							List<PSArray> gList = new List<PSArray>(end - begin + 1);
							if (endRange_dest is PSString)
							{
								String srcString = (endRange_dest as PSString).Decoded;
								int size = srcString.Length;
								byte[] srcBytes = new byte[size];
								// The destination bytes are reversed into a little-endian array,
								// so IncrementByteArray bumps what was the last byte of the
								// string. Destination <0041> over codes 0x20 to 0x22 gives "A",
								// "B" and "C".
								for (int i = 0; i < size; i++) srcBytes[i] = (byte)srcString[size - i - 1];
								for (int i = begin; i <= end; i++)
								{
									PSArray cPair = new PSArray(2);
									cPair.Add(new PSNumber(i));
									cPair.Add(new PSString(DecodeByteArray(srcBytes)));
									gList.Add(cPair);
									IncrementByteArray(srcBytes);
								}
							}
							else if (endRange_dest is PSArray)
							{
								// With an array destination, successive codes take successive
								// array elements from index 0.
								PSArray srcArray = endRange_dest as PSArray;
								int arrayStart = 0;
								for (int i = begin; i <= end; i++)
								{
									var cPair = new PSArray(2);
									cPair.Add(new PSNumber(i));
									cPair.Add(new PSString(DecodeStringToString(srcArray[arrayStart] as PSString)));
									gList.Add(cPair);
									arrayStart++;
								}
							}
							bfRanges.AddFirst(gList);
						}
						// Ranges were added at the front of the list, so flattening appends them
						// in source order.
						foreach (var cd in bfRanges.SelectMany(list => list)) m_oLookupBfChar.Add(cd);
						break;
					case (COMMAND_BEGINREARRANGEDFONT_STR):
						// This should never be called.  If it is, throw in a break;
						Fonts.FontUtil.DebugMessage("CIDInit", "beginrearrangedfont");
						break;
				}
			}
			return (PSObject.ExecuteReturnEnum.None);
		}

		/// <summary>
		/// Reads a hex string's bytes as big-endian 16-bit pairs, one char per pair. A one-byte
		/// string gives that byte as a single char.
		/// </summary>
		private String DecodeStringToString(PSString pString)
		{
			String bytes = pString.Decoded;
			int size = bytes.Length;
			switch (size)
			{
				case 0:
					return String.Empty;
				case 1:
					return new String((char)(bytes[0]), 1);
				case 2:
					// For example, the bytes 0x00 0x41 give 0x41 + (0x00 << 8), the char 'A'.
					return new String((char)(bytes[1] + (bytes[0] << 8)), 1);
				case 4:
					return new String(new char[] {(char)(bytes[1] + (bytes[0] << 8)), (char)(bytes[3] + (bytes[2] << 8))});
				case 6:
					return new String(new char[] {(char)(bytes[1] + (bytes[0] << 8)), (char)(bytes[3] + (bytes[2] << 8)), (char)(bytes[5] + (bytes[4] << 8))});
				case 8:
					return new String(new char[] {(char)(bytes[1] + (bytes[0] << 8)), (char)(bytes[3] + (bytes[2] << 8)), (char)(bytes[5] + (bytes[4] << 8)), (char)(bytes[7] + (bytes[6] << 8))});
				case 10:
					return new String(new char[] {(char)(bytes[1] + (bytes[0] << 8)), (char)(bytes[3] + (bytes[2] << 8)), (char)(bytes[5] + (bytes[4] << 8)), (char)(bytes[7] + (bytes[6] << 8)), (char)(bytes[9] + (bytes[8] << 8))});
				case 12:
					return new String(new char[] {(char)(bytes[1] + (bytes[0] << 8)), (char)(bytes[3] + (bytes[2] << 8)), (char)(bytes[5] + (bytes[4] << 8)), (char)(bytes[7] + (bytes[6] << 8)), (char)(bytes[9] + (bytes[8] << 8)), (char)(bytes[11] + (bytes[10] << 8))});
				case 14:
					return new String(new char[] {(char)(bytes[1] + (bytes[0] << 8)), (char)(bytes[3] + (bytes[2] << 8)), (char)(bytes[5] + (bytes[4] << 8)), (char)(bytes[7] + (bytes[6] << 8)), (char)(bytes[9] + (bytes[8] << 8)), (char)(bytes[11] + (bytes[10] << 8)), (char)(bytes[13] + (bytes[12] << 8))});
				case 16:
					return new String(new char[] {(char)(bytes[1] + (bytes[0] << 8)), (char)(bytes[3] + (bytes[2] << 8)), (char)(bytes[5] + (bytes[4] << 8)), (char)(bytes[7] + (bytes[6] << 8)), (char)(bytes[9] + (bytes[8] << 8)), (char)(bytes[11] + (bytes[10] << 8)), (char)(bytes[13] + (bytes[12] << 8)), (char)(bytes[15] + (bytes[14] << 8))});
				default:
					// Longer strings are reversed into little-endian order and passed to
					// DecodeByteArray, which reads them from the top. For even lengths this gives
					// the same chars as the explicit cases.
					int length = bytes.Length;
					byte[] rtlBytes = new byte[length];
					for (int i = 0; i < length; i++) rtlBytes[i] = (byte)bytes[length - i - 1];

					return DecodeByteArray(rtlBytes);
			}
		}

		/// <summary>
		/// Reverse of the big-endian reading: byte 0 is least significant, and chars are built from
		/// the highest pair down to pair 0.
		/// </summary>
		private String DecodeByteArray(byte[] pBytes)
		{
			int size = pBytes.Length;
			switch (size)
			{
				case 0:
					return String.Empty;
				case 1:
					return new String((char)(pBytes[0]), 1);
				case 2:
					return new String((char)(pBytes[0] + (pBytes[1] << 8)), 1);
				case 4:
					// For example [0x42,0x00,0x41,0x00] gives 0x41 from bytes 2 and 3, then 0x42
					// from bytes 0 and 1, so the result is "AB".
					return new String(new char[] {(char)(pBytes[2] + (pBytes[3] << 8)), (char)(pBytes[0] + (pBytes[1] << 8))});
				case 6:
					return new String(new char[] {(char)(pBytes[4] + (pBytes[5] << 8)), (char)(pBytes[2] + (pBytes[3] << 8)), (char)(pBytes[0] + (pBytes[1] << 8))});
				case 8:
					return new String(new char[] {(char)(pBytes[6] + (pBytes[7] << 8)), (char)(pBytes[4] + (pBytes[5] << 8)), (char)(pBytes[2] + (pBytes[3] << 8)), (char)(pBytes[0] + (pBytes[1] << 8))});
				case 10:
					return new String(new char[] {(char)(pBytes[8] + (pBytes[9] << 8)), (char)(pBytes[6] + (pBytes[7] << 8)), (char)(pBytes[4] + (pBytes[5] << 8)), (char)(pBytes[2] + (pBytes[3] << 8)), (char)(pBytes[0] + (pBytes[1] << 8))});
				case 12:
					return new String(new char[] {(char)(pBytes[10] + (pBytes[11] << 8)), (char)(pBytes[8] + (pBytes[9] << 8)), (char)(pBytes[6] + (pBytes[7] << 8)), (char)(pBytes[4] + (pBytes[5] << 8)), (char)(pBytes[2] + (pBytes[3] << 8)), (char)(pBytes[0] + (pBytes[1] << 8))});
				case 14:
					return new String(new char[] {(char)(pBytes[12] + (pBytes[13] << 8)), (char)(pBytes[10] + (pBytes[11] << 8)), (char)(pBytes[8] + (pBytes[9] << 8)), (char)(pBytes[6] + (pBytes[7] << 8)), (char)(pBytes[4] + (pBytes[5] << 8)), (char)(pBytes[2] + (pBytes[3] << 8)), (char)(pBytes[0] + (pBytes[1] << 8))});
				case 16:
					return new String(new char[] {(char)(pBytes[14] + (pBytes[15] << 8)), (char)(pBytes[12] + (pBytes[13] << 8)), (char)(pBytes[10] + (pBytes[11] << 8)), (char)(pBytes[8] + (pBytes[9] << 8)), (char)(pBytes[6] + (pBytes[7] << 8)), (char)(pBytes[4] + (pBytes[5] << 8)), (char)(pBytes[2] + (pBytes[3] << 8)), (char)(pBytes[0] + (pBytes[1] << 8))});
				default:
					int length = pBytes.Length;
					StringBuilder sb = new StringBuilder();
					// Walks the pairs from the top down, the same order as the explicit cases.
					for (int i = length - 2; i >= 0; i -= 2)
					{
						sb.Append((char)(pBytes[i] + (pBytes[i + 1] << 8)));
					}
					return sb.ToString();
			}
		}

		/// <summary>
		/// Adds one to a little-endian number held in bytes, carrying into higher bytes.
		/// [0xFF,0x00] becomes [0x00,0x01], and an array of all 0xFF wraps to all zeros.
		/// </summary>
		private void IncrementByteArray(byte[] pBytes)
		{
			for (int i = 0; i < pBytes.Length; i++)
			{
				if (pBytes[i] < 255)
				{
					pBytes[i] = (byte)(pBytes[i] + 1);
					return;
				}
				else
				{
					pBytes[i] = 0;
				}
			}
		}

		/// <summary>
		/// Reads the string's chars as a big-endian unsigned number, each char weighted by 256 to
		/// the power of its distance from the end. For example, the bytes 0x01 0x02 give 1*256 + 2
		/// = 258, and an empty string gives 0.
		/// </summary>
		private int DecodeString(PSString pString)
		{
			int index = 0;
			for (int place = 0; place < pString.Decoded.Length; place++)
			{
				index += ((int)pString.Decoded[place]) * (1 << ((pString.Decoded.Length - place - 1) * 8));
			}
			return index;
		}

		#endregion
	}
}
