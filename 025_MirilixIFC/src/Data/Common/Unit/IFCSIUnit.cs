/*
 * Parses an SI unit entity into a prefix and a unit name on top of the named-unit type.
 * GenerateSIUnitFromEntity checks that the entity has exactly two top-level tokens with a token
 * list second, creates the object with the given index and passes that list's children to
 * GenerateMembersFromEntityTokens. That parse lets IFCNamedUnit read position 1 as the unit type,
 * then reads position 2 through String2IFCSIPrefix and position 3 through String2IFCSIUnitName. It
 * skips any position that IFCUtil.IsMissingIdentifier reports as missing. Each converter maps a
 * dotted literal to its enum and falls back to NULL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common.Unit
{
	/// <summary>
	/// This class represents the IFCSIUnit entity.
	/// </summary>
	public class IFCSIUnit : IFCNamedUnit
	{
		/// <summary>
		/// Stays NULL when position 2 is absent, reported missing or unrecognised.
		/// </summary>
		protected IFCSIPrefix m_ePrefix = IFCSIPrefix.NULL;
		public IFCSIPrefix Prefix { get => this.m_ePrefix; set => this.m_ePrefix = value; }

		/// <summary>
		/// Follows the same rule as Prefix, for position 3.
		/// </summary>
		protected IFCSIUnitName m_eName = IFCSIUnitName.NULL;
		public IFCSIUnitName Name { get => this.m_eName; set => this.m_eName = value; }

		public IFCSIUnit(int index = -1) : base(index)
		{
		}

		public IFCSIUnit(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		/// <summary>
		/// This method parses the entity token list and populates the internal members of this object accordingly.
		/// </summary>
		/// <param name="entityTokens"></param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
		{
			// This must run before the resets below, because it sets UnitType from position 1 and
			// resets Dimensions; it does not touch the SI fields.
			base.GenerateMembersFromEntityTokens(entityTokens);

			// Cleared so that re-parsing a shorter list does not keep an earlier prefix or name.
			this.m_ePrefix = IFCSIPrefix.NULL;
			this.m_eName = IFCSIUnitName.NULL;

			if (entityTokens == null)
			{
				return;
			}

			int nCount = entityTokens.Count;
			// Fewer than three children means there is no prefix position, though UnitType may
			// still have been set by the base parse.
			if (nCount < 3)
			{
				return;
			}

			IFCEntityToken oToken = entityTokens[2];
			string xBuffer = oToken.EntityTokenBuffer;

			// A token reported missing leaves Prefix at NULL instead of passing its text to the
			// converter.
			if (!IFCUtil.IsMissingIdentifier(xBuffer))
			{
				this.m_ePrefix = String2IFCSIPrefix(xBuffer);
			}

			// A three-token list ends after the prefix, leaving Name at NULL.
			if (nCount < 4)
			{
				return;
			}

			oToken = entityTokens[3];
			xBuffer = oToken.EntityTokenBuffer;
			if (!IFCUtil.IsMissingIdentifier(xBuffer))
			{
				this.m_eName = String2IFCSIUnitName(xBuffer);
			}
		}

		/// <summary>
		/// This function generates an IFCSIUnit object from an IFCEntity.
		/// </summary>
		/// <param name="ifcEntity"></param>
		/// <param name="objectDictionary"></param>
		/// <param name="index">the object index.</param>
		/// <returns></returns>
		public static IFCBasicObject GenerateSIUnitFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
		{
			// Only an entity with exactly two top-level tokens is accepted, and the token list at
			// position 1 must carry the unit's values. Any other shape returns null rather than a
			// partial object.
			if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
			{
				return null;
			}

			IFCEntityTokenList oSIUnitList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
			if (oSIUnitList == null || oSIUnitList.Children == null)
			{
				return null;
			}

			// The index passed in becomes the object's Index, and it defaults to -1 when none is
			// given.
			IFCSIUnit oValue = new IFCSIUnit(index);
			// For example, children [x, .LENGTHUNIT., .MILLI., .METRE.] give UnitType LENGTHUNIT,
			// Prefix MILLI and Name METRE; position 0 is not mapped to any field here.
			oValue.GenerateMembersFromEntityTokens(oSIUnitList.Children);

			return oValue;
		}

		/// <summary>
		/// Normalises with Trim and ToUpperInvariant like the other converters, so .kilo. matches
		/// .KILO.; null, empty or unlisted text gives NULL.
		/// </summary>
		public static IFCSIPrefix String2IFCSIPrefix(string buffer)
		{
			IFCSIPrefix eValue = IFCSIPrefix.NULL;
			if (string.IsNullOrEmpty(buffer))
			{
				return eValue;
			}

			buffer = buffer.Trim().ToUpperInvariant();
			switch (buffer)
			{
				case ".EXA.":
					{
						eValue = IFCSIPrefix.EXA;
						break;
					}
				case ".PETA.":
					{
						eValue = IFCSIPrefix.PETA;
						break;
					}
				case ".TERA.":
					{
						eValue = IFCSIPrefix.TERA;
						break;
					}
				case ".GIGA.":
					{
						eValue = IFCSIPrefix.GIGA;
						break;
					}
				case ".MEGA.":
					{
						eValue = IFCSIPrefix.MEGA;
						break;
					}
				case ".KILO.":
					{
						eValue = IFCSIPrefix.KILO;
						break;
					}
				case ".HECTO.":
					{
						eValue = IFCSIPrefix.HECTO;
						break;
					}
				case ".DECA.":
					{
						eValue = IFCSIPrefix.DECA;
						break;
					}
				case ".DECI.":
					{
						eValue = IFCSIPrefix.DECI;
						break;
					}
				case ".CENTI.":
					{
						eValue = IFCSIPrefix.CENTI;
						break;
					}
				case ".MILLI.":
					{
						eValue = IFCSIPrefix.MILLI;
						break;
					}
				case ".MICRO.":
					{
						eValue = IFCSIPrefix.MICRO;
						break;
					}
				case ".NANO.":
					{
						eValue = IFCSIPrefix.NANO;
						break;
					}
				case ".PICO.":
					{
						eValue = IFCSIPrefix.PICO;
						break;
					}
				case ".FEMTO.":
					{
						eValue = IFCSIPrefix.FEMTO;
						break;
					}
				case ".ATTO.":
					{
						eValue = IFCSIPrefix.ATTO;
						break;
					}
				default:
					{
						eValue = IFCSIPrefix.NULL;
						break;
					}
			}
			return eValue;
		}

		/// <summary>
		/// Follows the same normalise-then-match rule. Multi-word names use an underscore inside
		/// the dots, as in .SQUARE_METRE. and .DEGREE_CELSIUS., so a spaced form falls to NULL.
		/// </summary>
		public static IFCSIUnitName String2IFCSIUnitName(string buffer)
		{
			IFCSIUnitName eValue = IFCSIUnitName.NULL;
			if (string.IsNullOrEmpty(buffer))
			{
				return eValue;
			}

			buffer = buffer.Trim().ToUpperInvariant();
			switch (buffer)
			{
				case ".AMPERE.":
					{
						eValue = IFCSIUnitName.AMPERE;
						break;
					}
				case ".BECQUEREL.":
					{
						eValue = IFCSIUnitName.BECQUEREL;
						break;
					}
				case ".CANDELA.":
					{
						eValue = IFCSIUnitName.CANDELA;
						break;
					}
				case ".COULOMB.":
					{
						eValue = IFCSIUnitName.COULOMB;
						break;
					}
				case ".CUBIC_METRE.":
					{
						eValue = IFCSIUnitName.CUBIC_METRE;
						break;
					}
				case ".DEGREE_CELSIUS.":
					{
						eValue = IFCSIUnitName.DEGREE_CELSIUS;
						break;
					}
				case ".FARAD.":
					{
						eValue = IFCSIUnitName.FARAD;
						break;
					}
				case ".GRAM.":
					{
						eValue = IFCSIUnitName.GRAM;
						break;
					}
				case ".GRAY.":
					{
						eValue = IFCSIUnitName.GRAY;
						break;
					}
				case ".HENRY.":
					{
						eValue = IFCSIUnitName.HENRY;
						break;
					}
				case ".HERTZ.":
					{
						eValue = IFCSIUnitName.HERTZ;
						break;
					}
				case ".JOULE.":
					{
						eValue = IFCSIUnitName.JOULE;
						break;
					}
				case ".KELVIN.":
					{
						eValue = IFCSIUnitName.KELVIN;
						break;
					}
				case ".LUMEN.":
					{
						eValue = IFCSIUnitName.LUMEN;
						break;
					}
				case ".LUX.":
					{
						eValue = IFCSIUnitName.LUX;
						break;
					}
				case ".METRE.":
					{
						eValue = IFCSIUnitName.METRE;
						break;
					}
				case ".MOLE.":
					{
						eValue = IFCSIUnitName.MOLE;
						break;
					}
				case ".NEWTON.":
					{
						eValue = IFCSIUnitName.NEWTON;
						break;
					}
				case ".OHM.":
					{
						eValue = IFCSIUnitName.OHM;
						break;
					}
				case ".PASCAL.":
					{
						eValue = IFCSIUnitName.PASCAL;
						break;
					}
				case ".RADIAN.":
					{
						eValue = IFCSIUnitName.RADIAN;
						break;
					}
				case ".SECOND.":
					{
						eValue = IFCSIUnitName.SECOND;
						break;
					}
				case ".SIEMENS.":
					{
						eValue = IFCSIUnitName.SIEMENS;
						break;
					}
				case ".SIEVERT.":
					{
						eValue = IFCSIUnitName.SIEVERT;
						break;
					}
				case ".SQUARE_METRE.":
					{
						eValue = IFCSIUnitName.SQUARE_METRE;
						break;
					}
				case ".STERADIAN.":
					{
						eValue = IFCSIUnitName.STERADIAN;
						break;
					}
				case ".TESLA.":
					{
						eValue = IFCSIUnitName.TESLA;
						break;
					}
				case ".VOLT.":
					{
						eValue = IFCSIUnitName.VOLT;
						break;
					}
				case ".WATT.":
					{
						eValue = IFCSIUnitName.WATT;
						break;
					}
				case ".WEBER.":
					{
						eValue = IFCSIUnitName.WEBER;
						break;
					}
				// Unlisted names map to NULL, the same value used for an absent or missing token.
				default:
					{
						eValue = IFCSIUnitName.NULL;
						break;
					}
			}
			return eValue;

		}

	}
}
