/*
 * Executes TrueType bytecode (the font program, the control value program and per-glyph
 * instructions) against a value stack, a storage area, the font's CVT table and the glyph's point
 * zones. A static table maps each accepted opcode byte to an InstructionItem, and Execute reads
 * bytes one at a time and dispatches on that item through one large switch. FindNextInstruction
 * steps over bytes during IF, ELSE and FDEF scans, and Call re-enters Execute for defined
 * functions. Run picks the graphics state for each program: Prep's final state becomes the default
 * that each Glyf run clones. GlyphGraphicsState holds vectors, zone pointers and reference points,
 * and F2Dot14Vector does the projection, measure and move arithmetic on points.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Fonts.TrueType.Table.Instructions
{
    internal class Interpreter
    {
        #region Lookup Tables
        
        /// <summary>
        /// Maps an opcode byte to its instruction descriptor and is filled once by the static
        /// constructor. A ranged instruction stores the same InstructionItem under each code in its
        /// range, so lookups for 0xB0 through 0xB7 all return the one PUSHB item.
        /// </summary>
        private static Dictionary<int, InstructionItem> INSTRUCTION_LOOKUP = new Dictionary<int, InstructionItem>();
                
        /// <summary>
        /// Instruction identities. The numeric enum values are not opcodes; opcode bytes are bound
        /// to members only in the static constructor, and Execute uses the members only in its
        /// switch and in ToString.
        /// </summary>
        private enum InstructionEnu
        {
            NPUSHB,
            NPUSHW,
            PUSHB,
            PUSHW,
            RS,
            WS,
            WCVTP,
            WCVTF,
            RCVT,
            SVTCA,
            SPVTCA,
            SFVTCA,
            SPVTL,
            SFVTL,
            SFVTPV,
            SDPVTL,
            SPVFS,
            SFVFS,
            GPV,
            GFV,
            SRP0,
            SRP1,
            SRP2,
            SZP0,
            SZP1,
            SZP2,
            SZPS,
            RTHG,
            RTG,
            RTDG,
            RDTG,
            RUTG,
            ROFF,
            SROUND,
            S45ROUND,
            INSTCTRL,
            SLOOP,
            SMD,
            SCANCTRL,
            SCANTYPE,
            SCVTCI,
            SSWCI,
            SSW,
            FLIPON,
            FLIPOFF,
            SANGW,
            SDB,
            SDS,
            GC,
            SCFS,
            MD,
            MPPEM,
            MPS,
            FLIPRGON,
            FLIPRGOFF,
            FLIPPT,
            SHC,
            SHZ,
            SHPIX,
            SHP,
            MSIRP,
            MDAP,
            MIAP,
            MDRP,
            MIRP,
            ALIGNRP,
            AA,
            ISECT,
            ALIGNPTS,
            IP,
            UTP,
            IUP,
            DELTAP1,
            DELTAP2,
            DELTAP3,
            DELTAC1,
            DELTAC2,
            DELTAC3,
            DUP,
            POP,
            CLEAR,
            SWAP,
            DEPTH,
            CINDEX,
            MINDEX,
            ROLL,
            LT,
            LTEQ,
            GT,
            GTEQ,
            EQ,
            NEQ,
            ODD,
            EVEN,
            AND,
            OR,
            NOT,
            IF,
            EIF,
            ELSE,
            JMPR,
            JROT,
            JROF,
            ADD,
            SUB,
            DIV,
            MUL,
            ABS,
            NEG,
            FLOOR,
            CEILING,
            MAX,
            MIN,
            ROUND,
            NROUND,
            FDEF,
            ENDF,
            CALL,
            LOOPCALL,
            IDEF,
            DEBUG,
            GETINFO
        }

        /// <summary>
        /// Describes one instruction: its enum identity, the inclusive opcode range it covers, and
        /// how many low opcode bits carry flags. For MDRP the range 0xC0..0xDF is 32 codes, which
        /// matches its 5 flag bits (2^5 = 32).
        /// </summary>
        private class InstructionItem
        {
            private InstructionEnu m_eInstruction;
            private int m_iOpCodeRangeBegin;
            private int m_iOpCodeRangeEnd;
            private int m_iOpCodeFlagCount;

            public InstructionItem(InstructionEnu pInstruction, int pRangeBegin, int pRangeEnd, int pFlagCount)
            {
                m_eInstruction = pInstruction;
                m_iOpCodeRangeBegin = pRangeBegin;
                m_iOpCodeRangeEnd = pRangeEnd;
                m_iOpCodeFlagCount = pFlagCount;
            }

            public InstructionEnu Instruction
            {
                get
                {
                    return m_eInstruction;
                }
            }

            /// <summary>
            /// Returns the enum name, which UnimplementedInstruction puts in its debug message.
            /// </summary>
            public override string ToString()
            {
                return m_eInstruction.ToString();
            }
        }
        
        /// <summary>
        /// Registers a single-opcode instruction with no flag bits.
        /// </summary>
        private static void BuildInstructionItem(InstructionEnu pInstruction, int pOpCode)
        {
            BuildInstructionItem(pInstruction, pOpCode, pOpCode, 0);
        }
        
        /// <summary>
        /// Adds the descriptor under every code from pRangeBegin to pRangeEnd inclusive.
        /// Dictionary.Add throws on a code that is already present, so two registrations with
        /// overlapping ranges would make the static constructor fail and leave the Interpreter type
        /// unusable.
        /// </summary>
        private static void BuildInstructionItem(InstructionEnu pInstruction, int pRangeBegin, int pRangeEnd, int pFlagCount)
        {
            InstructionItem instructionItem = new InstructionItem(pInstruction, pRangeBegin, pRangeEnd, pFlagCount);
            
            for (int i = pRangeBegin; i <= pRangeEnd; i++)
            {
                INSTRUCTION_LOOKUP.Add(i, instructionItem);
            }
        }

        #endregion

        /// <summary>
        /// Builds the opcode table before any Interpreter is used. Execute and LookupInstruction
        /// reject any byte not registered here by throwing an exception.
        /// </summary>
        static Interpreter()
        {
            BuildInstructionItem(InstructionEnu.NPUSHB, 0x40);
            BuildInstructionItem(InstructionEnu.NPUSHW, 0x41);
            // PUSHB and PUSHW each take eight consecutive codes. The low 3 bits of the code give
            // the number of inline values minus one, and both Execute and FindNextInstruction
            // decode them.
            BuildInstructionItem(InstructionEnu.PUSHB, 0xB0, 0xB7, 3);
            BuildInstructionItem(InstructionEnu.PUSHW, 0xB8, 0xBF, 3);
            BuildInstructionItem(InstructionEnu.RS, 0x43);
            BuildInstructionItem(InstructionEnu.WS, 0x42);
            BuildInstructionItem(InstructionEnu.WCVTP, 0x44);
            BuildInstructionItem(InstructionEnu.WCVTF, 0x70);
            BuildInstructionItem(InstructionEnu.RCVT, 0x45);
            // Pairs like this one use bit 0 of the opcode as their flag, and Execute tests (code &
            // 1) to read it. In SVTCA, for example, bit 0 set picks the x axis.
            BuildInstructionItem(InstructionEnu.SVTCA, 0x00, 0x01, 1);
            BuildInstructionItem(InstructionEnu.SPVTCA, 0x02, 0x03, 1);
            BuildInstructionItem(InstructionEnu.SFVTCA, 0x04, 0x05, 1);
            BuildInstructionItem(InstructionEnu.SPVTL, 0x06, 0x07, 1);
            BuildInstructionItem(InstructionEnu.SFVTL, 0x08, 0x09, 1);
            BuildInstructionItem(InstructionEnu.SFVTPV, 0x0E);
            BuildInstructionItem(InstructionEnu.SDPVTL, 0x86, 0x87, 1);
            BuildInstructionItem(InstructionEnu.SPVFS, 0x0A);
            BuildInstructionItem(InstructionEnu.SFVFS, 0x0B);
            BuildInstructionItem(InstructionEnu.GPV, 0x0C);
            BuildInstructionItem(InstructionEnu.GFV, 0x0D);
            BuildInstructionItem(InstructionEnu.SRP0, 0x10);
            BuildInstructionItem(InstructionEnu.SRP1, 0x11);
            BuildInstructionItem(InstructionEnu.SRP2, 0x12);
            BuildInstructionItem(InstructionEnu.SZP0, 0x13);
            BuildInstructionItem(InstructionEnu.SZP1, 0x14);
            BuildInstructionItem(InstructionEnu.SZP2, 0x15);
            BuildInstructionItem(InstructionEnu.SZPS, 0x16);
            BuildInstructionItem(InstructionEnu.RTHG, 0x19);
            BuildInstructionItem(InstructionEnu.RTG, 0x18);
            BuildInstructionItem(InstructionEnu.RTDG, 0x3D);
            BuildInstructionItem(InstructionEnu.RDTG, 0x7D);
            BuildInstructionItem(InstructionEnu.RUTG, 0x7C);
            BuildInstructionItem(InstructionEnu.ROFF, 0x7A);
            BuildInstructionItem(InstructionEnu.SROUND, 0x76);
            BuildInstructionItem(InstructionEnu.S45ROUND, 0x77);
            BuildInstructionItem(InstructionEnu.INSTCTRL, 0x8E);
            BuildInstructionItem(InstructionEnu.SLOOP, 0x17);
            BuildInstructionItem(InstructionEnu.SMD, 0x1A);
            BuildInstructionItem(InstructionEnu.SCANCTRL, 0x85);
            BuildInstructionItem(InstructionEnu.SCANTYPE, 0x8D);
            BuildInstructionItem(InstructionEnu.SCVTCI, 0x1D);
            BuildInstructionItem(InstructionEnu.SSWCI, 0x1E);
            BuildInstructionItem(InstructionEnu.SSW, 0x1F);
            BuildInstructionItem(InstructionEnu.FLIPON, 0x4D);
            BuildInstructionItem(InstructionEnu.FLIPOFF, 0x4E);
            BuildInstructionItem(InstructionEnu.SANGW, 0x7E);
            BuildInstructionItem(InstructionEnu.SDB, 0x5E);
            BuildInstructionItem(InstructionEnu.SDS, 0x5F);
            BuildInstructionItem(InstructionEnu.GC, 0x46, 0x47, 1);
            BuildInstructionItem(InstructionEnu.SCFS, 0x48);
            BuildInstructionItem(InstructionEnu.MD, 0x49, 0x4A, 1);
            BuildInstructionItem(InstructionEnu.MPPEM, 0x4B);
            BuildInstructionItem(InstructionEnu.MPS, 0x4C);
            BuildInstructionItem(InstructionEnu.FLIPRGON, 0x81);
            BuildInstructionItem(InstructionEnu.FLIPRGOFF, 0x82);
            BuildInstructionItem(InstructionEnu.FLIPPT, 0x80);
            BuildInstructionItem(InstructionEnu.SHC, 0x34, 0x35, 1);
            BuildInstructionItem(InstructionEnu.SHZ, 0x36, 0x37, 1);
            BuildInstructionItem(InstructionEnu.SHPIX, 0x38);
            BuildInstructionItem(InstructionEnu.SHP, 0x32, 0x33, 1);
            BuildInstructionItem(InstructionEnu.MSIRP, 0x3A, 0x3B, 1);
            BuildInstructionItem(InstructionEnu.MDAP, 0x2E, 0x2F, 1);
            BuildInstructionItem(InstructionEnu.MIAP, 0x3E, 0x3F, 1);
            // MDRP and MIRP span 32 codes each. Of their 5 flag bits, Execute inspects only 0x10,
            // which decides whether the moved point becomes rp0.
            BuildInstructionItem(InstructionEnu.MDRP, 0xC0, 0xDF, 5);
            BuildInstructionItem(InstructionEnu.MIRP, 0xE0, 0xFF, 5);
            BuildInstructionItem(InstructionEnu.ALIGNRP, 0x3C);
            BuildInstructionItem(InstructionEnu.AA, 0x7F);
            BuildInstructionItem(InstructionEnu.ISECT, 0x0F);
            BuildInstructionItem(InstructionEnu.ALIGNPTS, 0x27);
            BuildInstructionItem(InstructionEnu.IP, 0x39);
            BuildInstructionItem(InstructionEnu.UTP, 0x29);
            BuildInstructionItem(InstructionEnu.IUP, 0x30, 0x31, 1);
            BuildInstructionItem(InstructionEnu.DELTAP1, 0x5D);
            BuildInstructionItem(InstructionEnu.DELTAP2, 0x71);
            BuildInstructionItem(InstructionEnu.DELTAP3, 0x72);
            BuildInstructionItem(InstructionEnu.DELTAC1, 0x73);
            BuildInstructionItem(InstructionEnu.DELTAC2, 0x74);
            BuildInstructionItem(InstructionEnu.DELTAC3, 0x75);
            BuildInstructionItem(InstructionEnu.DUP, 0x20);
            BuildInstructionItem(InstructionEnu.POP, 0x21);
            BuildInstructionItem(InstructionEnu.CLEAR, 0x22);
            BuildInstructionItem(InstructionEnu.SWAP, 0x23);
            BuildInstructionItem(InstructionEnu.DEPTH, 0x24);
            BuildInstructionItem(InstructionEnu.CINDEX, 0x25);
            BuildInstructionItem(InstructionEnu.MINDEX, 0x26);
            BuildInstructionItem(InstructionEnu.ROLL, 0x8A);
            BuildInstructionItem(InstructionEnu.LT, 0x50);
            BuildInstructionItem(InstructionEnu.LTEQ, 0x51);
            BuildInstructionItem(InstructionEnu.GT, 0x52);
            BuildInstructionItem(InstructionEnu.GTEQ, 0x53);
            BuildInstructionItem(InstructionEnu.EQ, 0x54);
            BuildInstructionItem(InstructionEnu.NEQ, 0x55);
            BuildInstructionItem(InstructionEnu.ODD, 0x56);
            BuildInstructionItem(InstructionEnu.EVEN, 0x57);
            BuildInstructionItem(InstructionEnu.AND, 0x5A);
            BuildInstructionItem(InstructionEnu.OR, 0x5B);
            BuildInstructionItem(InstructionEnu.NOT, 0x5C);
            BuildInstructionItem(InstructionEnu.IF, 0x58);
            BuildInstructionItem(InstructionEnu.EIF, 0x59);
            BuildInstructionItem(InstructionEnu.ELSE, 0x1B);
            BuildInstructionItem(InstructionEnu.JMPR, 0x1C);
            BuildInstructionItem(InstructionEnu.JROT, 0x78);
            BuildInstructionItem(InstructionEnu.JROF, 0x79);
            BuildInstructionItem(InstructionEnu.ADD, 0x60);
            BuildInstructionItem(InstructionEnu.SUB, 0x61);
            BuildInstructionItem(InstructionEnu.DIV, 0x62);
            BuildInstructionItem(InstructionEnu.MUL, 0x63);
            BuildInstructionItem(InstructionEnu.ABS, 0x64);
            BuildInstructionItem(InstructionEnu.NEG, 0x65);
            BuildInstructionItem(InstructionEnu.FLOOR, 0x66);
            BuildInstructionItem(InstructionEnu.CEILING, 0x67);
            BuildInstructionItem(InstructionEnu.MAX, 0x8B);
            BuildInstructionItem(InstructionEnu.MIN, 0x8C);
            // ROUND and NROUND use the low 2 bits as flags, giving four codes each.
            BuildInstructionItem(InstructionEnu.ROUND, 0x68, 0x6B, 2);
            BuildInstructionItem(InstructionEnu.NROUND, 0x6C, 0x6F, 2);
            BuildInstructionItem(InstructionEnu.FDEF, 0x2C);
            BuildInstructionItem(InstructionEnu.ENDF, 0x2D);
            BuildInstructionItem(InstructionEnu.CALL, 0x2B);
            BuildInstructionItem(InstructionEnu.LOOPCALL, 0x2A);
            BuildInstructionItem(InstructionEnu.IDEF, 0x89);
            BuildInstructionItem(InstructionEnu.DEBUG, 0x4F);
            BuildInstructionItem(InstructionEnu.GETINFO, 0x88);
        }
        
        #region Instance Members

        /// <summary>
        /// Supplies the zone and twilight point counts, the CVT table, the function definitions,
        /// and the size values that MPPEM and MPS push.
        /// </summary>
        private TTFont m_oFont;

        /// <summary>
        /// Storage area for RS and WS, keyed by address. Run never clears it, so values written by
        /// the font program or prep stay visible to later glyph runs; an address never written
        /// reads as 0.
        /// </summary>
        private Dictionary<uint, uint> m_oMemoryStore;

        /// <summary>
        /// Value stack whose top is the list's Last node. Run clears it at the start of each
        /// program, and a called function shares it with its caller.
        /// </summary>
        private LinkedList<uint> m_oStack;

        /// <summary>
        /// State that the current program reads and writes; for glyph runs it is a fresh clone of
        /// the default state.
        /// </summary>
        private GlyphGraphicsState m_oGraphicsState;

        /// <summary>
        /// State that each glyph run starts from; Run replaces it with a clone of the current state
        /// once a Prep run finishes.
        /// </summary>
        private GlyphGraphicsState m_oDefaultGraphicsState;

        /// <summary>
        /// Points of the glyph zone for the current Glyf run; set to null while Fpgm or Prep runs.
        /// </summary>
        private GlyfData m_oGlyfData;

        /// <summary>
        /// Twilight zone, created only when the font reports more than one zone and otherwise null.
        /// Any zone pointer value other than 1 selects it.
        /// </summary>
        private GlyfData m_oGlyfDataTwilight;

        /// <summary>
        /// Set when a non-glyph program stops early; once it is set, every later Run returns at
        /// once.
        /// </summary>
        private bool m_bAborted;

        /// <summary>
        /// Numbers of the functions currently executing. Call uses it to refuse a call to a
        /// function already on the call chain.
        /// </summary>
        private HashSet<int> m_oActiveFunctions;

        #endregion

        /// <summary>
        /// Creates the per-font interpreter. The current and default graphics states start as the
        /// same object, so changes made by the font program also land in the default until a Prep
        /// or Glyf run replaces one of them with a clone.
        /// </summary>
        public Interpreter(TTFont pFont)
        {
            FontUtil.DebugMessage("TrueType", "Interpreter Loaded");

            m_oFont = pFont;

            m_oStack = new LinkedList<uint>();

            m_oMemoryStore = new Dictionary<uint, uint>();

            m_oActiveFunctions = new HashSet<int>();

            m_oGraphicsState = new GlyphGraphicsState();

            m_oDefaultGraphicsState = m_oGraphicsState;

            m_oGlyfData = null;

            // Sizes the twilight GlyfData from the font's twilight point count, cast to int.
            if (m_oFont.MaxZones > 1)
            {
                m_oGlyfDataTwilight = new GlyfData((int)m_oFont.MaxTwilightPoints);
            }

            m_bAborted = false;
        }
        
        /// <summary>
        /// Runs the whole buffer with no glyph data passed.
        /// </summary>
        public void Run(byte[] pBuffer, ProgramEnum pProgram)
        {
            Run(pBuffer, pBuffer.Length, pProgram, null);
        }

        /// <summary>
        /// Runs with no glyph data and stops once pLength bytes of the buffer have been consumed.
        /// </summary>
        public void Run(byte[] pBuffer, int pLength, ProgramEnum pProgram)
        {
            Run(pBuffer, pLength, pProgram, null);
        }
        
        /// <summary>
        /// Executes one program. A Glyf run starts from a clone of the default state and calls
        /// BurnNew on the glyph data only if Execute returns true; a failed glyph run is dropped
        /// without aborting the font. A Prep run always saves its final state as the new default,
        /// even on failure, and a false result from Fpgm or Prep sets m_bAborted so nothing runs
        /// again on this interpreter. Exceptions thrown inside Execute are not caught here and
        /// reach the caller.
        /// </summary>
        public void Run(byte[] pBuffer, int pLength, ProgramEnum pProgram, GlyfData pGlyfData)
        {
            if (m_bAborted) return;

            // Each program starts with an empty stack, while storage and the CVT table keep their
            // contents.
            m_oStack.Clear();

            if (pProgram == ProgramEnum.Glyf)
            {
                // Cloning stops glyph runs from changing the default state, so every glyph starts
                // from the same prep result.
                m_oGraphicsState = m_oDefaultGraphicsState.Clone();
                m_oGlyfData = pGlyfData;
            }
            else
            {
                m_oGlyfData = null;
            }
            
            // The stream starts at offset 0 of the buffer, so the position that Execute compares
            // with pLength equals the number of bytes consumed.
            MemoryStream memoryStream = new MemoryStream(pBuffer);

            TTReadStream readStream = new TTReadStream(memoryStream);

            bool succeded = Execute(readStream, pLength);

            if (pProgram == ProgramEnum.Glyf)
            {
                if (succeded)
                {
                    // Reached only after a glyph run whose Execute returned true.
                    m_oGlyfData.BurnNew();
                }

                return;
            }

            if (pProgram == ProgramEnum.Prep)
            {
                // The default is saved before the success check, so a Prep run that stopped early
                // still becomes the default state.
                m_oDefaultGraphicsState = m_oGraphicsState.Clone();
            }

            if (!succeded)
            {
                // Exception occured executing instructions, this probably means the font tables are corrupted
                // and any subsequent glyph instructions that are run are likely to be invalid, because of this 
                // we just bail out now and won't run any more instructions for this font.
                m_bAborted = true;
                return;
            }
        }

        /// <summary>
        /// Returns the descriptor for a byte and throws for a byte not in the table.
        /// FindNextInstruction uses this, so an unknown byte met during an IF, ELSE or FDEF scan
        /// also throws.
        /// </summary>
        private static InstructionItem LookupInstruction(int pOpCode)
        {
            InstructionItem instructionItem = null;

            if (INSTRUCTION_LOOKUP.TryGetValue(pOpCode, out instructionItem))
            {
                return instructionItem;
            }
            else
            {
                throw new Exception("Invalid TrueType Instruction: " + pOpCode);
            }
        }
        
        /// <summary>
        /// Runs function pFunction pIterations times. The stream position is saved first and
        /// restored in finally, so the caller's Execute resumes right after its CALL or LOOPCALL
        /// even when the function throws. The function number stays in m_oActiveFunctions for the
        /// duration of the call. Returns false for an undefined function, a function already
        /// executing (direct or indirect recursion), or a body whose Execute returned false; with
        /// pIterations of 0 or less the body never runs and the result is true.
        /// </summary>
        private bool Call(int pFunction, int pIterations)
        {
            if (pIterations > 1)
            {
                FontUtil.DebugMessage("TrueType", "LOOPCALL");
            }

            TTFont.TTFunction func = m_oFont.FindFunction(pFunction);

            if (func != null)
            {
                // HashSet.Add returns false when the number is already present, which here means
                // the function is already on the call chain.
                if (!m_oActiveFunctions.Add(pFunction))
                {
                    FontUtil.DebugMessage("TrueType", "Recursive Function: " + pFunction);

                    return false;
                }

                TTReadStream readStream = func.Stream;
                
                long currentPosition = readStream.Position;
                
                try
                {
                    for (int i = 0; i < pIterations; i++)
                    {
                        // Each iteration restarts at the function's start offset, and Execute
                        // stops once the position reaches func.End.
                        readStream.Position = func.Start;
                        
                        if (!Execute(readStream, func.End))
                        {
                            // Exception occured processing function instructions, again bail out now and don't run any more instructions.
                            return false;
                        }

                    }
                }
                finally
                {
                    readStream.Position = currentPosition;
                    m_oActiveFunctions.Remove(pFunction);
                }
            }
            else
            {
                FontUtil.DebugMessage("TrueType", "Invalid Function: " + pFunction);

                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Writes a storage slot, replacing any earlier value at that address.
        /// </summary>
        private void Poke(uint pAddress, uint pValue)
        {
            m_oMemoryStore[pAddress] = pValue;
        }

        /// <summary>
        /// Reads a storage slot; an address never written yields 0.
        /// </summary>
        private uint Peek(uint pAddress)
        {
            uint val;

            if (m_oMemoryStore.TryGetValue(pAddress, out val))
            {
                return val;
            }
            
            return 0x00000000;
        }
        
        /// <summary>
        /// Pushes onto the top of the stack, which is the list's last node.
        /// </summary>
        private void Push(uint pVal)
        {
            m_oStack.AddLast(pVal);
        }

        /// <summary>
        /// Removes and returns the top value. On an empty stack Last is null, so this throws a
        /// NullReferenceException that ends the run.
        /// </summary>
        private uint Pop()
        {
            uint val = m_oStack.Last.Value;
            m_oStack.RemoveLast();
            return val;
        }
        
        /// <summary>
        /// Zone selected by zone pointer 0: the glyph zone when Gep0 is 1, and the twilight zone
        /// for any other value, including 0.
        /// </summary>
        private GlyfData Zp0
        {
            get
            {
                if (m_oGraphicsState.Gep0 == 1)
                {
                    return m_oGlyfData;
                }
                else
                {
                    return m_oGlyfDataTwilight;
                }
            }
        }

        /// <summary>
        /// Same selection rule as Zp0, driven by Gep1.
        /// </summary>
        private GlyfData Zp1
        {
            get
            {
                if (m_oGraphicsState.Gep1 == 1)
                {
                    return m_oGlyfData;
                }
                else
                {
                    return m_oGlyfDataTwilight;
                }
            }
        }

        /// <summary>
        /// Same selection rule, driven by Gep2; IUP, GC, SCFS and IP work on this zone.
        /// </summary>
        private GlyfData Zp2
        {
            get
            {
                if (m_oGraphicsState.Gep2 == 1)
                {
                    return m_oGlyfData;
                }
                else
                {
                    return m_oGlyfDataTwilight;
                }
            }
        }

        /// <summary>
        /// Logs the instruction's name and returns false, which ends the current Execute; callers
        /// treat false as a failed program.
        /// </summary>
        private bool UnimplementedInstruction(InstructionItem pInstruction)
        {
            FontUtil.DebugMessage("TrueType", "Unimplemented: " + pInstruction.ToString());

            // Instruction was not implemented so exit processing.
            return false;
        }
        
        /// <summary>
        /// Interprets instructions from the current stream position until the stream ends or its
        /// position reaches pLength, which is an absolute offset (func.End for functions). Returns
        /// true when the range is used up, and false when an unimplemented instruction or a failed
        /// call stops it early; an unknown opcode throws instead. The locals declared here are
        /// scratch values reused by many cases.
        /// </summary>
        private bool Execute(TTReadStream pReadStream, int pLength)
        {
            int n = 0, count = 0;

            int arg1 = 0;
            int arg2 = 0;
            uint uarg1 = 0;
            uint uarg2 = 0;
            uint addr = 0;
            uint index = 0;
            int cvtVal = -1;
            uint rand0 = 0, rand1 = 0, rand2 = 0;

            int code;

            LinkedListNode<uint> link = null;
            
            // Both tests are needed: pLength bounds a function body inside a larger stream, and
            // EOF stops reading at the end of the data.
            while (!pReadStream.EOF && pReadStream.Position < pLength)
            {
                code = pReadStream.ReadUByte();

                InstructionItem instructionItem;

                if (!INSTRUCTION_LOOKUP.TryGetValue(code, out instructionItem))
                {
                    // Unlike an unimplemented instruction, an unregistered byte throws rather than
                    // returning false.
                    throw new Exception("Invalid TrueType Instruction: " + code);
                }

                // EIF and ENDF have no case, so meeting one during execution does nothing and the
                // loop moves on to the next byte.
                switch (instructionItem.Instruction)
                {

                    // PUSH
                    case InstructionEnu.NPUSHB:

                        // The count byte follows the opcode, and that many single bytes follow it;
                        // each is pushed zero-extended.
                        count = pReadStream.ReadUByte();

                        for (n = 0; n < count; n++)
                        {
                            Push(pReadStream.ReadUByte());
                        }

                        break;

                    case InstructionEnu.NPUSHW:

                        count = pReadStream.ReadUByte();

                        for (n = 0; n < count; n++)
                        {
                            // Each word is read as a signed 16-bit value, and the uint cast keeps
                            // its sign in the upper bits, so -1 goes on the stack as 0xFFFFFFFF.
                            Push((uint)pReadStream.ReadShort());
                        }

                        break;

                    case InstructionEnu.PUSHB:

                        // The three masked terms add up to the low 3 bits of the opcode; for 0xB2
                        // they give 0 + 2 + 0 + 1 = 3 bytes to push.
                        count = (code & 0x01) + (code & 0x02) + (code & 0x04) + 1;

                        for (n = 0; n < count; n++)
                        {
                            Push(pReadStream.ReadUByte());
                        }

                        break;

                    case InstructionEnu.PUSHW:

                        // Same decoding as PUSHB, but each value is a signed word; 0xBF pushes 8
                        // words.
                        count = (code & 0x01) + (code & 0x02) + (code & 0x04) + 1;

                        for (n = 0; n < count; n++)
                        {
                            Push((uint)pReadStream.ReadShort());
                        }

                        break;

                    // RAM
                    case InstructionEnu.RS:

                        // Replaces the address on top of the stack with the storage value at that
                        // address.
                        addr = Pop();
                        uarg1 = Peek(addr);
                        Push(uarg1);

                        break;

                    case InstructionEnu.WS:

                        // The value is on top and the address beneath it.
                        uarg1 = Pop();
                        addr = Pop();
                        Poke(addr, uarg1);

                        break;

                    // CVT
                    case InstructionEnu.WCVTP:

                        // The value is on top and the CVT index beneath it; the value is stored as
                        // a 26.6 pixel quantity.
                        cvtVal = (int)Pop();
                        addr = Pop();
                        m_oFont.CvtTable.SetF26Dot6((int)addr, cvtVal);

                        break;

                    case InstructionEnu.WCVTF:

                        // The value is on top and the index beneath it. The value is cut to 16
                        // bits and passed as font units, and the CVT table handles any conversion.
                        uarg1 = Pop();
                        addr = Pop();
                        m_oFont.CvtTable.SetFUnit((int)addr, (short)uarg1);

                        break;

                    case InstructionEnu.RCVT:

                        // Pushes the CVT value at the popped index, keeping its sign through the
                        // casts.
                        addr = Pop();
                        cvtVal = m_oFont.CvtTable.GetVal((int)addr);
                        Push((uint)cvtVal);

                        break;

                    case InstructionEnu.SVTCA:

                        // Bit 0 set selects the x axis for both vectors and bit 0 clear selects
                        // the y axis. Each read of VectorXAxis or VectorYAxis builds a new vector,
                        // so the two vectors are separate instances.
                        if ((code & 1) == 1)
                        {
                            // Through the setter, assigning the projection vector also overwrites
                            // the dual projection vector with the same object.
                            m_oGraphicsState.ProjectionVector = VectorXAxis;
                            m_oGraphicsState.FreedomVector = VectorXAxis;
                        }
                        else
                        {
                            m_oGraphicsState.ProjectionVector = VectorYAxis;
                            m_oGraphicsState.FreedomVector = VectorYAxis;
                        }

                        break;

                    case InstructionEnu.SPVTCA:

                        if ((code & 1) == 1)
                        {
                            m_oGraphicsState.ProjectionVector = VectorXAxis;
                        }
                        else
                        {
                            m_oGraphicsState.ProjectionVector = VectorYAxis;
                        }

                        break;

                    case InstructionEnu.SFVTCA:

                        if ((code & 1) == 1)
                        {
                            m_oGraphicsState.FreedomVector = VectorXAxis;
                        }
                        else
                        {
                            m_oGraphicsState.FreedomVector = VectorYAxis;
                        }

                        break;

                    case InstructionEnu.SPVTL:

                        // The first pop is a point in zone pointer 2 and the second a point in
                        // zone pointer 1. The vector runs from the first point to the second and
                        // is normalised to unit length.
                        arg1 = (int)Pop();
                        arg2 = (int)Pop();

                        int p1x = Zp2.GetXCoord(arg1);
                        int p1y = Zp2.GetYCoord(arg1);
                        int p2x = Zp1.GetXCoord(arg2);
                        int p2y = Zp1.GetYCoord(arg2);

                        // With bit 0 set, CreateFromPoint turns the unit vector a quarter turn,
                        // from (x, y) to (-y, x).
                        m_oGraphicsState.ProjectionVector = F2Dot14Vector.CreateFromPoint(p2x - p1x, p2y - p1y, (code & 1) == 1);

                        break;

                    case InstructionEnu.SFVTL:

                        arg1 = (int)Pop();
                        arg2 = (int)Pop();

                        int i1x = Zp2.GetXCoord(arg1);
                        int i1y = Zp2.GetYCoord(arg1);
                        int i2x = Zp1.GetXCoord(arg2);
                        int i2y = Zp1.GetYCoord(arg2);
                        
                        m_oGraphicsState.FreedomVector = F2Dot14Vector.CreateFromPoint(i2x - i1x, i2y - i1y, (code & 1) == 1);

                        break;

                    case InstructionEnu.SFVTPV:

                        // Assigns a copy, so later changes to the projection vector do not carry
                        // over to the freedom vector.
                        m_oGraphicsState.FreedomVector = m_oGraphicsState.ProjectionVector.Clone();

                        break;

                    case InstructionEnu.SDPVTL:

                        arg1 = (int)Pop();
                        arg2 = (int)Pop();

                        int i3x = Zp2.GetXCoord(arg1);
                        int i3y = Zp2.GetYCoord(arg1);
                        int i4x = Zp1.GetXCoord(arg2);
                        int i4y = Zp1.GetYCoord(arg2);

                        // The dual vector is built from the points' current coordinates. The
                        // projection vector then gets a copy of it, and the setter makes the dual
                        // vector that same copy.
                        m_oGraphicsState.DualProjectionVector = F2Dot14Vector.CreateFromPoint(i4x - i3x, i4y - i3y, (code & 1) == 1);
                        m_oGraphicsState.ProjectionVector = m_oGraphicsState.DualProjectionVector.Clone();

                        break;

                    case InstructionEnu.SPVFS:

                        uarg2 = Pop();
                        // The y component is on top and x beneath it; the F2Dot14Vector
                        // constructor keeps only the low 16 bits of each, read as signed.
                        uarg1 = Pop();

                        m_oGraphicsState.ProjectionVector = new F2Dot14Vector((int)uarg1, (int)uarg2);

                        break;

                    case InstructionEnu.SFVFS:

                        uarg2 = Pop();
                        uarg1 = Pop();

                        m_oGraphicsState.FreedomVector = new F2Dot14Vector((int)uarg1, (int)uarg2);

                        break;

                    case InstructionEnu.GPV:

                        // x is pushed first, so y ends up on top; both components are pushed
                        // sign-extended.
                        Push(m_oGraphicsState.ProjectionVector.X);
                        Push(m_oGraphicsState.ProjectionVector.Y);

                        break;

                    case InstructionEnu.GFV:

                        Push(m_oGraphicsState.FreedomVector.X);
                        Push(m_oGraphicsState.FreedomVector.Y);

                        break;

                    case InstructionEnu.SRP0:

                        // Reference point numbers are used as point indices into whichever zone a
                        // later instruction pairs them with.
                        m_oGraphicsState.Rp0 = (int)Pop();

                        break;

                    case InstructionEnu.SRP1:

                        m_oGraphicsState.Rp1 = (int)Pop();

                        break;

                    case InstructionEnu.SRP2:

                        m_oGraphicsState.Rp2 = (int)Pop();

                        break;

                    case InstructionEnu.SZP0:

                        // Zone pointer values are stored as popped. In Zp0 to Zp2 only the value 1
                        // selects the glyph zone, and any other value selects twilight.
                        arg1 = (int)Pop();
                        m_oGraphicsState.Gep0 = arg1;
                        
                        break;

                    case InstructionEnu.SZP1:

                        arg1 = (int)Pop();
                        m_oGraphicsState.Gep1 = arg1;

                        break;
                        
                    case InstructionEnu.SZP2:

                        arg1 = (int)Pop();
                        m_oGraphicsState.Gep2 = arg1;

                        break;

                    case InstructionEnu.SZPS:

                        // One popped value sets all three zone pointers.
                        arg1 = (int)Pop();

                        m_oGraphicsState.Gep0 = arg1;
                        m_oGraphicsState.Gep1 = arg1;
                        m_oGraphicsState.Gep2 = arg1;

                        break;

                    case InstructionEnu.SROUND:
                    case InstructionEnu.S45ROUND:
                        // These cases only consume their operand so the stack stays balanced for
                        // later instructions; the rounding state is left as it was.
                        Pop();
                        break;

                    case InstructionEnu.INSTCTRL:
                        // INSTCTRL takes two operands, both discarded.
                        Pop();
                        Pop();
                        break;

                    case InstructionEnu.SLOOP:

                        // SLOOP stops the program as unimplemented.
                        return UnimplementedInstruction(instructionItem);

                    case InstructionEnu.SMD:
                    case InstructionEnu.SCANCTRL:
                    case InstructionEnu.SCANTYPE:
                    case InstructionEnu.SCVTCI:
                    case InstructionEnu.SSWCI:
                    case InstructionEnu.SSW:
                        // Each of these takes one operand and discards it.
                        Pop();
                        break;
                    

                    case InstructionEnu.FLIPON:

                        // AutoFlip decides whether MIRP may reverse the sign of its CVT distance.
                        m_oGraphicsState.AutoFlip = true;

                        break;

                    case InstructionEnu.FLIPOFF:

                        m_oGraphicsState.AutoFlip = false;

                        break;

                    case InstructionEnu.SANGW:
                    case InstructionEnu.SDB:
                    case InstructionEnu.SDS:

                        Pop();

                        break;

                    case InstructionEnu.GC:

                        // Pushes the projection of the popped point in zone pointer 2. With bit 0
                        // set, the point's original coordinates are projected on the dual vector
                        // instead of its current ones.
                        uarg1 = Pop();
                        Push((uint)F2Dot14Vector.Project(m_oGraphicsState, Zp2, uarg1, (code & 1) == 1));

                        break;

                    case InstructionEnu.SCFS:

                        cvtVal = (int)Pop();
                        uarg1 = Pop();
                        // The point is moved along the freedom vector by the popped value minus
                        // its current projection. When the freedom and projection vectors are the
                        // same axis, its projection ends up equal to the popped value.
                        int screenCoordinate = (cvtVal - F2Dot14Vector.Project(m_oGraphicsState, Zp2, uarg1, false));
                        F2Dot14Vector.Move(m_oGraphicsState, Zp2, uarg1, screenCoordinate);

                        break;

                    case InstructionEnu.MD:

                        // The top value is a point in zone pointer 1 and the one beneath it a
                        // point in zone pointer 0. The pushed distance is the lower point's
                        // projection minus the top point's, taken on original coordinates when bit
                        // 0 is set.
                        uarg2 = Pop();
                        uarg1 = Pop();

                        Push((uint)F2Dot14Vector.Measure(m_oGraphicsState, Zp1, uarg2, Zp0, uarg1, (code & 1) == 1));

                        break;

                    case InstructionEnu.MPPEM:

                        // Pushes the font's pixels-per-em value.
                        Push((uint)m_oFont.PixelsPerEm);

                        break;

                    case InstructionEnu.MPS:

                        // Converts the point size to 26.6 before pushing it.
                        Push((uint)FixedPoint.FloatToF26Dot6(m_oFont.PointSize));

                        break;

                    case InstructionEnu.FLIPRGON:
                    case InstructionEnu.FLIPRGOFF:
                    case InstructionEnu.FLIPPT:

                        // These flip instructions stop the program as unimplemented.
                        return UnimplementedInstruction(instructionItem);

                    case InstructionEnu.SHC:
                    case InstructionEnu.SHZ:
                    case InstructionEnu.SHPIX:
                    case InstructionEnu.SHP:

                        // These shift instructions stop the program as unimplemented.
                        return UnimplementedInstruction(instructionItem);                        

                    case InstructionEnu.MSIRP:

                        // The distance is on top and the point beneath it. The point is moved by
                        // the popped distance minus its current distance from rp0 in zone pointer
                        // 0. rp1 takes the old rp0, rp2 takes the point, and bit 0 also makes the
                        // point rp0.
                        cvtVal = (int)Pop();
                        uarg1 = Pop();
                        int measure = (cvtVal - F2Dot14Vector.Measure(m_oGraphicsState, Zp0, (uint)m_oGraphicsState.Rp0, Zp1, uarg1, false));
                        F2Dot14Vector.Move(m_oGraphicsState, Zp1, uarg1, measure);
                        m_oGraphicsState.Rp1 = m_oGraphicsState.Rp0;
                        m_oGraphicsState.Rp2 = (int)uarg1;

                        if ((code & 1) == 1)
                        {
                            m_oGraphicsState.Rp0 = (int)uarg1;
                        }

                        break;
                    
                    case InstructionEnu.MDAP:

                        // Sets rp0 and rp1 to the point and marks it touched on the freedom axis,
                        // without moving it.
                        uarg1 = Pop();
                        
                        m_oGraphicsState.Rp0 = (int)uarg1;
                        m_oGraphicsState.Rp1 = (int)uarg1;

                        F2Dot14Vector.Touch(m_oGraphicsState, Zp0, uarg1);

                        break;

                    case InstructionEnu.MIAP:

                        // The CVT index is on top and the point beneath it. The point in zone
                        // pointer 0 is moved by the CVT value minus its current projection, then
                        // becomes rp0 and rp1.
                        arg1 = (int)Pop();
                        uarg1 = Pop();
                        cvtVal = m_oFont.CvtTable.GetVal(arg1);
                        int mob = (cvtVal - F2Dot14Vector.Project(m_oGraphicsState, Zp0, uarg1, false));
                        F2Dot14Vector.Move(m_oGraphicsState, Zp0, uarg1, mob);

                        m_oGraphicsState.Rp0 = (int)uarg1;
                        m_oGraphicsState.Rp1 = (int)uarg1;

                        break;

                    case InstructionEnu.MDRP:

                        uarg1 = Pop();
                        // The target is the original distance from rp0 to the point, and the point
                        // is moved by that target minus the current distance, restoring the
                        // original spacing. For example, an original distance of 128 with a
                        // current distance of 96 moves the point by 32.
                        cvtVal = F2Dot14Vector.Measure(m_oGraphicsState, Zp0, (uint)m_oGraphicsState.Rp0, Zp1, uarg1, true);
                        int mdrd = (cvtVal - F2Dot14Vector.Measure(m_oGraphicsState, Zp0, (uint)m_oGraphicsState.Rp0, Zp1, uarg1, false));
                        F2Dot14Vector.Move(m_oGraphicsState, Zp1, uarg1, mdrd);
                        m_oGraphicsState.Rp1 = m_oGraphicsState.Rp0;
                        m_oGraphicsState.Rp2 = (int)uarg1;

                        if ((code & 0x10) == 0x10)
                        {
                            m_oGraphicsState.Rp0 = (int)uarg1;
                        }

                        break;

                    case InstructionEnu.MIRP:

                        // The CVT index is on top and the point beneath it. The target distance is
                        // the CVT value, measured from rp0 in zone pointer 0 to the point in zone
                        // pointer 1.
                        arg1 = (int)Pop();
                        uarg1 = Pop();

                        cvtVal = m_oFont.CvtTable.GetVal(arg1);
                        
                        arg2 = F2Dot14Vector.Measure(m_oGraphicsState, Zp0, (uint)m_oGraphicsState.Rp0, Zp1, uarg1, true);

                        // A negative XOR means the original distance and the CVT value have
                        // opposite signs. With AutoFlip on, the CVT value is then negated, so an
                        // original distance of -64 with a CVT value of 128 uses -128.
                        if (m_oGraphicsState.AutoFlip && ((arg2 ^ cvtVal) < 0))
                        {
                            cvtVal = -cvtVal;
                        }

                        arg2 = F2Dot14Vector.Measure(m_oGraphicsState, Zp0, (uint)m_oGraphicsState.Rp0, Zp1, uarg1, false);
                        // Moving by the target minus the current distance leaves the point at the
                        // target distance from rp0 when measured along a shared axis. rp1, rp2
                        // and, with bit 0x10, rp0 are then updated as in MDRP.
                        F2Dot14Vector.Move(m_oGraphicsState, Zp1, uarg1, cvtVal - arg2);
                        m_oGraphicsState.Rp1 = m_oGraphicsState.Rp0;
                        m_oGraphicsState.Rp2 = (int)uarg1;

                        if ((code & 0x10) == 0x10)
                        {
                            m_oGraphicsState.Rp0 = (int)uarg1;
                        }

                        break;

                    case InstructionEnu.ALIGNRP:

                        // The point is moved back by its current distance from rp0, so its
                        // projection matches rp0's.
                        uarg1 = Pop();
                        int dist = F2Dot14Vector.Measure(m_oGraphicsState, Zp0, (uint)m_oGraphicsState.Rp0, Zp1, uarg1, false);
                        F2Dot14Vector.Move(m_oGraphicsState, Zp1, uarg1, 0 - dist);

                        break;

                    case InstructionEnu.AA:

                        // AA's operand is discarded.
                        Pop();

                        break;

                    case InstructionEnu.ISECT:
                    case InstructionEnu.ALIGNPTS:

                        // These instructions stop the program as unimplemented.
                        return UnimplementedInstruction(instructionItem);

                    case InstructionEnu.IP:

                        // Interpolates the popped point in zone pointer 2 between rp1 in zone
                        // pointer 0 and rp2 in zone pointer 1. Here mov and mrov are the current
                        // projections of rp1 and rp2, cur and crur their original ones, and cirirc
                        // the point's original projection. ov and rov are how far each reference
                        // point has moved.
                        uarg1 = Pop();
                        
                        int mov = F2Dot14Vector.Project(m_oGraphicsState, Zp0, (uint)m_oGraphicsState.Rp1, false);
                        int cur = F2Dot14Vector.Project(m_oGraphicsState, Zp0, (uint)m_oGraphicsState.Rp1, true);

                        int mrov = F2Dot14Vector.Project(m_oGraphicsState, Zp1, (uint)m_oGraphicsState.Rp2, false);
                        int crur = F2Dot14Vector.Project(m_oGraphicsState, Zp1, (uint)m_oGraphicsState.Rp2, true);

                        int cirirc = F2Dot14Vector.Project(m_oGraphicsState, Zp2, uarg1, true);

                        int ov = mov - cur;
                        int rov = mrov - crur;

                        // When both reference points had the same original position, the point is
                        // shifted by half the sum of their shifts.
                        if (cur == crur)
                        {
                            cvtVal = cirirc + FixedPoint.MulF26Dot6(ov + rov, FixedPoint.FloatToF26Dot6(0.5f));
                        }
                        else if (cur < crur)
                        {
                            // Outside the original span the point takes the shift of the nearer
                            // reference point. For rp1 at original 0 moved to 64 (ov = 64), a
                            // point at original -32 gets a target of 32.
                            if (cirirc <= cur)
                            {
                                cvtVal = cirirc + ov;
                            }
                            else if (cirirc > crur)
                            {
                                cvtVal = cirirc + rov;
                            }
                            else
                            {
                                // Inside the span, the target is rp1's current position plus the
                                // point's fraction of the original span, applied to the current
                                // span.
                                cvtVal = mov + FixedPoint.DivF26Dot6(FixedPoint.MulF26Dot6(cirirc - cur, mrov - mov), crur - cur);
                            }
                        }
                        else
                        {
                            // The same three cases, for rp2 lying below rp1 in original
                            // coordinates.
                            if (cirirc <= crur)
                            {
                                cvtVal = cirirc + rov;
                            }
                            else if (cirirc > cur)
                            {
                                cvtVal = cirirc + ov;
                            }
                            else
                            {
                                cvtVal = mov + FixedPoint.DivF26Dot6(FixedPoint.MulF26Dot6(cirirc - cur, mrov - mov), crur - cur);
                            }
                        }

                        // Approximates interpolation (The documented method doesn't seem to produce the results I'm after - Issue #917|#921)
                                                
                        int iop = (cvtVal - F2Dot14Vector.Project(m_oGraphicsState, Zp2, uarg1, false));
                        // The point is moved by the target minus its current projection.
                        F2Dot14Vector.Move(m_oGraphicsState, Zp2, uarg1, iop);

                        break;

                    case InstructionEnu.UTP:

                        // Clears the touched flag of the point in zone pointer 0 on the freedom
                        // axis, or on both axes when the freedom vector is not an axis.
                        uarg1 = Pop();
                        F2Dot14Vector.UnTouch(m_oGraphicsState, Zp0, uarg1);

                        break;

                    case InstructionEnu.IUP:

                        // Bit 0 set interpolates untouched points in x and clear interpolates them
                        // in y, always in the zone chosen by zone pointer 2.
                        if ((code & 1) == 1)
                        {
                            Zp2.InteroplateX();
                        }
                        else
                        {
                            Zp2.InteroplateY();
                        }

                        break;

                    case InstructionEnu.DELTAP1:
                    case InstructionEnu.DELTAP2:
                    case InstructionEnu.DELTAP3:
                    case InstructionEnu.DELTAC1:
                    case InstructionEnu.DELTAC2:
                    case InstructionEnu.DELTAC3:
                        
                        // The delta instructions only consume their operands: a count, then that
                        // many pairs, so a count of 2 removes 4 more values. No point or CVT entry
                        // changes.
                        index = Pop();
                        
                        for (n = 0; n < index; n++)
                        {
                            Pop();
                            Pop();
                        }
                        

                        break;

                    case InstructionEnu.DUP:

                        // Duplicates the top value.
                        uarg1 = Pop();
                        Push(uarg1);
                        Push(uarg1);

                        break;

                    case InstructionEnu.POP:

                        Pop();

                        break;

                    case InstructionEnu.CLEAR:

                        // Empties the stack and leaves storage and the graphics state untouched.
                        m_oStack.Clear();

                        break;
                    
                    case InstructionEnu.SWAP:

                        uarg2 = Pop();
                        uarg1 = Pop();

                        Push(uarg2);
                        Push(uarg1);

                        break;

                    case InstructionEnu.DEPTH:

                        // The depth is taken before the push, so an empty stack pushes 0.
                        uarg1 = (uint)m_oStack.Count;
                        Push(uarg1);

                        break;

                    case InstructionEnu.CINDEX:

                        // Once the index itself is popped, index 1 names the top. The walk moves
                        // index - 1 steps down, so index 2 copies the value just beneath the top.
                        index = Pop();
                        link = m_oStack.Last;

                        for (n = 0; n < index - 1; n++)
                        {
                            link = link.Previous;
                        }

                        Push(link.Value);
                        
                        break;

                    case InstructionEnu.MINDEX:

                        index = Pop();
                        link = m_oStack.Last;

                        for (n = 0; n < index - 1; n++)
                        {
                            link = link.Previous;
                        }

                        // Removes the chosen node and pushes its value on top, so the element is
                        // moved rather than copied.
                        m_oStack.Remove(link);
                        Push(link.Value);

                        break;
                    
                    case InstructionEnu.ROLL:

                        // rand2 is the top and rand0 the third value down. Pushing rand1, rand2,
                        // rand0 brings the third value to the top, so a, b, c with c on top
                        // becomes b, c, a.
                        rand2 = Pop();
                        rand1 = Pop();
                        rand0 = Pop();

                        Push(rand1);
                        Push(rand2);
                        Push(rand0);

                        break;
                    
                    case InstructionEnu.LT:

                        uarg2 = Pop();
                        uarg1 = Pop();
                        // Operands are compared as signed ints with the second popped value on the
                        // left, so pushing 1 then 2 and running LT pushes 1.
                        Push((uint)((int)uarg1 < (int)uarg2 ? 1 : 0));

                        break;

                    case InstructionEnu.LTEQ:

                        uarg2 = Pop();
                        uarg1 = Pop();
                        Push((uint)((int)uarg1 <= (int)uarg2 ? 1 : 0));

                        break;

                    case InstructionEnu.GT:

                        uarg2 = Pop();
                        uarg1 = Pop();
                        Push((uint)((int)uarg1 > (int)uarg2 ? 1 : 0));

                        break;

                    case InstructionEnu.GTEQ:

                        uarg2 = Pop();
                        uarg1 = Pop();
                        Push((uint)((int)uarg1 >= (int)uarg2 ? 1 : 0));

                        break;

                    case InstructionEnu.EQ:

                        uarg2 = Pop();
                        uarg1 = Pop();
                        // Equality compares the raw bits, so signedness makes no difference.
                        Push((uint)(uarg1 == uarg2 ? 1 : 0));

                        break;

                    case InstructionEnu.NEQ:

                        uarg2 = Pop();
                        uarg1 = Pop();
                        Push((uint)(uarg1 != uarg2 ? 1 : 0));

                        break;

                    case InstructionEnu.ODD:

                        arg1 = (int)Pop();
                        // The value is rounded to a whole pixel in 26.6 and shifted right by 6 to
                        // get the pixel count before its parity is tested.
                        Push((uint)((FixedPoint.RoundF26Dot6(arg1) >> 6) % 2 == 1 ? 1 : 0));

                        break;

                    case InstructionEnu.EVEN:

                        arg1 = (int)Pop();
                        Push((uint)((FixedPoint.RoundF26Dot6(arg1) >> 6) % 2 == 0 ? 1 : 0));

                        break;

                    case InstructionEnu.AND:

                        uarg2 = Pop();
                        uarg1 = Pop();
                        // Any nonzero value counts as true, since every nonzero uint is greater
                        // than 0.
                        Push((uint)(uarg1 > 0 && uarg2 > 0 ? 1 : 0));

                        break;

                    case InstructionEnu.OR:

                        uarg2 = Pop();
                        uarg1 = Pop();
                        Push((uint)(uarg1 > 0 || uarg2 > 0 ? 1 : 0));

                        break;

                    case InstructionEnu.NOT:

                        uarg1 = Pop();
                        // Pushes 1 for 0 and 0 for any other value.
                        Push((uint)(uarg1 == 0 ? 1 : 0));

                        break;

                    case InstructionEnu.IF:

                        // A true condition just continues. On 0, the scan below skips forward to
                        // the matching ELSE or EIF, and execution resumes right after it, which
                        // runs the ELSE branch.
                        uarg1 = Pop();

                        if (uarg1 == 0)
                        {
                            bool bEnd = false;
                            int nIfDepth = 0;

                            // nIfDepth counts nested IFs so their own ELSE and EIF are passed
                            // over. With IF, EIF, ELSE in the skipped region, the inner EIF takes
                            // the depth from 1 to 0 and the following ELSE ends the scan.
                            // FindNextInstruction steps over push data, so data bytes are never
                            // taken for opcodes.
                            while (!bEnd)
                            {
                                InstructionItem newInstructionItem;
                                int newCode;
                                FindNextInstruction(pReadStream, out newInstructionItem, out newCode);

                                switch (newInstructionItem.Instruction)
                                {
                                    case InstructionEnu.IF:
                                        nIfDepth++;
                                        break;
                                    case InstructionEnu.EIF:
                                        bEnd = nIfDepth-- == 0;
                                        break;
                                    case InstructionEnu.ELSE:
                                        bEnd = nIfDepth == 0;
                                        break;
                                }
                            }
                        }

                        break;
                    
                    // Reached only when the IF branch ran. It skips forward past the matching EIF,
                    // counting nested IFs so that their EIFs do not end the scan early.
                    case InstructionEnu.ELSE:

                    {
                        InstructionEnu newInstruction;
                        int nElseDepth = 0;
                        
                        do
                        {
                            InstructionItem newInstructionItem;
                            int newCode;
                            FindNextInstruction(pReadStream, out newInstructionItem, out newCode);
                            newInstruction = newInstructionItem.Instruction;

                            if (newInstruction == InstructionEnu.IF)
                            {
                                nElseDepth++;
                            }
                        }
                        while (newInstruction != InstructionEnu.EIF || nElseDepth-- > 0);

                        break;
                    }

                    case InstructionEnu.JMPR:

                        arg1 = (int)Pop();

                        // The offset counts from the JMPR byte, but the position is already past
                        // that byte, hence the -1: a JMPR at 10 with offset 5 reads on from 11 and
                        // lands at 15.
                        pReadStream.Position += arg1 - 1;

                        break;

                    case InstructionEnu.JROT:
                    case InstructionEnu.JROF:

                        // The conditional jumps stop the program as unimplemented.
                        return UnimplementedInstruction(instructionItem);

                    case InstructionEnu.ADD:

                        // arg1 is the top value, and the sum is pushed back with plain int
                        // wraparound.
                        arg1 = (int)Pop();
                        arg2 = (int)Pop();
                        Push((uint)(arg2 + arg1));

                        break;

                    case InstructionEnu.SUB:

                        // Pushes the lower value minus the top one, so pushing 5 then 3 and
                        // running SUB gives 2.
                        arg1 = (int)Pop();
                        arg2 = (int)Pop();
                        Push((uint)(arg2 - arg1));

                        break;

                    case InstructionEnu.DIV:

                        {
                            // The divisor is the top value, and FixedPoint computes the quotient
                            // in 26.6.
                            int divisor = (int)Pop();
                            int dividend = (int)Pop();

                            Push((uint)FixedPoint.DivF26Dot6(dividend, divisor));
                            break;
                        }

                    case InstructionEnu.MUL:

                        {
                            // FixedPoint multiplies the two 26.6 operands.
                            int multiplier = (int)Pop();
                            int multiplicand = (int)Pop();

                            Push((uint)FixedPoint.MulF26Dot6(multiplier, multiplicand));
                            break;
                        }

                    case InstructionEnu.ABS:

                        Push((uint)FixedPoint.AbsF26Dot6((int)Pop()));

                        break;

                    case InstructionEnu.NEG:

                        // Negates as a signed int and stores the bits back as uint.
                        arg1 = (int)Pop();
                        Push((uint)(-arg1));

                        break;

                    case InstructionEnu.FLOOR:
                    case InstructionEnu.CEILING:

                        // FLOOR and CEILING stop the program as unimplemented.
                        return UnimplementedInstruction(instructionItem);

                    case InstructionEnu.MAX:

                        // Compares as signed ints, so -1 (0xFFFFFFFF) loses to 0 in MAX.
                        uarg1 = Pop();
                        uarg2 = Pop();
                        Push((int)uarg1 > (int)uarg2 ? uarg1 : uarg2);

                        break;

                    case InstructionEnu.MIN:

                        uarg1 = Pop();
                        uarg2 = Pop();
                        Push((int)uarg1 < (int)uarg2 ? uarg1 : uarg2);

                        break;

                    case InstructionEnu.ROUND:
                    {
                        // Rounds the 26.6 value through FixedPoint; this case does not look at the
                        // opcode's two flag bits.
                        arg1 = (int)Pop();
                        Push((uint)FixedPoint.RoundF26Dot6(arg1));
                        break;
                    }

                    case InstructionEnu.NROUND:

                        return UnimplementedInstruction(instructionItem);
                                       
                    case InstructionEnu.FDEF:

                    {
                        // Records the function number and the body's start, then scans to the
                        // first ENDF. The body is not executed here; it is only registered with
                        // the font together with this stream.
                        arg1 = (int)Pop();
                        // The FDEF opcode has already been consumed, so this is the offset of the
                        // body's first byte.
                        int start = (int)pReadStream.Position;

                        InstructionEnu newInstruction;

                        do
                        {
                            InstructionItem newInstructionItem;
                            int newCode;
                            FindNextInstruction(pReadStream, out newInstructionItem, out newCode);
                            newInstruction = newInstructionItem.Instruction;
                        }
                        while (newInstruction != InstructionEnu.ENDF);

                        // The position is just past ENDF, so subtracting 1 gives the offset of the
                        // ENDF byte itself, and a called function stops before it.
                        int end = (int)pReadStream.Position - 1;

                        
                        m_oFont.DefineFunction(arg1, pReadStream, start, end);

                        break;
                    }

                    case InstructionEnu.CALL:

                        // The function number is on top. A false result from Call also ends this
                        // Execute, so a failure in any nested call unwinds the whole run.
                        arg1 = (int)Pop();
                        if (!Call(arg1, 1))
                        {
                            return false;
                        }
                        break;

                    case InstructionEnu.LOOPCALL:

                        // The function number is on top and the iteration count beneath it.
                        arg1 = (int)Pop();
                        uarg2 = Pop();
                        if (!Call(arg1, (int)uarg2))
                        {
                            return false;
                        }
                        break;

                    case InstructionEnu.IDEF:

                        return UnimplementedInstruction(instructionItem);

                    case InstructionEnu.DEBUG:

                        return UnimplementedInstruction(instructionItem);
                        
                    case InstructionEnu.GETINFO:

                        // Pops the selector bits. Bit 0 requests the version, answered with 3, and
                        // the rotated and stretched queries OR in 0, so they always answer no.
                        arg1 = (int)Pop();
                        int result = 0;

                        if ((arg1 & 1) == 1)
                        {
                            result = 3; // Version - should return 36 (not supported)
                        }

                        if ((arg1 & 2) == 2)
                        {
                            result |= 0; // Glyph rotated
                        }

                        if ((arg1 & 3) == 3)
                        {
                            result |= 0; // Glyph stretched
                        }

                        Push((uint)result);

                        break;

                }
            }

            return true;            
        }

        /// <summary>
        /// Reads one opcode and moves the stream past its inline push data without pushing
        /// anything, so the IF, ELSE and FDEF scans land on real opcodes. The counts follow
        /// Execute: NPUSHB skips n bytes, NPUSHW skips 2n, and PUSHB and PUSHW take n from the low
        /// 3 opcode bits.
        /// </summary>
        private void FindNextInstruction(TTReadStream pReadStream, out InstructionItem pInstructionItem, out int pCode)
        {
            pCode = pReadStream.ReadUByte();
            pInstructionItem = LookupInstruction(pCode);

            switch (pInstructionItem.Instruction)
            {
                case InstructionEnu.NPUSHB:

                    byte ac = pReadStream.ReadUByte();
                    // Reads the count byte, then skips that many data bytes.
                    pReadStream.Position += ac;

                    break;

                case InstructionEnu.NPUSHW:

                    ac = pReadStream.ReadUByte();
                    // Word data takes two bytes per value.
                    pReadStream.Position += ac * 2;

                    break;

                case InstructionEnu.PUSHB:

                    // For 0xBA this gives 2 + 1 = 3 values, so PUSHW skips 6 bytes.
                    ac = (byte)((pCode & 1) + (pCode & 2) + (pCode & 4) + 1);
                    pReadStream.Position += ac;

                    break;

                case InstructionEnu.PUSHW:

                    ac = (byte)((pCode & 1) + (pCode & 2) + (pCode & 4) + 1);
                    pReadStream.Position += ac * 2;

                    break;

            }
        }


        /// <summary>
        /// Returns a new unit x vector (0x4000 is 1.0 in 2.14) on every read, so no two states
        /// share an instance.
        /// </summary>
        private static F2Dot14Vector VectorXAxis
        {
            get
            {
                return new F2Dot14Vector(0x4000, 0x0000);
            }
        }

        /// <summary>
        /// Returns a new unit y vector on every read.
        /// </summary>
        private static F2Dot14Vector VectorYAxis
        {
            get
            {
                return new F2Dot14Vector(0x0000, 0x4000);
            }
        }

        /// <summary>
        /// Graphics state for one program run. The constructor turns AutoFlip on, sets all zone
        /// pointers to 1 (the glyph zone), the reference points to 0 and loop to 1, puts the
        /// projection and freedom vectors on x, and leaves the dual vector null.
        /// </summary>
        internal class GlyphGraphicsState
        {
            private bool m_bAutoFlip;
            private F2Dot14Vector m_oDualProjectionVector;            
            private int m_iGep2;
            private int m_iInstructControl;
            private int m_iLoop;
            private F2Dot14Vector m_oProjectionVector;
            private int m_iRp0;
            private F2Dot14Vector m_oFreedomVector;
            private int m_iGep0;
            private int m_iGep1;
            private int m_iRp1;
            private int m_iRp2;

            public GlyphGraphicsState()
            {
                m_bAutoFlip = true;
                // Stays null until ProjectionVector or DualProjectionVector is assigned. Project
                // and Measure read it whenever original coordinates are requested.
                m_oDualProjectionVector = null;                
                m_iGep2 = 1;
                m_iInstructControl = 0;
                m_iLoop = 1;
                m_oProjectionVector = VectorXAxis;
                m_iRp0 = 0;
                m_oFreedomVector = VectorXAxis;
                m_iGep0 = 1;
                m_iGep1 = 1;
                m_iRp1 = 0;
                m_iRp2 = 0;
            }

            public bool AutoFlip
            {
                get
                {
                    return m_bAutoFlip;
                }
                set
                {
                    m_bAutoFlip = value;
                }
            }

            public F2Dot14Vector DualProjectionVector
            {
                get
                {
                    return m_oDualProjectionVector;
                }
                set
                {
                    m_oDualProjectionVector = value;
                }
            }            

            public int Gep2
            {
                get
                {
                    return m_iGep2;
                }
                set
                {
                    m_iGep2 = value;
                }
            }

            public int InstructControl
            {
                get
                {
                    return m_iInstructControl;
                }
                set
                {
                    m_iInstructControl = value;
                }
            }

            public int Loop
            {
                get
                {
                    return m_iLoop;
                }
                set
                {
                    m_iLoop = value;
                }
            }

            public F2Dot14Vector ProjectionVector
            {
                get
                {
                    return m_oProjectionVector;
                }
                // Every assignment also replaces the dual projection vector with the same object,
                // discarding any dual vector set before.
                set
                {
                    m_oProjectionVector = value;
                    m_oDualProjectionVector = value;
                }
            }

            public int Rp0
            {
                get
                {
                    return m_iRp0;
                }
                set
                {
                    m_iRp0 = value;
                }
            }

            public F2Dot14Vector FreedomVector
            {
                get
                {
                    return m_oFreedomVector;
                }
                set
                {
                    m_oFreedomVector = value;
                }
            }

            public int Gep0
            {
                get
                {
                    return m_iGep0;
                }
                set
                {
                    m_iGep0 = value;
                }
            }

            public int Gep1
            {
                get
                {
                    return m_iGep1;
                }
                set
                {
                    m_iGep1 = value;
                }
            }
            public int Rp1
            {
                get
                {
                    return m_iRp1;
                }
                set
                {
                    m_iRp1 = value;
                }
            }

            public int Rp2
            {
                get
                {
                    return m_iRp2;
                }
                set
                {
                    m_iRp2 = value;
                }
            }

            /// <summary>
            /// Copies AutoFlip, the vectors (as clones), instruct control and loop. Zone pointers
            /// and reference points are not copied, so the clone keeps the constructor's values for
            /// them: zone pointers 1 and reference points 0.
            /// </summary>
            public GlyphGraphicsState Clone()
            {
                GlyphGraphicsState newState = new GlyphGraphicsState();

                newState.m_bAutoFlip = m_bAutoFlip;
                if (m_oDualProjectionVector != null)
                {
                    newState.m_oDualProjectionVector = m_oDualProjectionVector.Clone();
                }
                
                newState.m_iInstructControl = m_iInstructControl;
                newState.m_iLoop = m_iLoop;
                newState.m_oProjectionVector = m_oProjectionVector.Clone();
                newState.m_oFreedomVector = m_oFreedomVector.Clone();

                return newState;
            }
        }

        /// <summary>
        /// A 2D direction in 2.14 fixed point, where 0x4000 is 1.0. It provides the projection,
        /// measure, move and touch helpers that Execute applies to GlyfData points.
        /// </summary>
        internal class F2Dot14Vector
        {
            private int m_iX;
            private int m_iY;

            public F2Dot14Vector(int pX, int pY)
            {
                // Only the low 16 bits are kept, read as signed, so 0x1C000 becomes 0xC000, which
                // reads as -16384 (-1.0).
                m_iX = (short)pX;
                m_iY = (short)pY;
            }

            public F2Dot14Vector(float pX, float pY)
            {
                // FixedPoint converts the float components to 2.14.
                m_iX = FixedPoint.FloatToF2Dot14(pX);
                m_iY = FixedPoint.FloatToF2Dot14(pY);
            }

            public F2Dot14Vector Clone()
            {
                return new F2Dot14Vector(m_iX, m_iY);
            }
            
            public uint X
            {
                // Casts from a sign-extended int, so -1.0 (-16384) goes on the stack as
                // 0xFFFFC000.
                get
                {
                    return (uint)m_iX;
                }
            }

            public uint Y
            {
                get
                {
                    return (uint)m_iY;
                }
            }

            /// <summary>
            /// Uses an exact comparison, so a vector that is only nearly the x axis takes the
            /// general dot-product path.
            /// </summary>
            private bool IsXAxis
            {
                get
                {
                    return m_iX == 0x4000 && m_iY == 0x0000;
                }
            }

            private bool IsYAxis
            {
                get
                {
                    return m_iX == 0x0000 && m_iY == 0x4000;
                }
            }
            
            /// <summary>
            /// Scales a 26.6 value by the x component. (x * (v &lt;&lt; 8)) &gt;&gt; 22 equals (x *
            /// v) &gt;&gt; 14, which drops the 2.14 fraction: with x = 0x4000 and v = 64 the result
            /// is 64, and with x = 0x2000 it is 32. The long arithmetic keeps the product from
            /// overflowing an int.
            /// </summary>
            internal int MulXF26Dot6(int pVal)
            {
                return (int)(((long)m_iX * ((long)pVal << 8)) >> 22);
            }

            /// <summary>
            /// Same scaling as MulXF26Dot6, using the y component.
            /// </summary>
            internal int MulYF26Dot6(int pVal)
            {
                return (int)((((long)m_iY) * ((long)pVal << 8)) >> 22);
            }

            /// <summary>
            /// Converts the 26.6 offset to floats and divides by its length to get a unit vector,
            /// optionally turned a quarter turn to (-y, x). For an offset of (0, 64), the
            /// perpendicular result is (-1, 0).
            /// </summary>
            public static F2Dot14Vector CreateFromPoint(int pX, int pY, bool pPerpendicular)
            {
                float x = FixedPoint.F26Dot6ToFloat(pX);
                float y = FixedPoint.F26Dot6ToFloat(pY);
                float distance = (float)Math.Sqrt((x * x) + (y * y));
                x /= distance;
                y /= distance;

                if (pPerpendicular)
                {
                    return new F2Dot14Vector(0 - y, x);
                }
                else
                {
                    return new F2Dot14Vector(x, y);
                }
            }

            /// <summary>
            /// Returns point p's coordinate along the projection vector: the plain x or y
            /// coordinate when the vector is exactly an axis, otherwise the 26.6 dot product.
            /// pOriginal selects the dual vector and the point's original coordinates. With a
            /// vector of (0x2000, 0x2000) and a point at (128, 64), the result is 64 + 32 = 96.
            /// </summary>
            public static int Project(GlyphGraphicsState pGraphicsState, GlyfData pData, uint p, bool pOriginal)
            {
                F2Dot14Vector projectionVector = pOriginal ? pGraphicsState.DualProjectionVector : pGraphicsState.ProjectionVector;

                if (projectionVector.IsXAxis)
                {
                    if (pOriginal)
                    {
                        return pData.GetOriginalXCoord((int)p);
                    }
                    else
                    {
                        return pData.GetXCoord((int)p);
                    }
                }

                if (projectionVector.IsYAxis)
                {
                    if (pOriginal)
                    {
                        return pData.GetOriginalYCoord((int)p);
                    }
                    else
                    {
                        return pData.GetYCoord((int)p);
                    }
                }
                
                int x = pOriginal ? pData.GetOriginalXCoord((int)p) : pData.GetXCoord((int)p);
                int y = pOriginal ? pData.GetOriginalYCoord((int)p) : pData.GetYCoord((int)p);

                return projectionVector.MulXF26Dot6(x) + projectionVector.MulYF26Dot6(y);
            }

            /// <summary>
            /// Returns the projection of p2 in pData2 minus that of p1 in pData1. It uses the same
            /// axis shortcuts and original/current choice as Project, and the two points may be in
            /// different zones.
            /// </summary>
            public static int Measure(GlyphGraphicsState pGraphicsState, GlyfData pData1, uint p1, GlyfData pData2, uint p2, bool pOriginal)
            {
                F2Dot14Vector projectionVector = pOriginal ? pGraphicsState.DualProjectionVector : pGraphicsState.ProjectionVector;

                int d1, d2;

                if (projectionVector.IsXAxis)
                {
                    d1 = pOriginal ? pData1.GetOriginalXCoord((int)p1) : pData1.GetXCoord((int)p1);
                    d2 = pOriginal ? pData2.GetOriginalXCoord((int)p2) : pData2.GetXCoord((int)p2);
                }
                else if (projectionVector.IsYAxis)
                {
                    d1 = pOriginal ? pData1.GetOriginalYCoord((int)p1) : pData1.GetYCoord((int)p1);
                    d2 = pOriginal ? pData2.GetOriginalYCoord((int)p2) : pData2.GetYCoord((int)p2);
                }
                else
                {
                    int x1 = pOriginal ? pData1.GetOriginalXCoord((int)p1) : pData1.GetXCoord((int)p1);
                    int y1 = pOriginal ? pData1.GetOriginalYCoord((int)p1) : pData1.GetYCoord((int)p1);

                    int x2 = pOriginal ? pData2.GetOriginalXCoord((int)p2) : pData2.GetXCoord((int)p2);
                    int y2 = pOriginal ? pData2.GetOriginalYCoord((int)p2) : pData2.GetYCoord((int)p2);

                    d1 = projectionVector.MulXF26Dot6(x1) + projectionVector.MulYF26Dot6(y1);
                    d2 = projectionVector.MulXF26Dot6(x2) + projectionVector.MulYF26Dot6(y2);
                }

                return d2 - d1;
            }

            /// <summary>
            /// Moves the point by pDistance along the freedom vector: the whole distance on x or y
            /// when the vector is an axis, otherwise split into its x and y parts. With a freedom
            /// vector of (0x2000, 0x2000) and a distance of 128, the point moves 64 in each
            /// direction.
            /// </summary>
            public static void Move(GlyphGraphicsState pGraphicsState, GlyfData pData, uint p, int pDistance)
            {
                F2Dot14Vector freedomVector = pGraphicsState.FreedomVector;

                int x, y;

                if (freedomVector.IsXAxis)
                {
                    x = pData.GetXCoord((int)p);
                    pData.SetXCoord((int)p, x + pDistance);
                    return;
                }

                if (freedomVector.IsYAxis)
                {
                    y = pData.GetYCoord((int)p);
                    pData.SetYCoord((int)p, y + pDistance);
                    return;
                }
                
                int mx = freedomVector.MulXF26Dot6(pDistance);
                int cx = pData.GetXCoord((int)p);
                pData.SetXCoord((int)p, cx + mx);
                int my = freedomVector.MulYF26Dot6(pDistance);
                int cy = pData.GetYCoord((int)p);
                pData.SetYCoord((int)p, cy + my);
            }

            /// <summary>
            /// Marks the point touched on the freedom axis, or on both axes when the freedom vector
            /// is diagonal, without moving it.
            /// </summary>
            public static void Touch(GlyphGraphicsState pGraphicsState, GlyfData pData, uint p)
            {
                F2Dot14Vector freedomVector = pGraphicsState.FreedomVector;

                if (freedomVector.IsXAxis)
                {
                    pData.TouchXCoord((int)p);
                    return;
                }

                if (freedomVector.IsYAxis)
                {
                    pData.TouchYCoord((int)p);
                    return;
                }

                pData.TouchXCoord((int)p);
                pData.TouchYCoord((int)p);
            }

            /// <summary>
            /// Undoes Touch, using the same choice of axes.
            /// </summary>
            public static void UnTouch(GlyphGraphicsState pGraphicsState, GlyfData pData, uint p)
            {
                F2Dot14Vector freedomVector = pGraphicsState.FreedomVector;

                if (freedomVector.IsXAxis)
                {
                    pData.UnTouchXCoord((int)p);
                    return;
                }

                if (freedomVector.IsYAxis)
                {
                    pData.UnTouchYCoord((int)p);
                    return;
                }

                pData.UnTouchXCoord((int)p);
                pData.UnTouchYCoord((int)p);
            }
        }


        /// <summary>
        /// Names the program Run is executing (font program, control value program, or glyph
        /// instructions). Run uses it to choose how the state is handled and when to abort.
        /// </summary>
        public enum ProgramEnum
        {
            Fpgm,
            Prep,
            Glyf
        }
    }
}
