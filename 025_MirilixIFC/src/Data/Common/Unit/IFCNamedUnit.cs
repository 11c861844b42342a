/*
 * Extends the unit base with a unit type read from the second child token of a parsed unit entity,
 * plus a dimensional-exponents slot. GenerateMembersFromEntityTokens runs the base parse, resets
 * both fields, then passes the token text at position 1 to String2IFCUnitEnum. String2IFCUnitEnum
 * maps a dotted enumeration literal such as .LENGTHUNIT. to an IFCUnitEnum value. IFCSIUnit calls
 * this parse first and then reads later positions of the same token list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Unit
{
    /// <summary>
    /// Holds the fields shared by named units. Parsing fills only UnitType, while Dimensions is
    /// cleared on each parse and left for callers to set.
    /// </summary>
    public class IFCNamedUnit: IFCUnit
    {
		protected IFCDimensionalExponents m_oDimensions = null;
		public IFCDimensionalExponents Dimensions { get => this.m_oDimensions; set => this.m_oDimensions = value; }

		/// <summary>
		/// Stays NULL until a parse finds a recognised literal at token position 1.
		/// </summary>
		protected IFCUnitEnum m_eUnitType = IFCUnitEnum.NULL;
		public IFCUnitEnum UnitType { get => this.m_eUnitType; set => this.m_eUnitType = value; }

		public IFCNamedUnit(int index = -1) : base(index)
		{
		}

		public IFCNamedUnit(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		/// <summary>
		/// This method parses the entity token list and populates the internal members of this object accordingly.
		/// </summary>
		/// <param name="entityTokens"></param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
		{
			// The chain through IFCUnit reaches the empty IFCBasicObject method, so no tokens are
			// consumed before this point.
			base.GenerateMembersFromEntityTokens(entityTokens);

			// These are reset first so a repeated parse never keeps values from an earlier token
			// list, and every early return below leaves them at these defaults.
			this.m_oDimensions = null;
			this.m_eUnitType = IFCUnitEnum.NULL;

			if (entityTokens == null || entityTokens.Count == 0)
			{
				return;
			}

			int nCount = entityTokens.Count();
			IFCEntityToken oToken = entityTokens[0];
			string xBuffer = oToken.EntityTokenBuffer;
			// With a single token there is no unit-type position, so UnitType stays NULL.
			if (nCount < 2)
			{
				return;
			}

			oToken = entityTokens[1];
			xBuffer = oToken.EntityTokenBuffer;
			// Position 1 holds the unit type; for example, .AREAUNIT. gives IFCUnitEnum.AREAUNIT.
			this.m_eUnitType = String2IFCUnitEnum(xBuffer);

		}

		/// <summary>
		/// Maps a dotted enumeration literal to IFCUnitEnum. Null, empty and unrecognised text all
		/// give NULL, so a caller cannot tell a missing value from an unknown one.
		/// </summary>
		public static IFCUnitEnum String2IFCUnitEnum(string buffer)
		{
			IFCUnitEnum eValue = IFCUnitEnum.NULL;
			if (string.IsNullOrEmpty(buffer))
			{
				return eValue;
			}

			// Normalising makes the match case-insensitive and ignores surrounding whitespace, so
			// " .lengthunit. " becomes .LENGTHUNIT. and matches below. The dots are part of every
			// case label, so a bare LENGTHUNIT falls to default.
			buffer = buffer.Trim().ToUpperInvariant();
			switch (buffer)
			{
				case ".ABSORBEDDOSEUNIT.":
					{
						eValue = IFCUnitEnum.ABSORBEDDOSEUNIT;
						break;
					}
				case ".AMOUNTOFSUBSTANCEUNIT.":
					{
						eValue = IFCUnitEnum.AMOUNTOFSUBSTANCEUNIT;
						break;
					}
				case ".AREAUNIT.":
					{
						eValue = IFCUnitEnum.AREAUNIT;
						break;
					}
				case ".DOSEEQUIVALENTUNIT.":
					{
						eValue = IFCUnitEnum.DOSEEQUIVALENTUNIT;
						break;
					}
				case ".ELECTRICCAPACITANCEUNIT.":
					{
						eValue = IFCUnitEnum.ELECTRICCAPACITANCEUNIT;
						break;
					}
				case ".ELECTRICCHARGEUNIT.":
					{
						eValue = IFCUnitEnum.ELECTRICCHARGEUNIT;
						break;
					}
				case ".ELECTRICCONDUCTANCEUNIT.":
					{
						eValue = IFCUnitEnum.ELECTRICCONDUCTANCEUNIT;
						break;
					}
				case ".ELECTRICCURRENTUNIT.":
					{
						eValue = IFCUnitEnum.ELECTRICCURRENTUNIT;
						break;
					}
				case ".ELECTRICRESISTANCEUNIT.":
					{
						eValue = IFCUnitEnum.ELECTRICRESISTANCEUNIT;
						break;
					}
				case ".ELECTRICVOLTAGEUNIT.":
					{
						eValue = IFCUnitEnum.ELECTRICVOLTAGEUNIT;
						break;
					}
				case ".ENERGYUNIT.":
					{
						eValue = IFCUnitEnum.ENERGYUNIT;
						break;
					}
				case ".FORCEUNIT.":
					{
						eValue = IFCUnitEnum.FORCEUNIT;
						break;
					}
				case ".FREQUENCYUNIT.":
					{
						eValue = IFCUnitEnum.FREQUENCYUNIT;
						break;
					}
				case ".ILLUMINANCEUNIT.":
					{
						eValue = IFCUnitEnum.ILLUMINANCEUNIT;
						break;
					}
				case ".INDUCTANCEUNIT.":
					{
						eValue = IFCUnitEnum.INDUCTANCEUNIT;
						break;
					}
				case ".LENGTHUNIT.":
					{
						eValue = IFCUnitEnum.LENGTHUNIT;
						break;
					}
				case ".LUMINOUSFLUXUNIT.":
					{
						eValue = IFCUnitEnum.LUMINOUSFLUXUNIT;
						break;
					}
				case ".LUMINOUSINTENSITYUNIT.":
					{
						eValue = IFCUnitEnum.LUMINOUSINTENSITYUNIT;
						break;
					}
				case ".MAGNETICFLUXDENSITYUNIT.":
					{
						eValue = IFCUnitEnum.MAGNETICFLUXDENSITYUNIT;
						break;
					}
				case ".MAGNETICFLUXUNIT.":
					{
						eValue = IFCUnitEnum.MAGNETICFLUXUNIT;
						break;
					}
				case ".MASSUNIT.":
					{
						eValue = IFCUnitEnum.MASSUNIT;
						break;
					}
				case ".PLANEANGLEUNIT.":
					{
						eValue = IFCUnitEnum.PLANEANGLEUNIT;
						break;
					}
				case ".POWERUNIT.":
					{
						eValue = IFCUnitEnum.POWERUNIT;
						break;
					}
				case ".PRESSUREUNIT.":
					{
						eValue = IFCUnitEnum.PRESSUREUNIT;
						break;
					}
				case ".RADIOACTIVITYUNIT.":
					{
						eValue = IFCUnitEnum.RADIOACTIVITYUNIT;
						break;
					}
				case ".SOLIDANGLEUNIT.":
					{
						eValue = IFCUnitEnum.SOLIDANGLEUNIT;
						break;
					}
				case ".THERMODYNAMICTEMPERATUREUNIT.":
					{
						eValue = IFCUnitEnum.THERMODYNAMICTEMPERATUREUNIT;
						break;
					}
				case ".TIMEUNIT.":
					{
						eValue = IFCUnitEnum.TIMEUNIT;
						break;
					}
				case ".VOLUMEUNIT.":
					{
						eValue = IFCUnitEnum.VOLUMEUNIT;
						break;
					}
				case ".USERDEFINED.":
					{
						eValue = IFCUnitEnum.USERDEFINED;
						break;
					}
				// Any literal not listed above maps to NULL rather than throwing.
				default:
					{
						eValue = IFCUnitEnum.NULL;
						break;
					}
			}
			return eValue;

		}

	}
}
