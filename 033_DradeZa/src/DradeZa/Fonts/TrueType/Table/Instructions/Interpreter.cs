/*
 * Runs TrueType hinting bytecode (font program, control-value program and glyph programs) against
 * a font's control values and a glyph's point data. A static table maps opcode bytes to
 * InstructionItem entries. ExecuteStream reads opcodes one at a time from a TTReadStream, keeps
 * operands on a LinkedList<uint> whose last node is the top, and dispatches on the instruction,
 * while SkipToNextInstruction lets IF, ELSE and FDEF scan ahead without executing anything.
 * Geometry goes through F2Dot14Vector, which projects, measures and moves points of the zones
 * chosen by the graphics state's zone pointers. Run saves the graphics state left by the
 * control-value program and gives each glyph program its own copy; an unimplemented instruction in
 * a non-glyph program sets a flag that turns every later run into a no-op.
 */
using System.IO;
using System.Collections.Generic;
using DradeZa.Util;

namespace DradeZa.Fonts.TrueType.Table.Instructions
{
	/// <summary>
	/// One instance serves one font: the storage area, the saved graphics state and _panic persist
	/// across Run calls, and nothing shown here ever clears _panic or the storage.
	/// </summary>
	class Interpreter
	{
		// describes an instruction and the opcode range it covers
		private class InstructionItem
		{
			// private members ////////////////////////////////////////////////
			InstructionEnu _instruction;

			/// <summary>
			/// _rangeBegin.._rangeEnd is the inclusive opcode span this item was registered under,
			/// and _flags is how many low opcode bits vary within it, e.g. MIRP spans 0xE0–0xFF
			/// with 5 bits, 32 opcodes.
			/// </summary>
			int _rangeBegin;
			int _rangeEnd;
			int _flags;

			// constructor ////////////////////////////////////////////////////
			public InstructionItem(InstructionEnu pInstruction, int pRangeBegin, int pRangeEnd, int pFlagCount)
			{
				_instruction = pInstruction;

				_rangeBegin = pRangeBegin;
				_rangeEnd = pRangeEnd;
				_flags = pFlagCount;
			}

			// Properties /////////////////////////////////////////////////////
			public InstructionEnu Instruction
			{
				get { return _instruction; }
			}

			// Overrides //////////////////////////////////////////////////////
			public override string ToString()
			{
				return _instruction.ToString();
			}

		} // InstructionItem

		#region helper classes
		// contains graphics related information
		internal class GlyphGraphicsState
		{
			#region private members

			// graphics state variables
			private bool _autoFlip;
			/// <summary>
			/// Projection used for original coordinates by Project and Measure when pOriginal is
			/// true; it is null until the ProjectionVector setter or SDPVTL assigns it.
			/// </summary>
			private F2Dot14Vector _dualProjectionVector;
			/// <summary>
			/// Zone pointers: 1 selects the glyph's own points and any other value selects the
			/// temporary GlyfData, as resolved by GEP0, GEP1 and GEP2.
			/// </summary>
			private int _gep2;
			private int _instructControl;
			private int _loop;
			private F2Dot14Vector _projectionVector;
			/// <summary>
			/// Reference point indices; MSIRP, MDAP, MIAP, MDRP and MIRP rewrite them after
			/// handling a point, and IP, ALIGNRP and the measuring instructions read them.
			/// </summary>
			private int _rp0;
			/// <summary>
			/// Direction along which Move shifts points and along whose axes Touch and UnTouch mark
			/// them.
			/// </summary>
			private F2Dot14Vector _freedomVector;
			private int _gep0;
			private int _gep1;
			private int _rp1;
			private int _rp2;

			#endregion

			#region Constructor

			/// <summary>
			/// Defaults: projection and freedom vectors on the x axis, every zone pointer at 1,
			/// reference points at 0, loop 1 and auto-flip on.
			/// </summary>
			public GlyphGraphicsState()
			{
				_autoFlip = true;
				_dualProjectionVector = null;
				_gep2 = 1;
				_instructControl = 0;
				_loop = 1;
				_projectionVector = SvtcaX();
				_rp0 = 0;
				_freedomVector = SvtcaX();
				_gep0 = 1;
				_gep1 = 1;
				_rp1 = 0;
				_rp2 = 0;
			}

			#endregion

			#region Properties

			public bool AutoFlip
			{
				get { return _autoFlip; }
				set { _autoFlip = value; }
			}

			public F2Dot14Vector DualProjectionVector
			{
				get { return _dualProjectionVector; }
				set { _dualProjectionVector = value; }
			}

			public int Gep2
			{
				get { return _gep2; }
				set { _gep2 = value; }
			}

			public int InstructControl
			{
				get { return _instructControl; }
				set { _instructControl = value; }
			}

			public int Loop
			{
				get { return _loop; }
				set { _loop = value; }
			}

			/// <summary>
			/// Setting the projection also points the dual projection at the same object, so SVTCA,
			/// SPVTCA, SPVTL and SPVFS leave original and current coordinates projected the same
			/// way; F2Dot14Vector has no mutators, so the sharing is harmless.
			/// </summary>
			public F2Dot14Vector ProjectionVector
			{
				get { return _projectionVector; }
				set
				{
					_projectionVector = value;
					_dualProjectionVector = value;
				}
			}

			public int Rp0
			{
				get { return _rp0; }
				set { _rp0 = value; }
			}

			public F2Dot14Vector FreedomVector
			{
				get { return _freedomVector; }
				set { _freedomVector = value; }
			}

			public int Gep0
			{
				get { return _gep0; }
				set { _gep0 = value; }
			}

			public int Gep1
			{
				get { return _gep1; }
				set { _gep1 = value; }
			}

			public int Rp1
			{
				get { return _rp1; }
				set { _rp1 = value; }
			}

			public int Rp2
			{
				get { return _rp2; }
				set { _rp2 = value; }
			}

			#endregion

			#region Methods

			/// <summary>
			/// Copies auto-flip, instruct control, loop and the vectors (the dual only when set).
			/// Zone pointers and reference points are not copied, so the clone holds the
			/// constructor values for them: zone 1 and point 0.
			/// </summary>
			public GlyphGraphicsState Clone()
			{
				GlyphGraphicsState t = new GlyphGraphicsState();
				t._autoFlip = _autoFlip;
				if (_dualProjectionVector != null)
					t._dualProjectionVector = _dualProjectionVector.Clone();
				t._instructControl = _instructControl;
				t._loop = _loop;
				t._projectionVector = _projectionVector.Clone();
				t._freedomVector = _freedomVector.Clone();
				return t;
			}

			#endregion
		}

		// a 2.14 vector used for projection, and freedom of control
		internal class F2Dot14Vector
		{
			#region Member variables

			/// <summary>
			/// Components in 2.14 fixed point, where 0x4000 is 1.0, so the unit x-axis vector is
			/// (0x4000, 0).
			/// </summary>
			private int _x;
			private int _y;

			#endregion

			#region Constructor

			/// <summary>
			/// Keeps only the low 16 bits, sign-extended through the short cast: 0xC000 becomes
			/// -16384 (-1.0). This is how values popped by SPVFS and SFVFS are read.
			/// </summary>
			public F2Dot14Vector(int pX, int pY)
			{
				_x = (short)pX;
				_y = (short)pY;
			}

			/// <summary>
			/// Converts already-normalised float components with FixedPoint.FloatToF2Dot14;
			/// CreateFromPoint uses this form.
			/// </summary>
			public F2Dot14Vector(float pX, float pY)
			{
				_x = FixedPoint.FloatToF2Dot14(pX);
				_y = FixedPoint.FloatToF2Dot14(pY);
			}

			#endregion

			public F2Dot14Vector Clone()
			{
				return new F2Dot14Vector(_x, _y);
			}

			#region Properties

			/// <summary>
			/// Reinterprets the signed component as uint so GPV and GFV can push it; -16384 comes
			/// out as 0xFFFFC000.
			/// </summary>
			public uint X
			{
				get { return unchecked((uint)_x); }
			}

			public uint Y
			{
				get { return unchecked((uint)_y); }
			}

			#endregion

			#region Private methods

			/// <summary>
			/// Exact matches against the unit axis vectors let Project, Measure, Move, Touch and
			/// UnTouch avoid the fixed-point multiply. A vector built by CreateFromPoint that is
			/// only nearly axial takes the general path.
			/// </summary>
			private bool IsSvtcaX()
			{
				return _x == 0x00004000 &&
					   _y == 0x00000000;
			}

			private bool IsSvtcaY()
			{
				return _x == 0x00000000 &&
					   _y == 0x00004000;
			}

			/// <summary>
			/// Scales a coordinate by the x component. Shifting left 8 and then right 22 nets a
			/// right shift of 14, which divides by the 2.14 unit. For _x = 0x2000 (0.5) and a =
			/// 128: 8192 × 32768 &gt;&gt; 22 = 64. The long intermediate keeps the product from
			/// overflowing.
			/// </summary>
			internal int xComp(int a)
			{
				return (int)(_x * ((long)a << 8) >> 22);
			}

			internal int yComp(int a)
			{
				// Same scaling for y; _y = 0x4000 returns a unchanged.
				return (int)(((long)_y * ((long)a << 8)) >> 22);
			}

			#endregion

			#region Static methods

			/// <summary>
			/// Takes a 26.6 difference vector, converts it to floats and divides by its length to
			/// get a unit vector. With pPerpendicular it returns (-y, x), a quarter turn
			/// counter-clockwise. For (0, 64), a one-pixel step up, the plain result is (0, 1.0)
			/// and the perpendicular one is (-1.0, 0).
			/// </summary>
			public static F2Dot14Vector CreateFromPoint(int pX, int pY, bool pPerpendicular)
			{
				float _x = FixedPoint.F26Dot6ToFloat(pX);
				float _y = FixedPoint.F26Dot6ToFloat(pY);

				float length = (float)System.Math.Sqrt((_x * _x) + (_y * _y));
				_x /= length;
				_y /= length;


				if (pPerpendicular)
				{
					return new F2Dot14Vector(-_y, _x);
				}

				return new F2Dot14Vector(_x, _y);
			}

			/// <summary>
			/// Returns the point's coordinate along the projection in 26.6. pOriginal selects the
			/// dual vector with unhinted coordinates; otherwise the current vector and coordinates
			/// are used. Axis vectors return the raw x or y. Any other vector sums xComp and yComp,
			/// so a 45° vector of about (0x2D41, 0x2D41) projects point (64, 64) to 45 + 45 = 90.
			/// </summary>
			public static int Project(GlyphGraphicsState pGraphicsState, GlyfData pData, uint pIndex2, bool pOriginal)
			{
				F2Dot14Vector vector = pOriginal ? pGraphicsState.DualProjectionVector : pGraphicsState.ProjectionVector;

				if (vector.IsSvtcaX())
				{
					return (int)(pOriginal ? pData.GetOriginalXCoord((int)pIndex2) : pData.GetXCoord((int)pIndex2));
				}

				if (vector.IsSvtcaY())
				{
					return (int)(pOriginal ? pData.GetOriginalYCoord((int)pIndex2) : pData.GetYCoord((int)pIndex2));
				}

				int x = pOriginal ? pData.GetOriginalXCoord((int)pIndex2) : pData.GetXCoord((int)pIndex2);
				int y = pOriginal ? pData.GetOriginalYCoord((int)pIndex2) : pData.GetYCoord((int)pIndex2);

				return vector.xComp(x) + vector.yComp(y);
			}

			/// <summary>
			/// Returns the projection of point pIndex2 in pData2 minus that of pIndex1 in pData1,
			/// both taken original or both current. Callers pass rp0 first, so a positive result
			/// means the second point lies further along the vector.
			/// </summary>
			public static int Measure(GlyphGraphicsState pGraphicsState, GlyfData pData1, uint pIndex1, GlyfData pData2, uint pIndex2, bool pOriginal)
			{
				F2Dot14Vector vector = pOriginal ? pGraphicsState.DualProjectionVector : pGraphicsState.ProjectionVector;
				int d1 = 0, d2 = 0;

				if (vector.IsSvtcaX())
				{
					d1 = (int)(pOriginal ? pData1.GetOriginalXCoord((int)pIndex1) : pData1.GetXCoord((int)pIndex1));
					d2 = (int)(pOriginal ? pData2.GetOriginalXCoord((int)pIndex2) : pData2.GetXCoord((int)pIndex2));
				}
				else if (vector.IsSvtcaY())
				{
					d1 = (int)(pOriginal ? pData1.GetOriginalYCoord((int)pIndex1) : pData1.GetYCoord((int)pIndex1));
					d2 = (int)(pOriginal ? pData2.GetOriginalYCoord((int)pIndex2) : pData2.GetYCoord((int)pIndex2));
				}
				else
				{
					int d1x = (int)(pOriginal ? pData1.GetOriginalXCoord((int)pIndex1) : pData1.GetXCoord((int)pIndex1));
					int d1y = (int)(pOriginal ? pData1.GetOriginalYCoord((int)pIndex1) : pData1.GetYCoord((int)pIndex1));
					int d2x = (int)(pOriginal ? pData2.GetOriginalXCoord((int)pIndex2) : pData2.GetXCoord((int)pIndex2));
					int d2y = (int)(pOriginal ? pData2.GetOriginalYCoord((int)pIndex2) : pData2.GetYCoord((int)pIndex2));

					d1 = vector.xComp(d1x) + vector.yComp(d1y);
					d2 = vector.xComp(d2x) + vector.yComp(d2y);
				}

				return d2 - d1;
			}

			/// <summary>
			/// Shifts the point along the freedom vector by pDistance. On an axis vector the whole
			/// distance goes to that coordinate; otherwise the distance is split with xComp and
			/// yComp.
			/// </summary>
			public static void Move(GlyphGraphicsState pGraphicsState, GlyfData pData, uint pIndex, int pDistance)
			{
				F2Dot14Vector vector = pGraphicsState.FreedomVector;

				if (vector.IsSvtcaX())
				{
					int c = pData.GetXCoord((int)pIndex);
					pData.SetXCoord((int)pIndex, c + pDistance);
					return;
				}
				if (vector.IsSvtcaY())
				{
					int c = pData.GetYCoord((int)pIndex);
					pData.SetYCoord((int)pIndex, c + pDistance);
					return;
				}

				int dx = vector.xComp(pDistance);
				int cx = pData.GetXCoord((int)pIndex);
				pData.SetXCoord((int)pIndex, cx + dx);

				int dy = vector.yComp(pDistance);
				int cy = pData.GetYCoord((int)pIndex);
				pData.SetYCoord((int)pIndex, cy + dy);
			}

			/// <summary>
			/// Marks the point touched only on x for the exact x-axis vector and only on y for the
			/// exact y-axis vector. Any other vector marks both axes, even (-0x4000, 0).
			/// </summary>
			public static void Touch(GlyphGraphicsState pGraphicsState, GlyfData pData, uint pIndex)
			{
				F2Dot14Vector vector = pGraphicsState.FreedomVector;

				if (vector.IsSvtcaX())
				{
					pData.TouchXCoord((int)pIndex);
					return;
				}
				if (vector.IsSvtcaY())
				{
					pData.TouchYCoord((int)pIndex);
					return;
				}

				pData.TouchXCoord((int)pIndex);
				pData.TouchYCoord((int)pIndex);
			}

			/// <summary>
			/// Clears touch flags with the same axis selection as Touch.
			/// </summary>
			public static void UnTouch(GlyphGraphicsState pGraphicsState, GlyfData pData, uint pIndex)
			{
				F2Dot14Vector vector = pGraphicsState.FreedomVector;

				if (vector.IsSvtcaX())
				{
					pData.UnTouchXCoord((int)pIndex);
					return;
				}
				if (vector.IsSvtcaY())
				{
					pData.UnTouchYCoord((int)pIndex);
					return;
				}

				pData.UnTouchXCoord((int)pIndex);
				pData.UnTouchYCoord((int)pIndex);
			}

			#endregion
		}
		#endregion

		#region private static methods

		// initializes the instruction table
		private enum InstructionEnu
		{
			/// <summary>
			/// Several names cover a range of opcode bytes whose low bits are flags; ExecuteStream
			/// reads those bits from the raw opcode, not from the item.
			/// </summary>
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

		#region private static data
		/// <summary>
		/// Opcode byte to instruction, filled once by the static constructor; a ranged instruction
		/// shares one InstructionItem across all bytes in its span.
		/// </summary>
		private static Dictionary<int, InstructionItem> _instructionItemTable;
		#endregion

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so two overlapping ranges would make type
		/// initialisation fail. Bytes not registered here, such as 0x28 or 0x90, make ExecuteStream
		/// and LookUpInstructionItem throw.
		/// </summary>
		static Interpreter()
		{
			_instructionItemTable = new Dictionary<int, InstructionItem>();
			AddInstructionItem(InstructionEnu.NPUSHB, 0x40);
			AddInstructionItem(InstructionEnu.NPUSHW, 0x41);
			// The three low bits hold the count minus one: 0xB0 pushes one byte and 0xB7 pushes
			// eight.
			AddInstructionItem(InstructionEnu.PUSHB, 0xB0, 0xB7, 3);
			AddInstructionItem(InstructionEnu.PUSHW, 0xB8, 0xBF, 3);

			AddInstructionItem(InstructionEnu.RS, 0x43);
			AddInstructionItem(InstructionEnu.WS, 0x42);

			AddInstructionItem(InstructionEnu.WCVTP, 0x44);
			AddInstructionItem(InstructionEnu.WCVTF, 0x70);
			AddInstructionItem(InstructionEnu.RCVT, 0x45);

			AddInstructionItem(InstructionEnu.SVTCA, 0x00, 0x01, 1);
			AddInstructionItem(InstructionEnu.SPVTCA, 0x02, 0x03, 1);
			AddInstructionItem(InstructionEnu.SFVTCA, 0x04, 0x05, 1);
			AddInstructionItem(InstructionEnu.SPVTL, 0x06, 0x07, 1);
			AddInstructionItem(InstructionEnu.SFVTL, 0x08, 0x09, 1);
			AddInstructionItem(InstructionEnu.SFVTPV, 0x0E);
			AddInstructionItem(InstructionEnu.SDPVTL, 0x86, 0x87, 1);
			AddInstructionItem(InstructionEnu.SPVFS, 0x0A);
			AddInstructionItem(InstructionEnu.SFVFS, 0x0B);
			AddInstructionItem(InstructionEnu.GPV, 0x0C);
			AddInstructionItem(InstructionEnu.GFV, 0x0D);

			AddInstructionItem(InstructionEnu.SRP0, 0x10);
			AddInstructionItem(InstructionEnu.SRP1, 0x11);
			AddInstructionItem(InstructionEnu.SRP2, 0x12);

			AddInstructionItem(InstructionEnu.SZP0, 0x13);
			AddInstructionItem(InstructionEnu.SZP1, 0x14);
			AddInstructionItem(InstructionEnu.SZP2, 0x15);
			AddInstructionItem(InstructionEnu.SZPS, 0x16);


			AddInstructionItem(InstructionEnu.RTHG, 0x19);
			AddInstructionItem(InstructionEnu.RTG, 0x18);
			AddInstructionItem(InstructionEnu.RTDG, 0x3D);
			AddInstructionItem(InstructionEnu.RDTG, 0x7D);
			AddInstructionItem(InstructionEnu.RUTG, 0x7C);
			AddInstructionItem(InstructionEnu.ROFF, 0x7A);

			AddInstructionItem(InstructionEnu.SROUND, 0x76);
			AddInstructionItem(InstructionEnu.S45ROUND, 0x77);

			AddInstructionItem(InstructionEnu.INSTCTRL, 0x8E);
			AddInstructionItem(InstructionEnu.SLOOP, 0x17);
			AddInstructionItem(InstructionEnu.SMD, 0x1A);

			AddInstructionItem(InstructionEnu.SCANCTRL, 0x85);
			AddInstructionItem(InstructionEnu.SCANTYPE, 0x8D);

			AddInstructionItem(InstructionEnu.SCVTCI, 0x1D);
			AddInstructionItem(InstructionEnu.SSWCI, 0x1E);
			AddInstructionItem(InstructionEnu.SSW, 0x1F);

			AddInstructionItem(InstructionEnu.FLIPON, 0x4D);
			AddInstructionItem(InstructionEnu.FLIPOFF, 0x4E);

			AddInstructionItem(InstructionEnu.SANGW, 0x7E);

			AddInstructionItem(InstructionEnu.SDB, 0x5E);
			AddInstructionItem(InstructionEnu.SDS, 0x5F);

			AddInstructionItem(InstructionEnu.GC, 0x46, 0x47, 1);
			AddInstructionItem(InstructionEnu.SCFS, 0x48);
			AddInstructionItem(InstructionEnu.MD, 0x49, 0x4A, 1);
			AddInstructionItem(InstructionEnu.MPPEM, 0x4B);
			AddInstructionItem(InstructionEnu.MPS, 0x4C);
			AddInstructionItem(InstructionEnu.FLIPRGON, 0x81);
			AddInstructionItem(InstructionEnu.FLIPRGOFF, 0x82);
			AddInstructionItem(InstructionEnu.FLIPPT, 0x80);

			AddInstructionItem(InstructionEnu.SHC, 0x34, 0x35, 1);
			AddInstructionItem(InstructionEnu.SHZ, 0x36, 0x37, 1);
			AddInstructionItem(InstructionEnu.SHPIX, 0x38);
			AddInstructionItem(InstructionEnu.SHP, 0x32, 0x33, 1);

			AddInstructionItem(InstructionEnu.MSIRP, 0x3A, 0x3B, 1);
			AddInstructionItem(InstructionEnu.MDAP, 0x2E, 0x2F, 1);
			AddInstructionItem(InstructionEnu.MIAP, 0x3E, 0x3F, 1);
			// Five flag bits give 32 opcodes each to MDRP and MIRP; of these bits ExecuteStream
			// only acts on 0x10, which sets rp0.
			AddInstructionItem(InstructionEnu.MDRP, 0xC0, 0xDF, 5);
			AddInstructionItem(InstructionEnu.MIRP, 0xE0, 0xFF, 5);
			AddInstructionItem(InstructionEnu.ALIGNRP, 0x3C);
			AddInstructionItem(InstructionEnu.AA, 0x7F);

			AddInstructionItem(InstructionEnu.ISECT, 0x0F);

			AddInstructionItem(InstructionEnu.ALIGNPTS, 0x27);
			AddInstructionItem(InstructionEnu.IP, 0x39);
			AddInstructionItem(InstructionEnu.UTP, 0x29);
			AddInstructionItem(InstructionEnu.IUP, 0x30, 0x31, 1);

			AddInstructionItem(InstructionEnu.DELTAP1, 0x5D);
			AddInstructionItem(InstructionEnu.DELTAP2, 0x71);
			AddInstructionItem(InstructionEnu.DELTAP3, 0x72);
			AddInstructionItem(InstructionEnu.DELTAC1, 0x73);
			AddInstructionItem(InstructionEnu.DELTAC2, 0x74);
			AddInstructionItem(InstructionEnu.DELTAC3, 0x75);

			AddInstructionItem(InstructionEnu.DUP, 0x20);
			AddInstructionItem(InstructionEnu.POP, 0x21);
			AddInstructionItem(InstructionEnu.CLEAR, 0x22);
			AddInstructionItem(InstructionEnu.SWAP, 0x23);
			AddInstructionItem(InstructionEnu.DEPTH, 0x24);
			AddInstructionItem(InstructionEnu.CINDEX, 0x25);
			AddInstructionItem(InstructionEnu.MINDEX, 0x26);
			AddInstructionItem(InstructionEnu.ROLL, 0x8A);

			AddInstructionItem(InstructionEnu.LT, 0x50);
			AddInstructionItem(InstructionEnu.LTEQ, 0x51);
			AddInstructionItem(InstructionEnu.GT, 0x52);
			AddInstructionItem(InstructionEnu.GTEQ, 0x53);
			AddInstructionItem(InstructionEnu.EQ, 0x54);
			AddInstructionItem(InstructionEnu.NEQ, 0x55);
			AddInstructionItem(InstructionEnu.ODD, 0x56);
			AddInstructionItem(InstructionEnu.EVEN, 0x57);
			AddInstructionItem(InstructionEnu.AND, 0x5A);
			AddInstructionItem(InstructionEnu.OR, 0x5B);
			AddInstructionItem(InstructionEnu.NOT, 0x5C);

			AddInstructionItem(InstructionEnu.IF, 0x58);
			AddInstructionItem(InstructionEnu.EIF, 0x59);
			AddInstructionItem(InstructionEnu.ELSE, 0x1B);

			AddInstructionItem(InstructionEnu.JMPR, 0x1C);
			AddInstructionItem(InstructionEnu.JROT, 0x78);
			AddInstructionItem(InstructionEnu.JROF, 0x79);

			AddInstructionItem(InstructionEnu.ADD, 0x60);
			AddInstructionItem(InstructionEnu.SUB, 0x61);
			AddInstructionItem(InstructionEnu.DIV, 0x62);
			AddInstructionItem(InstructionEnu.MUL, 0x63);
			AddInstructionItem(InstructionEnu.ABS, 0x64);
			AddInstructionItem(InstructionEnu.NEG, 0x65);
			AddInstructionItem(InstructionEnu.FLOOR, 0x66);
			AddInstructionItem(InstructionEnu.CEILING, 0x67);
			AddInstructionItem(InstructionEnu.MAX, 0x8B);
			AddInstructionItem(InstructionEnu.MIN, 0x8C);

			// Two distance-type bits; ExecuteStream rounds the same way for all four ROUND
			// opcodes.
			AddInstructionItem(InstructionEnu.ROUND, 0x68, 0x6B, 2);
			AddInstructionItem(InstructionEnu.NROUND, 0x6C, 0x6F, 2);

			AddInstructionItem(InstructionEnu.FDEF, 0x2C);
			AddInstructionItem(InstructionEnu.ENDF, 0x2D);

			AddInstructionItem(InstructionEnu.CALL, 0x2B);
			AddInstructionItem(InstructionEnu.LOOPCALL, 0x2A);

			AddInstructionItem(InstructionEnu.IDEF, 0x89);

			AddInstructionItem(InstructionEnu.DEBUG, 0x4F);

			AddInstructionItem(InstructionEnu.GETINFO, 0x88);
		}

		/// <summary>
		/// Single-opcode form: a one-byte range with no flag bits.
		/// </summary>
		private static void AddInstructionItem(InstructionEnu pInstruction, int pRange)
		{
			AddInstructionItem(pInstruction, pRange, pRange, 0);
		}

		private static void AddInstructionItem(InstructionEnu pInstruction, int pRangeBegin, int pRangeEnd, int pFlagCount)
		{
			InstructionItem instructionItem = new InstructionItem(pInstruction, pRangeBegin, pRangeEnd, pFlagCount);
			for (int r = pRangeBegin; r <= pRangeEnd; r++)
			{
				_instructionItemTable.Add(r, instructionItem);
			}
		}

		/// <summary>
		/// Same lookup as the one inlined in ExecuteStream; an unknown byte throws with the
		/// opcode's decimal value appended to the resource message.
		/// </summary>
		private static InstructionItem LookUpInstructionItem(int pInstruction)
		{
			InstructionItem instructionItem = null;

			if (_instructionItemTable.TryGetValue(pInstruction, out instructionItem))
			{
				return instructionItem;
			}

			throw new System.Exception(Mirilix.Properties.Resources.ErrMsgInvalidTrueTypeInstruction + pInstruction.ToString());
		}
		#endregion

		#region member variables
		/// <summary>
		/// Supplies the CVT, stored functions, ppem and point size; FDEF writes functions into it,
		/// so definitions outlive a single Run.
		/// </summary>
		TTFont _font;

		// currently used for our stack
		Dictionary<uint, uint> _storage;
		/// <summary>
		/// Operand stack with Last as the top; PopStack on an empty list dereferences a null Last
		/// and throws, and nothing between here and Run catches it.
		/// </summary>
		LinkedList<uint> _stack;

		/// <summary>
		/// _preProgramGraphicsState holds the state a Prep run left; _glyphProgramGraphicsState is
		/// what instructions read and write. Both start as one object, so a Fpgm run before any
		/// Prep changes the saved state too.
		/// </summary>
		GlyphGraphicsState _preProgramGraphicsState;
		GlyphGraphicsState _glyphProgramGraphicsState;
		/// <summary>
		/// _localData is the glyph's points (zone 1) during a Glyf run and null otherwise.
		/// _tempData is a GlyfData sized to the font's NumberOfPoints, left null when that count is
		/// 1 or less.
		/// </summary>
		GlyfData _localData;
		GlyfData _tempData;
		/// <summary>
		/// Set when a non-glyph program fails; Run then returns at once on every later call, glyph
		/// programs included.
		/// </summary>
		bool _panic;

		#endregion

		/// <summary>
		/// Selects how Run treats the program: Prep and Glyf get special handling, and Fpgm takes
		/// the default path.
		/// </summary>
		public enum ProgramEnum : int
		{
			Fpgm = 0,
			Prep = 1,
			Glyf = 2
		}

		#region Constructor

		public Interpreter(TTFont pFont)
		{
			PDFUtil.Report.MsgSilent("TrueType", "Interpreter Loaded");
			_font = pFont;
			_stack = new LinkedList<uint>();
			_storage = new Dictionary<uint, uint>();
			_preProgramGraphicsState = new GlyphGraphicsState();
			_glyphProgramGraphicsState = _preProgramGraphicsState;
			_localData = null;
			if (_font.NumberOfPoints > 1)
			{
				_tempData = new GlyfData((int)_font.NumberOfPoints);
			}
			_panic = false;
		}

		#endregion

		#region public methods

		/// <summary>
		/// Executes the whole buffer with no glyph data.
		/// </summary>
		public void Run(byte[] pBuffer, ProgramEnum pProgram)
		{
			Run(pBuffer, pBuffer.Length, pProgram, null);
		}

		public void Run(byte[] pBuffer, int pLength, ProgramEnum pProgram)
		{
			Run(pBuffer, pLength, pProgram, null);
		}

		/// <summary>
		/// pLength reaches ExecuteStream as a stop position; it equals a length only because the
		/// new stream starts at 0. Exceptions from unknown opcodes or an empty stack propagate to
		/// the caller.
		/// </summary>
		public void Run(byte[] pBuffer, int pLength, ProgramEnum pProgram, GlyfData pGlyfData)
		{
			if (_panic == true)
			{
				return;
			}

			// Operands never carry over between programs; storage and the CVT do.
			_stack.Clear();

			switch (pProgram)
			{
				case ProgramEnum.Glyf:
					{
						// Each glyph starts from a copy of the saved Prep state, so one glyph's
						// changes reach neither the next glyph nor the saved state.
						_glyphProgramGraphicsState = _preProgramGraphicsState.Clone();
						_localData = pGlyfData;
					}
					break;

				default:
					{
						// Non-glyph programs have no glyph points, so zone 1 resolves to null.
						// They also keep working on whatever object _glyphProgramGraphicsState
						// holds, which after a Glyf run is that glyph's copy.
						_localData = null;
					}
					break;
			}

			// use a memory stream so we can position forward and backwards
			MemoryStream s = new MemoryStream(pBuffer);
			// use a helper class to read TrueType data types from the stream
			TTReadStream buffer = new TTReadStream(s);
			// False only when an unimplemented instruction or a failed function call stopped
			// execution.
			bool returnValue = ExecuteStream(buffer, pLength);

			switch (pProgram)
			{
				case ProgramEnum.Prep:
					// A copy of the Prep result becomes the start state for later glyph programs.
					// This happens even when Prep failed, before the panic check below.
					_preProgramGraphicsState = _glyphProgramGraphicsState.Clone();
					break;

				case ProgramEnum.Glyf:
					{
						// BurnNew runs only after a successful glyph program; a failing one skips
						// it and, by returning here, never sets _panic.
						if (returnValue == true)
						{
							_localData.BurnNew();
						}
					}
					return;
			}

			// Only Fpgm and Prep runs reach this check.
			if (returnValue == false)
			{
				_panic = true;
				return;
			}
			return;
		}

		#endregion

		#region private methods
		/// <summary>
		/// Runs stored function pFunction pCount times, each time rewinding to Start and executing
		/// up to End, which FDEF set to the ENDF byte, so ENDF itself never runs. The stream is the
		/// one the FDEF appeared in and can be the caller's own, so its position is restored in
		/// finally and the caller resumes after its CALL. A pCount of zero or less runs nothing and
		/// returns true. An unknown function is logged and returns false.
		/// </summary>
		private bool ExecuteFunction(int pFunction, int pCount)
		{
			if (pCount > 1)
			{
				PDFUtil.Report.MsgSilent("TrueType", "LOOPCALL");
			}
			TTFont.TTFunction ttFunction = _font.FunctionLookup(pFunction);

			if (ttFunction != null)
			{
				TTReadStream stream = ttFunction.Stream;
				long position = stream.Position;

				try
				{
					for (int r = 0; r < pCount; r++)
					{
						stream.Position = ttFunction.Start;

						if (ExecuteStream(stream, ttFunction.End) == false)
							return false;
					}
				}
				finally
				{
					stream.Position = position;
				}
			}
			else
			{
				// log an error
				PDFUtil.Report.Err("TrueType", "Invalid Function: " + pFunction.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Storage is sparse: any uint location can be written, and GetStorage returns 0 for a
		/// location never written.
		/// </summary>
		private void SetStorage(uint pLocation, uint pValue)
		{
			_storage[pLocation] = pValue;
		}

		private uint GetStorage(uint pLocation)
		{
			uint val = 0;
			if (_storage.TryGetValue(pLocation, out val) == true)
			{
				return val;
			}

			return 0;
		}

		private void PushStack(uint pValue)
		{
			_stack.AddLast(pValue);
		}

		private uint PopStack()
		{
			uint retValue = (uint)_stack.Last.Value;
			_stack.RemoveLast();
			return retValue;
		}

		/// <summary>
		/// Zone pointer 0 resolves to the glyph's points when it is 1; any other value gives the
		/// temporary data, which is null for fonts with one point or fewer.
		/// </summary>
		private GlyfData GEP0
		{
			get
			{
				if (_glyphProgramGraphicsState.Gep0 == 1)
				{
					return _localData;
				}

				return _tempData;
			}
		}

		private GlyfData GEP1
		{
			get
			{
				if (_glyphProgramGraphicsState.Gep1 == 1)
				{
					return _localData;
				}

				return _tempData;
			}
		}

		private GlyfData GEP2
		{
			get
			{
				if (_glyphProgramGraphicsState.Gep2 == 1)
				{
					return _localData;
				}

				return _tempData;
			}
		}

		/// <summary>
		/// Returns a fresh instance on each call; callers assign it straight into the graphics
		/// state.
		/// </summary>
		private static F2Dot14Vector SvtcaX()
		{
			return new F2Dot14Vector(0x00004000, 0);
		}

		private static F2Dot14Vector SvtcaY()
		{
			return new F2Dot14Vector(0x00000000, 0x00004000);
		}

		/// <summary>
		/// Logs the instruction name and returns false. ExecuteStream returns that value directly,
		/// which stops the rest of the stream, any calling function and the enclosing Run.
		/// </summary>
		private bool NotImplemented(InstructionItem pItem)
		{
			PDFUtil.Report.MsgSilent("TrueType", "Unimplemented: " + pItem.ToString());
			return false;
		}

		/// <summary>
		/// Executes the instructions in the stream up to the given length
		/// </summary>
		/// <param name="pBuffer">TTReadStream data</param>
		/// <param name="pLength">Position at which execution stops</param>
		/// <returns>false if an unimplemented instruction was reached, true otherwise.</returns>
		private bool ExecuteStream(TTReadStream pBuffer, int pLength)
		{
            // Scratch variables shared across cases; valCVT and numToSet in particular hold
            // unrelated values depending on the instruction.
            int setValues = 0;
            int numToSet = 0;
            uint tempUint = 0;
            uint valCVT = 0;
            uint argument1 = 0;
            uint argument2 = 0;
            uint wholeComponent = 0;

			// we need to be able to search the array in any position
			LinkedListNode<uint> node = null;

			// next, we loop while we are reading it from the stream
			while (!pBuffer.EOF && pBuffer.Position < pLength)
			{
				// read the current instruction from the buffer
				int instructionValue = pBuffer.ReadUByte();
				InstructionItem item;

				// A byte outside the opcode table throws instead of being skipped, which ends the
				// whole Run.
				if (_instructionItemTable.TryGetValue(instructionValue, out item) == false)
				{
					throw new System.Exception(Mirilix.Properties.Resources.ErrMsgInvalidTrueTypeInstruction + instructionValue.ToString());
				}

				// Cases that return end this stream, and cases that break continue with the next
				// byte. Opcodes with no case here, such as EIF, ENDF, RTG and ROFF, are read and
				// have no effect.
				switch (item.Instruction)
				{
					case InstructionEnu.NPUSHB:
					{
						// push the count of the following byte values onto the stack
							numToSet = pBuffer.ReadUByte();
							// The byte after the opcode is the count, 0 to 255, followed by that
							// many unsigned bytes.
							for (setValues = 0; setValues < numToSet; setValues++)
						{
								PushStack(pBuffer.ReadUByte());
						}
						}
						break;

					case InstructionEnu.NPUSHW:
					{
						// push the count of the following byte values onto the stack
							numToSet = pBuffer.ReadUByte();
							// Same count byte, but each value is a 16-bit word read with ReadShort
							// and widened to uint.
							for (setValues = 0; setValues < numToSet; setValues++)
						{
								PushStack((uint)pBuffer.ReadShort());
						}
						}
						break;

					case InstructionEnu.PUSHB:
					{
							// (v & 1) + (v & 2) + (v & 4) equals v & 7, so 0xB2 pushes 3 bytes.
							numToSet = (instructionValue & 1) + (instructionValue & 2) + (instructionValue & 4) + 1;
							for (setValues = 0; setValues < numToSet; setValues++)
						{
								PushStack(pBuffer.ReadUByte());
						}
						}
						break;

					case InstructionEnu.PUSHW:
					{
							// Same count rule for words: 0xB8 pushes one word and 0xBF pushes
							// eight.
							numToSet = (instructionValue & 1) + (instructionValue & 2) + (instructionValue & 4) + 1;
							for (setValues = 0; setValues < numToSet; setValues++)
						{
								PushStack((uint)pBuffer.ReadShort());
						}
						}
						break;

					case InstructionEnu.RS:
						{
								// The top is the storage location; the stored value, or 0 if none
								// was written, takes its place.
								argument2 = PopStack();
								argument1 = GetStorage(argument2);
								PushStack(argument1);
							}
							break;

					case InstructionEnu.WS:
					{
							// The value is on top and the location beneath it.
							argument1 = PopStack();
							argument2 = PopStack();
							SetStorage(argument2, argument1);
						}
						break;

					case InstructionEnu.WCVTP:
						{
							// The value is on top and the CVT index beneath; the value is written
							// as 26.6 pixels.
							valCVT = PopStack();
							argument2 = PopStack();
							_font.CvtTable.SetF26Dot6((int)argument2, (int)valCVT);
						}
						break;

					case InstructionEnu.WCVTF:
						{
							// The value is written in font units, and only its low 16 bits survive
							// the short cast.
							argument1 = PopStack();
							argument2 = PopStack();
							_font.CvtTable.SetFUnit((int)argument2, (short)argument1);
						}
						break;

					case InstructionEnu.RCVT:
						{
							argument2 = PopStack();
							valCVT = (uint)_font.CvtTable.GetVal((int)argument2);
							PushStack(valCVT);
						}
						break;

					case InstructionEnu.SVTCA:
					{
						// Odd opcodes select the x axis and even ones the y axis: 0x01 gives
						// (0x4000, 0) and 0x00 gives (0, 0x4000). The dual follows through the
						// ProjectionVector setter.
						if ((instructionValue & 1) == 1)
						{
								_glyphProgramGraphicsState.ProjectionVector = SvtcaX();
								_glyphProgramGraphicsState.FreedomVector = SvtcaX();
						}
						else
						{
								_glyphProgramGraphicsState.ProjectionVector = SvtcaY();
								_glyphProgramGraphicsState.FreedomVector = SvtcaY();
						}
					}
					break;

					case InstructionEnu.SPVTCA:
					{
						if ((instructionValue & 1) == 1)
						{
								_glyphProgramGraphicsState.ProjectionVector = SvtcaX();
						}
						else
						{
								_glyphProgramGraphicsState.ProjectionVector = SvtcaY();
						}
					}
					break;

					case InstructionEnu.SFVTCA:
					{
						if ((instructionValue & 1) == 1)
						{
								_glyphProgramGraphicsState.FreedomVector = SvtcaX();
						}
						else
						{
								_glyphProgramGraphicsState.FreedomVector = SvtcaY();
						}
					}
					break;

					case InstructionEnu.SPVTL:
					{
							// The top is a point in zone 2 and the one beneath is a point in zone
							// 1. The vector runs from the first point to the second in current
							// coordinates, and an odd opcode rotates it. Points (0, 0) and (128,
							// 0) give (1.0, 0), or (0, 1.0) when rotated.
							argument1 = PopStack();
							argument2 = PopStack();

							int x1 = GEP2.GetXCoord((int)argument1);
							int y1 = GEP2.GetYCoord((int)argument1);

							int x2 = GEP1.GetXCoord((int)argument2);
							int y2 = GEP1.GetYCoord((int)argument2);

							_glyphProgramGraphicsState.ProjectionVector = F2Dot14Vector.CreateFromPoint(x2 - x1, y2 - y1, ((instructionValue & 1) == 1));
						}
						break;

					case InstructionEnu.SFVTL:
					{
							// Same operand order and rule as SPVTL, applied to the freedom vector.
							argument1 = PopStack();
							argument2 = PopStack();

							int x1 = GEP2.GetXCoord((int)argument1);
							int y1 = GEP2.GetYCoord((int)argument1);

							int x2 = GEP1.GetXCoord((int)argument2);
							int y2 = GEP1.GetYCoord((int)argument2);

							_glyphProgramGraphicsState.FreedomVector = F2Dot14Vector.CreateFromPoint(x2 - x1, y2 - y1, ((instructionValue & 1) == 1));
						}
						break;

					case InstructionEnu.SFVTPV:
					{
							// The freedom vector becomes a copy of the current projection; the
							// dual vector is untouched.
							_glyphProgramGraphicsState.FreedomVector = _glyphProgramGraphicsState.ProjectionVector.Clone();
						}
						break;

					case InstructionEnu.SDPVTL:
					{
							// Uses current coordinates as SPVTL does and sets the dual vector,
							// then copies it into the projection. The ProjectionVector setter
							// reassigns the dual, so both end up as that one new copy.
							argument1 = PopStack();
							argument2 = PopStack();

							int x1 = GEP2.GetXCoord((int)argument1);
							int y1 = GEP2.GetYCoord((int)argument1);

							int x2 = GEP1.GetXCoord((int)argument2);
							int y2 = GEP1.GetYCoord((int)argument2);

							_glyphProgramGraphicsState.DualProjectionVector = F2Dot14Vector.CreateFromPoint(x2 - x1, y2 - y1, ((instructionValue & 1) == 1));

							_glyphProgramGraphicsState.ProjectionVector = _glyphProgramGraphicsState.DualProjectionVector.Clone();
						}
						break;

					case InstructionEnu.SPVFS:
					{
							// y is on top and x beneath it. Each is a 2.14 value of which the
							// constructor keeps only the low 16 bits, and the result is not
							// normalised.
							uint y = PopStack();
							uint x = PopStack();
							_glyphProgramGraphicsState.ProjectionVector = new F2Dot14Vector(unchecked((int)x), unchecked((int)y));
						}
						break;

					case InstructionEnu.SFVFS:
					{
							uint y = PopStack();
							uint x = PopStack();
							_glyphProgramGraphicsState.FreedomVector = new F2Dot14Vector(unchecked((int)x), unchecked((int)y));
						}
						break;

					case InstructionEnu.GPV:
					{
							// Pushes x first so that y ends on top, the same order SPVFS pops; a
							// negative component goes out as its 32-bit two's-complement bits.
							PushStack(_glyphProgramGraphicsState.ProjectionVector.X);
							PushStack(_glyphProgramGraphicsState.ProjectionVector.Y);
						}
						break;

					case InstructionEnu.GFV:
					{
							PushStack(_glyphProgramGraphicsState.FreedomVector.X);
							PushStack(_glyphProgramGraphicsState.FreedomVector.Y);
						}
						break;

					case InstructionEnu.SRP0:
						{
							_glyphProgramGraphicsState.Rp0 = (int)PopStack();
						}
						break;

					case InstructionEnu.SRP1:
					{
							_glyphProgramGraphicsState.Rp1 = (int)PopStack();
						}
						break;

					case InstructionEnu.SRP2:
					{
							_glyphProgramGraphicsState.Rp2 = (int)PopStack();
						}
						break;

					case InstructionEnu.SZP0:
					{
							tempUint = PopStack();
							// Any popped value is stored; GEP0 later treats 1 as the glyph zone
							// and everything else as the temporary zone.
							_glyphProgramGraphicsState.Gep0 = (int)tempUint;
						}
						break;

					case InstructionEnu.SZP1:
					{
							tempUint = PopStack();
							_glyphProgramGraphicsState.Gep1 = (int)tempUint;
						}
						break;

					case InstructionEnu.SZP2:
					{
							tempUint = PopStack();
							_glyphProgramGraphicsState.Gep2 = (int)tempUint;
						}
						break;

					case InstructionEnu.SZPS:
					{
							tempUint = PopStack();
							// One operand sets all three zone pointers.
							_glyphProgramGraphicsState.Gep0 = (int)tempUint;
							_glyphProgramGraphicsState.Gep1 = (int)tempUint;
							_glyphProgramGraphicsState.Gep2 = (int)tempUint;
						}
						break;

					case InstructionEnu.SROUND:
							// Rounding state is not modelled. The operand is popped only so later
							// instructions read the right stack entries.
							PopStack();
							break;

					case InstructionEnu.S45ROUND:
							PopStack();
							break;

					case InstructionEnu.INSTCTRL:
						{
							// Takes two operands and discards both.
							PopStack();
							PopStack();
						}
						break;

					case InstructionEnu.SLOOP:
							return NotImplemented(item);

					case InstructionEnu.SMD:
							PopStack();
							break;

					case InstructionEnu.SCANCTRL:
						{
							// Scan-conversion settings are popped and ignored in the same way.
							PopStack();
						}
						break;

					case InstructionEnu.SCANTYPE:
						{
							PopStack();
						}
						break;

					case InstructionEnu.SCVTCI:
							PopStack();
							break;

					case InstructionEnu.SSWCI:
							PopStack();
							break;

					case InstructionEnu.SSW:
							PopStack();
							break;

					case InstructionEnu.FLIPON:
					{
							// Auto-flip affects only MIRP's sign check.
							_glyphProgramGraphicsState.AutoFlip = true;
						}
						break;

					case InstructionEnu.FLIPOFF:
					{
							_glyphProgramGraphicsState.AutoFlip = false;
						}
						break;

					case InstructionEnu.SANGW:
							PopStack();
							break;

					case InstructionEnu.SDB:
							PopStack();
							break;

					case InstructionEnu.SDS:
							PopStack();
							break;

					case InstructionEnu.GC:
						{
							argument1 = PopStack();
							// Pushes the point's coordinate on the projection. An odd opcode uses
							// original coordinates with the dual vector; an even one uses current
							// coordinates.
							int proj = F2Dot14Vector.Project(_glyphProgramGraphicsState, GEP2, argument1, ((instructionValue & 1) == 1));
							PushStack((uint)proj);
						}
						break;

					case InstructionEnu.SCFS:
						{
							// The value is on top and the point beneath. The point moves along the
							// freedom vector by the value minus its current projection: value 320
							// and projection 256 move it by 64.
							valCVT = PopStack();
							argument1 = PopStack();
							int proj = F2Dot14Vector.Project(_glyphProgramGraphicsState, GEP2, argument1, false);
							int diff = (int)valCVT - proj;

							F2Dot14Vector.Move(_glyphProgramGraphicsState, GEP2, argument1, diff);
						}
						break;

					case InstructionEnu.MD:
						{
							// The top is a point in zone 1 and the one beneath is a point in zone
							// 0. Measure returns the zone-0 point's projection minus the zone-1
							// point's, and bit 0 selects original coordinates.
							argument2 = PopStack();
							argument1 = PopStack();
							int dist = F2Dot14Vector.Measure(_glyphProgramGraphicsState, GEP1, argument2, GEP0, argument1, ((instructionValue & 1) == 1));
							PushStack((uint)dist);
						}
						break;

					case InstructionEnu.MPPEM:
						{
							PushStack((uint)_font.PixelsPerEm);
						}
						break;

					case InstructionEnu.MPS:
						{
							// Converts the float point size to 26.6.
							PushStack((uint)FixedPoint.FloatToF26Dot6(_font.PointSize));
						}
						break;

					case InstructionEnu.FLIPRGON:
					case InstructionEnu.FLIPRGOFF:
					case InstructionEnu.FLIPPT:
						return NotImplemented(item);

					case InstructionEnu.SHC:
					case InstructionEnu.SHZ:
					case InstructionEnu.SHPIX:
					case InstructionEnu.SHP:
						return NotImplemented(item);

					case InstructionEnu.MSIRP:
						{
							// The distance is on top and the point beneath. The point moves so its
							// current distance from rp0 equals the value: current 96 and value 128
							// give a move of 32. rp1 takes rp0, rp2 takes the point, and an odd
							// opcode also makes the point rp0.
							valCVT = PopStack();
							argument1 = PopStack();
							int currDistance = F2Dot14Vector.Measure(_glyphProgramGraphicsState, GEP0, (uint)_glyphProgramGraphicsState.Rp0, GEP1, argument1, false);
							int delta = (int)valCVT - currDistance;
							F2Dot14Vector.Move(_glyphProgramGraphicsState, GEP1, argument1, delta);
							_glyphProgramGraphicsState.Rp1 = _glyphProgramGraphicsState.Rp0;
							_glyphProgramGraphicsState.Rp2 = (int)argument1;
							if ((instructionValue & 1) == 1)
							{
								_glyphProgramGraphicsState.Rp0 = (int)argument1;
							}
						}
						break;

					case InstructionEnu.MDAP:
						{
							// Only reference points and touch flags change; the point is neither
							// moved nor rounded, whatever bit 0 says.
							argument1 = PopStack();
							_glyphProgramGraphicsState.Rp0 = (int)argument1;
							_glyphProgramGraphicsState.Rp1 = (int)argument1;
							F2Dot14Vector.Touch(_glyphProgramGraphicsState, GEP0, argument1);
						}
						break;

					case InstructionEnu.MIAP:
						{
							// The CVT index is on top and the point beneath. The point moves so
							// its current projection equals the CVT entry, with no rounding.
							numToSet = (int)PopStack();
							argument1 = PopStack();

							valCVT = (uint)_font.CvtTable.GetVal(numToSet);
							int dist = (int)valCVT - F2Dot14Vector.Project(_glyphProgramGraphicsState, GEP0, argument1, false);

							F2Dot14Vector.Move(_glyphProgramGraphicsState, GEP0, argument1, dist);
							_glyphProgramGraphicsState.Rp0 = (int)argument1;
							_glyphProgramGraphicsState.Rp1 = (int)argument1;
						}
						break;

					case InstructionEnu.MDRP:
						{
							argument1 = PopStack();

							// Restores the point's original distance from rp0: original 200 and
							// current 180 give a move of 20. Of the flag bits, only 0x10 is read,
							// and it makes the point rp0.
							int origDistance = F2Dot14Vector.Measure(_glyphProgramGraphicsState, GEP0, (uint)_glyphProgramGraphicsState.Rp0, GEP1, argument1, true);
							int currDistance = F2Dot14Vector.Measure(_glyphProgramGraphicsState, GEP0, (uint)_glyphProgramGraphicsState.Rp0, GEP1, argument1, false);
							int delta = origDistance - currDistance;
							F2Dot14Vector.Move(_glyphProgramGraphicsState, GEP1, argument1, delta);
							_glyphProgramGraphicsState.Rp1 = _glyphProgramGraphicsState.Rp0;
							_glyphProgramGraphicsState.Rp2 = (int)argument1;
							if ((instructionValue & 16) == 16)
							{
								_glyphProgramGraphicsState.Rp0 = (int)argument1;
							}
						}
						break;

					case InstructionEnu.MIRP:
						{
							// The CVT index is on top and the point beneath. The CVT value becomes
							// the target distance from rp0, and with auto-flip on its sign is
							// checked against the original distance.
							numToSet = (int)PopStack();
							argument1 = PopStack();

							valCVT = (uint)_font.CvtTable.GetVal(numToSet);

							int cvt = (int)valCVT;

							int currDistance = F2Dot14Vector.Measure(_glyphProgramGraphicsState, GEP0, (uint)_glyphProgramGraphicsState.Rp0, GEP1, argument1, true);

							// XOR of two ints is negative exactly when their signs differ: an
							// original distance of -64 with CVT 128 gives a target of -128.
							if (_glyphProgramGraphicsState.AutoFlip)
							{
							// if the sign of the difference between the outline value & primary cvt value is negative then flip the sign of cvt
							if ((currDistance ^ cvt) < 0)
								cvt = -cvt;
							}

							// The move is the target minus the current distance, leaving the point
							// at the target distance from rp0 along the projection.
							int delta = cvt - F2Dot14Vector.Measure(_glyphProgramGraphicsState, GEP0, (uint)_glyphProgramGraphicsState.Rp0, GEP1, argument1, false);

							F2Dot14Vector.Move(_glyphProgramGraphicsState, GEP1, argument1, delta);
							_glyphProgramGraphicsState.Rp1 = _glyphProgramGraphicsState.Rp0;
							_glyphProgramGraphicsState.Rp2 = (int)argument1;
							if ((instructionValue & 16) == 16)
							{
								_glyphProgramGraphicsState.Rp0 = (int)argument1;
							}
						}
						break;

					case InstructionEnu.ALIGNRP:
						{
							// Moves the point by minus its current distance from rp0, which puts
							// it level with rp0 on the projection. It handles one point per
							// instruction and leaves the reference points unchanged.
							argument1 = PopStack();

							int currDistance = F2Dot14Vector.Measure(_glyphProgramGraphicsState, GEP0, (uint)_glyphProgramGraphicsState.Rp0, GEP1, argument1, false);

							F2Dot14Vector.Move(_glyphProgramGraphicsState, GEP1, argument1, -currDistance);
						}
						break;

					case InstructionEnu.AA:
							PopStack();
							break;

					case InstructionEnu.ISECT:
					case InstructionEnu.ALIGNPTS:
						return NotImplemented(item);

					case InstructionEnu.IP:
						{
							// Interpolates the point between rp1 in zone 0 and rp2 in zone 1.
							// origDist and curDist are the current projections of rp1 and rp2, and
							// origApex and curApex are their original ones. The Range values are
							// how far each reference point has moved.
							argument1 = PopStack();

							int origDist = F2Dot14Vector.Project(_glyphProgramGraphicsState, GEP0, (uint)_glyphProgramGraphicsState.Rp1, false);
							int origApex = F2Dot14Vector.Project(_glyphProgramGraphicsState, GEP0, (uint)_glyphProgramGraphicsState.Rp1, true);

							int curDist = F2Dot14Vector.Project(_glyphProgramGraphicsState, GEP1, (uint)_glyphProgramGraphicsState.Rp2, false);
							int curApex = F2Dot14Vector.Project(_glyphProgramGraphicsState, GEP1, (uint)_glyphProgramGraphicsState.Rp2, true);

							int target = F2Dot14Vector.Project(_glyphProgramGraphicsState, GEP2, argument1, true);

							// target is the point's original projection, which the branches below
							// map to its new position.
							int origRange = origDist - origApex;
							int curRange = curDist - curApex;

							// References that were originally level leave no span to interpolate
							// in, so the point shifts by half the sum of the two reference moves,
							// via FixedPoint.MulF26Dot6 with 0.5: moves of 64 and 0 shift it by
							// 32.
							if (origApex == curApex)
							{
								valCVT = (uint)(target + FixedPoint.MulF26Dot6(origRange + curRange, FixedPoint.FloatToF26Dot6(0.5f)));
							}
							else if (origApex < curApex)
							{
								// Outside the original span the point follows the shift of the
								// nearer reference. Inside the span it is stretched linearly: with
								// rp1 original 0 and current 0, and rp2 original 640 and current
								// 704, a target of 320 lands at 0 + 320 × 704 / 640 = 352.
								if (target <= origApex)
								{
									valCVT = (uint)(target + origRange);
								}
								else if (target > curApex)
								{
									valCVT = (uint)(target + curRange);
								}
								else
								{
									valCVT = (uint)(origDist + FixedPoint.DivF26Dot6(FixedPoint.MulF26Dot6(target - origApex, curDist - origDist), curApex - origApex));
								}
							}
							else
							{
								// Mirror case where rp2 lies originally before rp1; the same
								// formula serves both orders because numerator and denominator
								// change sign together.
								if (target <= curApex)
								{
									valCVT = (uint)(target + curRange);
								}
								else if (target > origApex)
								{
									valCVT = (uint)(target + origRange);
								}
								else
								{
									valCVT = (uint)(origDist + FixedPoint.DivF26Dot6(FixedPoint.MulF26Dot6(target - origApex, curDist - origDist), curApex - origApex));
								}
							}

							// valCVT now holds the new projection, and the point moves by its
							// difference from the current projection.
							int dist = (int)valCVT - F2Dot14Vector.Project(_glyphProgramGraphicsState, GEP2, argument1, false);
							F2Dot14Vector.Move(_glyphProgramGraphicsState, GEP2, argument1, dist);
						}
						break;

					case InstructionEnu.UTP:
						{
							argument1 = PopStack();
							// Clears touch flags in zone 0 on the axes the freedom vector selects.
							F2Dot14Vector.UnTouch(_glyphProgramGraphicsState, GEP0, argument1);
						}
						break;

					case InstructionEnu.IUP:
					{
						// An odd opcode interpolates x and an even one y, across the points of
						// zone 2.
						if ((instructionValue & 1) == 1)
						{
								GEP2.InteroplateX();
						}
						else
						{
								GEP2.InteroplateY();
						}
					}
					break;

					case InstructionEnu.DELTAP1:
					case InstructionEnu.DELTAP2:
					case InstructionEnu.DELTAP3:
					case InstructionEnu.DELTAC1:
					case InstructionEnu.DELTAC2:
					case InstructionEnu.DELTAC3:
						{
							// Deltas are not applied: the count is popped, then that many pairs
							// are discarded, so a count of 3 pops six more values.
							valCVT = PopStack();

							for (numToSet = 0; numToSet < valCVT; numToSet++)
							{
								PopStack();
								PopStack();
							}
						}
						break;

					case InstructionEnu.DUP:
						{
							argument1 = PopStack();
							PushStack(argument1);
							PushStack(argument1);
						}
						break;

					case InstructionEnu.POP:
							PopStack();
							break;

					case InstructionEnu.CLEAR:
							_stack.Clear();
							break;

					case InstructionEnu.SWAP:
						{
							argument2 = PopStack();
							argument1 = PopStack();
							PushStack(argument2);
							PushStack(argument1);
						}
						break;

					case InstructionEnu.DEPTH:
						{
							// The count is taken before the push, so an empty stack pushes 0.
							wholeComponent = (uint)_stack.Count;
							PushStack(wholeComponent);
						}
						break;

					case InstructionEnu.CINDEX:
						{
							// Index 1 is the top once the index itself is popped. The loop walks k
							// − 1 nodes down and pushes a copy, so with a b c (c on top) and k = 3
							// it pushes a.
							valCVT = PopStack();
							node = _stack.Last;
							for (numToSet = 0; numToSet < (valCVT - 1); numToSet++)
							{
								node = node.Previous;
							}
							PushStack((uint)node.Value);
						}
						break;

					case InstructionEnu.MINDEX:
						{
							// Like CINDEX, but the node is removed first, so the element moves
							// instead of being copied: a b c with k = 3 becomes b c a.
							valCVT = PopStack();
							node = _stack.Last;
							for (numToSet = 0; numToSet < (valCVT - 1); numToSet++)
							{
								node = node.Previous;
							}
							_stack.Remove(node);
							PushStack((uint)node.Value);
						}
						break;

					case InstructionEnu.ROLL:
						{
							// Pops the top three and pushes them back so the third from the top
							// ends on top: a b c (c on top) becomes b c a.
							argument2 = PopStack();
							argument1 = PopStack();
							wholeComponent = PopStack();

							PushStack(argument1);
							PushStack(argument2);
							PushStack(wholeComponent);
						}
						break;

					case InstructionEnu.LT:
						{
							// Compares the second operand with the top as signed values and pushes
							// 1 or 0; the int cast makes 0xFFFFFFFF read as -1.
							argument2 = PopStack();
							argument1 = PopStack();
							PushStack((uint)((int)argument1 < (int)argument2 ? 1 : 0));
						}
						break;

					case InstructionEnu.LTEQ:
						{
							argument2 = PopStack();
							argument1 = PopStack();
							PushStack((uint)((int)argument1 <= (int)argument2 ? 1 : 0));
						}
						break;

					case InstructionEnu.GT:
						{
							argument2 = PopStack();
							argument1 = PopStack();
							PushStack((uint)((int)argument1 > (int)argument2 ? 1 : 0));
						}
						break;

					case InstructionEnu.GTEQ:
						{
							argument2 = PopStack();
							argument1 = PopStack();
							PushStack((uint)((int)argument1 >= (int)argument2 ? 1 : 0));
						}
						break;

					case InstructionEnu.EQ:
						{
							argument2 = PopStack();
							argument1 = PopStack();
							// Equality needs no signed cast, because bit patterns are compared.
							PushStack((uint)(argument1 == argument2 ? 1 : 0));
						}
						break;

					case InstructionEnu.NEQ:
						{
							argument2 = PopStack();
							argument1 = PopStack();
							PushStack((uint)(argument1 != argument2 ? 1 : 0));
						}
						break;

					case InstructionEnu.ODD:
						{
							valCVT = PopStack();
							// Rounds the value as 26.6, shifts it down to whole pixels and tests
							// parity: 192 (3.0) pushes 1.
							PushStack((uint)(((FixedPoint.RoundF26Dot6((int)valCVT) >> 6) % 2) == 1 ? 1 : 0));
						}
						break;

					case InstructionEnu.EVEN:
						{
							valCVT = PopStack();
							PushStack((uint)(((FixedPoint.RoundF26Dot6((int)valCVT) >> 6) % 2) == 0 ? 1 : 0));
						}
						break;

					case InstructionEnu.AND:
						{
							argument2 = PopStack();
							argument1 = PopStack();
							// Any nonzero operand counts as true, since the uint compare treats
							// negative values as large positive ones.
							PushStack((uint)((argument1 > 0 && argument2 > 0) ? 1 : 0));
						}
						break;

					case InstructionEnu.OR:
						{
							argument2 = PopStack();
							argument1 = PopStack();
							PushStack((uint)((argument1 > 0 || argument2 > 0) ? 1 : 0));
						}
						break;

					case InstructionEnu.NOT:
						{
							argument1 = PopStack();
							PushStack((uint)(argument1 > 0 ? 0 : 1));
						}
						break;

					case InstructionEnu.IF:
						{
							// A nonzero condition falls into the then-part, where a later ELSE
							// skips the else-part. Zero scans forward, counting nested IFs, and
							// stops just after the matching ELSE or EIF, so execution resumes in
							// the else-part or after the block.
							argument1 = PopStack();

							// if we are false, we need to be able to jump to the next appropriiate instruction
							if (argument1 == 0)
							{
								bool done = false;
								int ifDepth = 0;

								while (done == false)
								{
									int instIndex;
									InstructionItem theItem;
									SkipToNextInstruction(pBuffer, out theItem, out instIndex);
									switch (theItem.Instruction)
									{
										case InstructionEnu.IF:
											{
												ifDepth++;
											}
											break;
										case InstructionEnu.EIF:
											{
												// The compare happens before the decrement: an EIF
												// at depth 0 ends the scan, and a nested one closes
												// a level.
												done = ifDepth-- == 0;
											}
											break;
										// if we skipped to an else instruction then execute the else statement
										case InstructionEnu.ELSE:
											{
												// An ELSE that belongs to a nested IF is passed
												// over.
												done = ifDepth == 0;
											}
											break;
									}
								}
							}
						}
						break;

					case InstructionEnu.ELSE:
						{
							// we hit this statement only if we're in the IF, so skip to the EIF
							InstructionEnu instruction;
							// The loop ends only at an EIF reached at depth 0. Because of the
							// short-circuit, the post-decrement runs only for EIFs, each closing
							// one nested level.
							int instIndex;
							int ifDepth = 0;

							do
							{
								InstructionItem theItem;
								SkipToNextInstruction(pBuffer, out theItem, out instIndex);
								instruction = theItem.Instruction;
								if (instruction == InstructionEnu.IF)
								{
									ifDepth++;
								}
							} while (instruction != InstructionEnu.EIF || ifDepth-- > 0);
						}
						break;

					case InstructionEnu.JMPR:
						{
							// The offset counts from the JMPR opcode byte, which has already been
							// read, hence the -1: offset 5 for an opcode at 100 moves the position
							// from 101 to 105. A negative offset jumps backwards.
							int val = (int)PopStack();
							pBuffer.Position += (val - 1);
						}
						break;

					case InstructionEnu.JROT:
					case InstructionEnu.JROF:
						return NotImplemented(item);

					case InstructionEnu.ADD:
						{
							// uint wraparound gives the same bits as signed addition.
							argument1 = PopStack();
							argument2 = PopStack();
							PushStack(argument2 + argument1);
						}
						break;

					case InstructionEnu.SUB:
						{
							// Pushes the second operand minus the top.
							argument1 = PopStack();
							argument2 = PopStack();
							PushStack(argument2 - argument1);
						}
						break;

					case InstructionEnu.DIV:
						{
							// Divides the second operand by the top one as 26.6 values.
							int val1 = (int)PopStack();
							int val2 = (int)PopStack();
							PushStack((uint)(FixedPoint.DivF26Dot6(val2, val1)));
						}
						break;

					case InstructionEnu.MUL:
						{
							int val1 = (int)PopStack();
							int val2 = (int)PopStack();
							PushStack((uint)(FixedPoint.MulF26Dot6(val1, val2)));
						}
						break;

					case InstructionEnu.ABS:
						{
							valCVT = PopStack();
							PushStack((uint)(FixedPoint.AbsF26Dot6((int)valCVT)));
						}
						break;

					case InstructionEnu.NEG:
						{
							int val = (int)PopStack();
							PushStack((uint)-val);
						}
						break;

					case InstructionEnu.FLOOR:
					case InstructionEnu.CEILING:
						return NotImplemented(item);

					case InstructionEnu.MAX:
						{
							// Compares signed values and pushes the larger operand's original
							// bits.
							argument1 = PopStack();
							argument2 = PopStack();
							PushStack(((int)argument1 > (int)argument2) ? argument1 : argument2);
						}
						break;

					case InstructionEnu.MIN:
						{
							argument1 = PopStack();
							argument2 = PopStack();
							PushStack(((int)argument1 < (int)argument2) ? argument1 : argument2);
						}
						break;

					case InstructionEnu.ROUND:
						{
							// Every ROUND opcode rounds the same way; the two distance-type bits
							// are not read.
							valCVT = PopStack();
							PushStack((uint)(FixedPoint.RoundF26Dot6((int)valCVT)));
						}
						break;

					case InstructionEnu.NROUND:
						{
							return NotImplemented(item);
						}

					case InstructionEnu.FDEF:
						{
							// Stores the function number with the position just after the FDEF
							// byte and the position of its ENDF, and leaves the stream after ENDF,
							// so the body is not executed now. SkipToNextInstruction steps over
							// push data, so a data byte equal to ENDF's opcode cannot end the
							// scan; the first ENDF closes the body.
							numToSet = (int)PopStack();

							int startPosition = (int)pBuffer.Position;

							// need to loop and find the ENDF
							InstructionEnu instruction;
							int instIndex;

							do
							{
								InstructionItem theItem;
								SkipToNextInstruction(pBuffer, out theItem, out instIndex);
								instruction = theItem.Instruction;
							} while (instruction != InstructionEnu.ENDF);

							// The position is past the one-byte ENDF, so subtracting 1 gives
							// ENDF's own offset, which ExecuteFunction uses as its exclusive stop.
							int endPosition = (int)pBuffer.Position - 1;

							_font.SetFunction(numToSet, pBuffer, startPosition, endPosition);
						}
						break;

					case InstructionEnu.CALL:
					{
							// A failing function fails its caller too, so a NotImplemented result
							// propagates all the way out.
							argument1 = PopStack();
							if (ExecuteFunction((int)argument1, 1) == false)
								return false;
						}
						break;

					case InstructionEnu.LOOPCALL:
					{
							// The function number is on top and the repeat count beneath.
							argument1 = PopStack();
							numToSet = (int)argument1;
							tempUint = PopStack();
							if (ExecuteFunction(numToSet, (int)tempUint) == false)
								return false;
						}
						break;

					case InstructionEnu.IDEF:
						return NotImplemented(item);

					case InstructionEnu.DEBUG:
						return NotImplemented(item);

					case InstructionEnu.GETINFO:
					{
							// Only selector bit 0 is answered, with 3; other selector bits add
							// nothing, so selector 6 pushes 0.
							numToSet = (int)PopStack();
							valCVT = 0x00;
							if ((numToSet & 0x01) == 0x01)
							{
								valCVT += 3;
							}

							PushStack((uint)valCVT);
						}
						break;
				}
			}

			return true;
		}

		/// <summary>
		/// Reads the next instruction from the stream and skips over its inline data
		/// </summary>
		/// <param name="pBuffer">TTReadStream containing data</param>
		/// <param name="pItem">The instruction that was read</param>
		/// <param name="pPosition">The opcode that was read</param>
		private void SkipToNextInstruction(TTReadStream pBuffer, out InstructionItem pItem, out int pPosition)
		{
			// Reads the next instruction without executing it and skips push data so those bytes
			// are never read as opcodes. pPosition receives the opcode byte, and an unknown opcode
			// throws through LookUpInstructionItem.
			pPosition = pBuffer.ReadUByte();
			pItem = LookUpInstructionItem(pPosition);
			byte numToSet;
			switch (pItem.Instruction)
			{
				case InstructionEnu.NPUSHB:
					{
						// skip the count of the following byte values
						numToSet = pBuffer.ReadUByte();
						// A count byte followed by that many data bytes.
						pBuffer.Position += numToSet;
					}
					break;

				case InstructionEnu.NPUSHW:
					{
						// skip the count of the following word values
						numToSet = pBuffer.ReadUByte();
						// Words take two bytes each, so a count of 3 skips 6 bytes.
						pBuffer.Position += numToSet * 2;
					}
					break;

				case InstructionEnu.PUSHB:
					{
						// The same v & 7 plus one count as in ExecuteStream: 0xB3 skips 4 bytes.
						numToSet = (byte)((pPosition & 1) + (pPosition & 2) + (pPosition & 4) + 1);
						pBuffer.Position += numToSet;
					}
					break;

				case InstructionEnu.PUSHW:
					{
						numToSet = (byte)((pPosition & 1) + (pPosition & 2) + (pPosition & 4) + 1);
						pBuffer.Position += numToSet * 2;
					}
					break;
			}

		}
		#endregion
	}
}
