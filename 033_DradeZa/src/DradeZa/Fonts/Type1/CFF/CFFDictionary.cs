/*
 * Decodes a CFF DICT byte stream into a PSDictionary of named entries. A constructor takes its
 * input as a string turned into bytes or as a caller's stream, then calls the virtual Parse. A
 * subclass override must therefore create m_oPSDict, and any FontInfo entry it wants, before it
 * hands off to the base loop. That loop pushes each decoded integer or real onto m_oStack. At each
 * operator byte it pops the operands that operator needs and writes an entry, looking up string
 * IDs through the CFFStringIndex. CFFFontDictionary seeds font-level defaults first and reports
 * whether a CID operator appeared.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;

namespace Mirilix.Fonts.Type1.CFF
{
    /// <summary>
    /// Holds the operand stack and the decoding loop shared by font and private dictionaries. A
    /// single switch covers both operator sets, so either subclass accepts any operator listed in
    /// Parse.
    /// </summary>
    class CFFDictionary
    {
        // Private DICT keys, named as 024's CFFPrivateDictionary reads them.
        protected const string KEY_BLUESCALE = "BlueScale", KEY_BLUESHIFT = "BlueShift", KEY_BLUEFUZZ = "BlueFuzz", KEY_FORCEBOLD = "ForceBold", KEY_LANGUAGEGROUP = "LanguageGroup";
        /// <summary>
        /// These key strings are the same literal keys that Parse writes for the matching
        /// private-dictionary operators.
        /// </summary>
        protected const string KEY_EXPANSIONFACTOR = "ExpansionFactor", KEY_INITIALRANDOMSEED = "InitialRandomSeed", KEY_DEFAULTWIDTHX = "defaultWidthX", KEY_NOMINALWIDTHX = "nominalWidthX", KEY_SUBRS = "Subrs";
        protected PSInterpreter m_oInterpreter;
        /// <summary>
        /// Source of DICT bytes. Parse reads from the current position until ReadByte returns -1,
        /// so every byte from there to the stream's end is decoded as part of this DICT.
        /// </summary>
        protected Stream m_oStream;

        /// <summary>
        /// Operands in push order. Fixed-count operators take values from the end, while
        /// delta-array operators drain it from the front. Operands left behind by a skipped
        /// operator can therefore end up in a later delta array.
        /// </summary>
        protected ArrayList m_oStack;

        /// <summary>
        /// Result dictionary. It stays null until a subclass Parse creates it, and the base loop
        /// writes into it.
        /// </summary>
        protected PSDictionary m_oPSDict;
        /// <summary>
        /// Used by the name-valued operators to turn a string ID into its text.
        /// </summary>
        private CFFStringIndex m_oStringIndex;
        /// <summary>
        /// Set when the ROS operator (12 30) is decoded and never cleared afterwards.
        /// </summary>
        protected bool m_bContainsCIDOperators;

        /// <summary>
        /// Converts the string with FontUtil.StrToByte and parses from offset 0, so the whole
        /// string is treated as one DICT.
        /// </summary>
        public CFFDictionary(PSInterpreter pInterpreter, string pData, CFFStringIndex pStringIndex)
        {
            m_oInterpreter = pInterpreter;

            m_oStringIndex = pStringIndex;

            m_oStream = new MemoryStream(FontUtil.StrToByte(pData));
            m_oStream.Position = 0;

            m_oStack = new ArrayList();

            m_bContainsCIDOperators = false;

            // Parse runs inside the base constructor, so a subclass override executes before the
            // subclass constructor body and can rely only on the fields assigned above.
            this.Parse();
        }

        /// <summary>
        /// Parses the caller's stream from wherever it is positioned, without seeking. The field
        /// holds the same stream object that was passed in.
        /// </summary>
        public CFFDictionary(PSInterpreter pInterpreter, Stream pStream, CFFStringIndex pStringIndex)
        {
            m_oInterpreter = pInterpreter;

            m_oStringIndex = pStringIndex;

            m_oStream = pStream;

            m_oStack = new ArrayList();

            m_bContainsCIDOperators = false;

            this.Parse();
        }

        /// <summary>
        /// Complete once construction returns, because parsing happens in the constructor.
        /// </summary>
        public PSDictionary PSDict
        {
            get
            {
                return m_oPSDict;
            }
        }

        private void Push(object pValue)
        {
            m_oStack.Add(pValue);
        }

        /// <summary>
        /// Takes the oldest operand. A real is cut toward zero by the cast, so 2.7 gives 2 and -2.7
        /// gives -2.
        /// </summary>
        private int StackPopInt()
        {
            object val = StackPop();
            if (val is double) val = (int)((double)val);
            return (int)val;
        }

        /// <summary>
        /// Removes from the front by shifting every later element down one slot, so each call costs
        /// time in proportion to the stack size. On an empty stack, ArrayList throws
        /// ArgumentOutOfRangeException at index 0.
        /// </summary>
        private object StackPop()
        {
            object result = m_oStack[0];
            for (int i = 0; i < m_oStack.Count - 1; i++)
                m_oStack[i] = m_oStack[i + 1];

            m_oStack.RemoveAt(m_oStack.Count - 1);
            return result;
        }

        /// <summary>
        /// Widens an integer operand, so values stored in integer form, such as 5, can serve where
        /// a real is read.
        /// </summary>
        private double StackPopDouble()
        {
            object val = StackPop();
            if (val is int) val = (double)((int)val);
            return (double)val;
        }

        /// <summary>
        /// Takes the most recently pushed operand. On an empty stack the index is -1, and ArrayList
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private object StackRPop()
        {
            object result = m_oStack[m_oStack.Count - 1];
            m_oStack.RemoveAt(m_oStack.Count - 1);
            return result;
        }

        /// <summary>
        /// Same truncating conversion as StackPopInt, but taken from the end of the stack.
        /// </summary>
        private int StackRPopInt()
        {
            object val = StackRPop();
            if (val is double) val = (int)((double)val);
            return (int)val;
        }

        /// <summary>
        /// Same widening as StackPopDouble, but taken from the end of the stack.
        /// </summary>
        private double StackRPopDouble()
        {
            object val = StackRPop();
            if (val is int) val = (double)((int)val);
            return (double)val;
        }

        /// <summary>
        /// Turns deltas into absolute values in place, each entry adding the already summed entry
        /// before it, so [10, 5, 3] becomes [10, 15, 18].
        /// </summary>
        private void Cumulate(double[] pArray)
        {
            for (int i = 1; i < pArray.Length; i++)
            {
                pArray[i] += pArray[i - 1];
            }
        }

        /// <summary>
        /// Drains the whole stack oldest first, so values keep operand order, then sums the deltas:
        /// operands -20 20 480 15 give [-20, 0, 480, 495]. An empty stack gives an empty array.
        /// </summary>
        private PSArray GetDeltaArrayFromStack()
        {
            // The count is fixed before the loop because each pop shrinks m_oStack.Count.
            int count = m_oStack.Count;
            double[] arr = new double[count];
            for (int i = 0; i < count; i++)
                arr[i] = this.StackPopDouble();

            Cumulate(arr);

            PSArray result = new PSArray(count);

            for (int i = 0; i < count; i++)
                result.Add(new PSNumber(arr[i]));

            return result;
        }

        /// <summary>
        /// Bytes 28, 29, 30 and 32 to 254 start operands, and every other byte is an operator.
        /// Operators that the switch does not handle are passed over and leave their operands on
        /// the stack.
        /// </summary>
        protected virtual void Parse()
        {

            // Looked up once before the loop. The name-type operators and several FontInfo
            // operators write into this object, not into m_oPSDict.
            PSDictionary fontInfo = (PSDictionary)m_oPSDict["FontInfo"];

            int totalBytesRead = 0;
            while (true)
            {
                int b = m_oStream.ReadByte();
                // At end of stream parsing stops, and any operands still pushed stay on the stack
                // without an error.
                if (b == -1)
                    return;

                totalBytesRead++;

                // One-byte operand: 32 maps to -107, 139 to 0 and 246 to 107.
                if (b >= 32 && b <= 246)
                {
                    this.Push(b - 139);
                }
                else if (b >= 247 && b <= 250)
                {
                    // The first byte picks a block of 256 above 108, so 247 0 gives 108 and 250
                    // 255 gives 3*256+255+108 = 1131.
                    int b2 = m_oStream.ReadByte();
                    this.Push((b - 247) * 256 + b2 + 108);
                }
                else if (b >= 251 && b <= 254)
                {
                    // Mirror of the previous case: 251 0 gives -108 and 254 255 gives -1131.
                    int b2 = m_oStream.ReadByte();
                    this.Push(-(b - 251) * 256 - b2 - 108);
                }
                else if (b == 28)
                {
                    int b3 = m_oStream.ReadByte();
                    int b4 = m_oStream.ReadByte();
                    // Big-endian 16-bit value. The short cast sign-extends it, so FF 38 gives
                    // -200.
                    this.Push((int)(short)(b3 << 8 | b4));
                }
                else if (b == 29)
                {
                    int b1 = m_oStream.ReadByte();
                    int b2 = m_oStream.ReadByte();
                    int b3 = m_oStream.ReadByte();
                    int b4 = m_oStream.ReadByte();
                    // Big-endian 32-bit value. Shifting the first byte into bit 31 makes the int
                    // negative when that byte is 0x80 or higher.
                    this.Push(b1 << 24 | b2 << 16 | b3 << 8 | b4);
                }
                else if (b == 30) // real number
                {
                    // Each byte holds two nibbles, high nibble first. They map to characters until
                    // a 0xF nibble, so the bytes E2 A2 5F read as "-2.25".
                    StringBuilder sb = new StringBuilder();

                    // i counts nibbles, and an even i fetches a fresh byte.
                    int i = 0, nibble = 0;
                    byte b1 = 0;

                    while (true)
                    {
                        if (i % 2 == 0)
                        {
                            // At end of stream ReadByte returns -1, which this cast turns into
                            // 0xFF, so the high nibble ends the number.
                            b1 = (byte)m_oStream.ReadByte();
                            nibble = b1 >> 4; // Most significant nibble
                        }
                        else
                        {
                            nibble = b1 & 0x0F; // Least significant nibble
                        }

                        if (nibble == 0xF) break; // Real numbers are terminated by 15 in a nibble

                        // Nibble 0xD has no case and adds nothing to the text.
                        switch (nibble)
                        {
                            case 0x00:
                                sb.Append('0');
                                break;
                            case 0x01:
                                sb.Append('1');
                                break;
                            case 0x02:
                                sb.Append('2');
                                break;
                            case 0x03:
                                sb.Append('3');
                                break;
                            case 0x04:
                                sb.Append('4');
                                break;
                            case 0x05:
                                sb.Append('5');
                                break;
                            case 0x06:
                                sb.Append('6');
                                break;
                            case 0x07:
                                sb.Append('7');
                                break;
                            case 0x08:
                                sb.Append('8');
                                break;
                            case 0x09:
                                sb.Append('9');
                                break;
                            case 0x0A:
                                sb.Append('.');
                                break;
                            case 0x0B:
                                sb.Append('E');
                                break;
                            case 0x0C:
                                sb.Append("E-");
                                break;
                            case 0x0E:
                                sb.Append('-');
                                break;
                        }
                        i++;
                    }

                    // Parsed with PSInterpreter.NFI rather than the current culture. If the first
                    // nibble is 0xF the text is empty, and double.Parse throws FormatException.
                    this.Push(double.Parse(sb.ToString(), PSInterpreter.NFI));
                }
                else
                {
                    // Fixed-count operators pop from the end, taking the most recent operands. Any
                    // older operands stay on the stack.
                    switch (b)
                    {
                        // Operators 0 to 4 each take one string ID and store the text under
                        // FontInfo.
                        case 0:
                            {
                                int version = this.StackRPopInt();
                                fontInfo["version"] = new PSString(m_oStringIndex.GetString(version));
                            }
                            break;
                        case 1:
                            {
                                int notice = this.StackRPopInt();
                                fontInfo["Notice"] = new PSString(m_oStringIndex.GetString(notice));
                            }
                            break;
                        case 2:
                            {
                                int fullName = this.StackRPopInt();
                                fontInfo["FullName"] = new PSString(m_oStringIndex.GetString(fullName));
                            }
                            break;
                        case 3:
                            {
                                int familyName = this.StackRPopInt();
                                fontInfo["FamilyName"] = new PSString(m_oStringIndex.GetString(familyName));
                            }
                            break;
                        case 4:
                            {
                                int weight = this.StackRPopInt();
                                fontInfo["Weight"] = new PSString(m_oStringIndex.GetString(weight));
                            }
                            break;
                        case 5:
                            {
                                // The four pops come out last-first, and adding them back in
                                // reverse restores operand order, so 0 -200 1000 900 stays [0,
                                // -200, 1000, 900].
                                double blueX = this.StackRPopDouble();
                                double blueY = this.StackRPopDouble();
                                double blueW = this.StackRPopDouble();
                                double blueH = this.StackRPopDouble();
                                // Stored as a PSProcedure, the same type that CFFFontDictionary
                                // uses for its FontBBox default.
                                PSProcedure blueArr = new PSProcedure(4);
                                blueArr.Add(new PSNumber(blueH)); blueArr.Add(new PSNumber(blueW));
                                blueArr.Add(new PSNumber(blueY)); blueArr.Add(new PSNumber(blueX));
                                m_oPSDict["FontBBox"] = blueArr;
                            }
                            break;
                        // Operators 6 to 9 consume every operand on the stack as a delta-encoded
                        // array.
                        case 6:
                            m_oPSDict["BlueValues"] = this.GetDeltaArrayFromStack();
                            break;
                        case 7:
                            m_oPSDict["OtherBlues"] = this.GetDeltaArrayFromStack();
                            break;
                        case 8:
                            m_oPSDict["FamilyBlues"] = this.GetDeltaArrayFromStack();
                            break;
                        case 9:
                            m_oPSDict["FamilyOtherBlues"] = this.GetDeltaArrayFromStack();
                            break;
                        case 10:
                            {
                                // Operators 10 and 11 take the most recent operand as one number
                                // at top level.
                                double stdHW = this.StackRPopDouble();
                                m_oPSDict["StdHW"] = new PSNumber(stdHW);
                            }
                            break;
                        case 11:
                            {
                                double stdVW = this.StackRPopDouble();
                                m_oPSDict["StdVW"] = new PSNumber(stdVW);
                            }
                            break;
                        case 12:
                            {
                                // Escape operator: the next byte selects the two-byte operator. An
                                // unmatched second byte is consumed and ignored, and the operands
                                // stay in place.
                                int ICSecondByte = m_oStream.ReadByte();
                                switch (ICSecondByte)
                                {
                                    case 0x00:
                                        {
                                            int copyright = this.StackRPopInt();
                                            fontInfo["Copyright"] = new PSString(m_oStringIndex.GetString(copyright));
                                        }
                                        break;
                                    case 0x01:
                                        {
                                            int isFixedPitch = this.StackRPopInt();
                                            // Any nonzero operand counts as true.
                                            fontInfo["isFixedPitch"] = new PSBool(isFixedPitch != 0);
                                        }
                                        break;
                                    case 0x02:
                                        {
                                            double itAngle = this.StackRPopDouble();
                                            fontInfo["ItalicAngle"] = new PSNumber(itAngle);
                                        }
                                        break;
                                    case 0x03:
                                        {
                                            double undPos = this.StackRPopDouble();
                                            fontInfo["UnderlinePosition"] = new PSNumber(undPos);
                                        }
                                        break;
                                    case 0x04:
                                        {
                                            double undTh = this.StackRPopDouble();
                                            fontInfo["UnderlineThickness"] = new PSNumber(undTh);
                                        }
                                        break;
                                    case 0x05:
                                        {
                                            // PaintType and CharstringType write over the defaults
                                            // that CFFFontDictionary seeds.
                                            double paintType = this.StackRPopDouble();
                                            m_oPSDict["PaintType"] = new PSNumber(paintType);
                                        }
                                        break;
                                    case 0x06:
                                        {
                                            int charType = this.StackRPopInt();
                                            m_oPSDict["CharstringType"] = new PSNumber(charType);
                                        }
                                        break;
                                    case 0x07:
                                        {
                                            // Six operands are popped last-first, then added a
                                            // through f, so the array keeps operand order: 0.001 0
                                            // 0 0.001 0 0 stays in that order.
                                            double fmatF = this.StackRPopDouble();
                                            double fmatE = this.StackRPopDouble();
                                            double fmatD = this.StackRPopDouble();
                                            double fmatC = this.StackRPopDouble();
                                            double fmatB = this.StackRPopDouble();
                                            double fmatA = this.StackRPopDouble();
                                            PSArray fmatArr = new PSArray(6);
                                            fmatArr.Add(new PSNumber(fmatA)); fmatArr.Add(new PSNumber(fmatB));
                                            fmatArr.Add(new PSNumber(fmatC)); fmatArr.Add(new PSNumber(fmatD));
                                            fmatArr.Add(new PSNumber(fmatE)); fmatArr.Add(new PSNumber(fmatF));
                                            m_oPSDict["FontMatrix"] = fmatArr;
                                        }
                                        break;
                                    case 0x08:
                                        {
                                            double sWidth = this.StackRPopDouble();
                                            m_oPSDict["StrokeWidth"] = new PSNumber(sWidth);
                                        }
                                        break;
                                    case 0x09:
                                        {
                                            double bScale = this.StackRPopDouble();
                                            // Operators 12 9 to 12 11 replace the private defaults
                                            // that CFFPrivateDictionary seeds.
                                            m_oPSDict["BlueScale"] = new PSNumber(bScale);
                                        }
                                        break;
                                    case 0x0A:
                                        {
                                            double bShift = this.StackRPopDouble();
                                            m_oPSDict["BlueShift"] = new PSNumber(bShift);
                                        }
                                        break;
                                    case 0x0B:
                                        {
                                            double bFuzz = this.StackRPopDouble();
                                            m_oPSDict["BlueFuzz"] = new PSNumber(bFuzz);
                                        }
                                        break;
                                    case 0x0C:
                                        // Operators 12 12 and 12 13 drain the whole stack as
                                        // deltas, like operators 6 to 9.
                                        m_oPSDict["StemSnapH"] = this.GetDeltaArrayFromStack();
                                        break;
                                    case 0x0D:
                                        m_oPSDict["StemSnapV"] = this.GetDeltaArrayFromStack();
                                        break;
                                    case 0x0E:
                                        {
                                            int bold = this.StackRPopInt();
                                            // Any nonzero operand counts as true.
                                            m_oPSDict["ForceBold"] = new PSBool(bold != 0);
                                        }
                                        break;
                                    // Operators 12 15 and 12 16 are passed over without popping,
                                    // so their operands stay on the stack.
                                    case 0x0F:
                                    case 0x10:
                                        continue;
                                    case 0x11:
                                        {
                                            double langGrp = this.StackRPopDouble();
                                            m_oPSDict["LanguageGroup"] = new PSNumber(langGrp);
                                        }
                                        break;
                                    case 0x12:
                                        {
                                            double exp = this.StackRPopDouble();
                                            m_oPSDict["ExpansionFactor"] = new PSNumber(exp);
                                        }
                                        break;
                                    case 0x13:
                                        {
                                            double randSd = this.StackRPopDouble();
                                            m_oPSDict["InitialRandomSeed"] = new PSNumber(randSd);
                                        }
                                        break;
                                    case 0x14:
                                        {
                                            double synBase = this.StackRPopDouble();
                                            m_oPSDict["SyntheticBase"] = new PSNumber(synBase);
                                        }
                                        break;
                                    case 0x15:
                                        {
                                            // Operators 12 21 and 12 22 store string-index text
                                            // under FontInfo.
                                            int post = this.StackRPopInt();
                                            fontInfo["PostScript"] = new PSString(m_oStringIndex.GetString(post));
                                        }
                                        break;
                                    case 0x16:
                                        {
                                            int baseFn = this.StackRPopInt();
                                            fontInfo["BaseFontName"] = new PSString(m_oStringIndex.GetString(baseFn));
                                        }
                                        break;
                                    case 0x1E:
                                        {
                                            // Only this operator sets the CID flag that
                                            // CFFFontDictionary exposes.
                                            m_bContainsCIDOperators = true;

                                            // The operands come in registry, ordering, supplement
                                            // order, so popping from the end yields the supplement
                                            // first and the registry last.
                                            int suppVers = this.StackRPopInt();
                                            int order = this.StackRPopInt();
                                            int reg = this.StackRPopInt();
                                            m_oPSDict["Registry"] = new PSString(m_oStringIndex.GetString(reg));
                                            m_oPSDict["Ordering"] = new PSString(m_oStringIndex.GetString(order));
                                            m_oPSDict["Supplement"] = new PSNumber(suppVers);
                                        }
                                        break;
                                    case 0x1F:
                                        {
                                            double cidfv = this.StackRPopDouble();
                                            m_oPSDict["CIDFontVersion"] = new PSNumber(cidfv);
                                        }
                                        break;
                                    case 0x20:
                                        {
                                            double cidfr = this.StackRPopDouble();
                                            m_oPSDict["CIDFontRevision"] = new PSNumber(cidfr);
                                        }
                                        break;
                                    case 0x21:
                                        {
                                            // The CID numbers from 12 31 to 12 35 are stored as
                                            // plain numbers.
                                            int cidft = this.StackRPopInt();
                                            m_oPSDict["CIDFontType"] = new PSNumber(cidft);
                                        }
                                        break;
                                    case 0x22:
                                        {
                                            int cidCount = this.StackRPopInt();
                                            m_oPSDict["CIDCount"] = new PSNumber(cidCount);
                                        }
                                        break;
                                    case 0x23:
                                        {
                                            int uidb = this.StackRPopInt();
                                            m_oPSDict["UIDBase"] = new PSNumber(uidb);
                                        }
                                        break;
                                    case 0x24:
                                        {
                                            int fda = this.StackRPopInt();
                                            // FDArray and FDSelect keep the raw operand as a
                                            // number, and nothing in this class follows it.
                                            m_oPSDict["FDArray"] = new PSNumber(fda);
                                        }
                                        break;
                                    case 0x25:
                                        {
                                            int fds = this.StackRPopInt();
                                            m_oPSDict["FDSelect"] = new PSNumber(fds);
                                        }
                                        break;
                                    case 0x26:
                                        {
                                            int fontN = this.StackRPopInt();
                                            // The font name is resolved through the string index
                                            // and stored at top level.
                                            PSString fontName = new PSString(m_oStringIndex.GetString(fontN));
                                            m_oPSDict["FontName"] = fontName;
                                        }
                                        break;
                                }
                            }
                            // continue restarts the read loop, which has the same effect as break
                            // here.
                            continue;
                        case 13:
                            {
                                int uID = this.StackRPopInt();
                                m_oPSDict["UniqueID"] = new PSNumber(uID);
                            }
                            break;
                        case 14:
                            // Operator 14 is passed over without popping, like 12 15.
                            continue;
                        case 15:
                            {
                                // Operators 15 to 17 keep their operand as a raw number over the
                                // font defaults.
                                int charset = this.StackRPopInt();
                                m_oPSDict["charset"] = new PSNumber(charset);
                            }
                            break;
                        case 16:
                            {
                                int encoding = this.StackRPopInt();
                                m_oPSDict["Encoding"] = new PSNumber(encoding);
                            }
                            break;
                        case 17:
                            {
                                int cStr = this.StackRPopInt();
                                m_oPSDict["CharStrings"] = new PSNumber(cStr);
                            }
                            break;
                        case 18:
                            {
                                // The last operand becomes len and the one before it becomes
                                // offset, and the array holds [offset, len], so operands 4096 200
                                // stay [4096, 200].
                                int len = this.StackRPopInt();
                                int offset = this.StackRPopInt();
                                PSArray privArr = new PSArray(2);
                                privArr.Add(new PSNumber(offset)); privArr.Add(new PSNumber(len));
                                m_oPSDict["Private"] = privArr;
                            }
                            break;
                        case 19:
                            {
                                // Operators 19 to 21 replace the private defaults of the same
                                // names.
                                int subrs = this.StackRPopInt();
                                m_oPSDict["Subrs"] = new PSNumber(subrs);
                            }
                            break;
                        case 20:
                            {
                                double dw = this.StackRPopDouble();
                                m_oPSDict["defaultWidthX"] = new PSNumber(dw);
                            }
                            break;
                        case 21:
                            {
                                double nw = this.StackRPopDouble();
                                m_oPSDict["nominalWidthX"] = new PSNumber(nw);
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Font-level dictionary: it seeds defaults that any matching operator overwrites, then runs
    /// the shared loop.
    /// </summary>
    class CFFFontDictionary : CFFDictionary
    {
        public CFFFontDictionary(PSInterpreter pInterpreter, String pData, CFFStringIndex pStringIndex)
            : base(pInterpreter, pData, pStringIndex)
        {
        }

        public CFFFontDictionary(PSInterpreter pInterpreter, Stream pStream, CFFStringIndex pStringIndex)
            : base(pInterpreter, pStream, pStringIndex)
        {
        }

        protected override void Parse()
        {
            // m_oPSDict and FontInfo must exist before base.Parse, which reads FontInfo at its
            // start and writes over these defaults.
            m_oPSDict = new PSDictionary();

            PSDictionary info = new PSDictionary();
            m_oPSDict["FontInfo"] = info;
            m_oPSDict["isFixedPitch"] = new PSBool(false);
            m_oPSDict["ItalicAngle"] = new PSNumber(0);
            m_oPSDict["UnderlinePosition"] = new PSNumber(-100);
            m_oPSDict["UnderlineThickness"] = new PSNumber(50);
            m_oPSDict["PaintType"] = new PSNumber(0);
            m_oPSDict["CharstringType"] = new PSNumber(2);
            // The FontBBox default is four zeros, in the same PSProcedure type that operator 5
            // writes.
            PSProcedure fbBox = new PSProcedure(4);
            fbBox.Add(new PSNumber(0));fbBox.Add(new PSNumber(0));fbBox.Add(new PSNumber(0));fbBox.Add(new PSNumber(0));
            m_oPSDict["FontBBox"] = fbBox;
            m_oPSDict["StrokeWidth"] = new PSNumber(0);
            m_oPSDict["charset"] = new PSNumber(0);
            m_oPSDict["Encoding"] = new PSNumber(0);

            base.Parse();
        }

        /// <summary>
        /// True when an ROS operator was decoded during construction.
        /// </summary>
        internal bool ContainsCIDOperators
        {
            get
            {
                return m_bContainsCIDOperators;
            }
        }
    }
}
