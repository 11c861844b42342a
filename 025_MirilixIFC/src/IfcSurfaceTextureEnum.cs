/*
 * Wraps the surface texture kind in an object so it can be parsed, referenced and resolved like
 * other entities. Value holds one of nine named kinds, or EMPTY_STRING when the text is missing or
 * not recognised. The factory handles three token forms: a typed wrapper followed by a list, a
 * reference token, or a bare enumeration literal read directly. String2EnumType and
 * EnumType2String convert between the dotted literal form and the nested enum.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	public class IfcSurfaceTextureEnum : IFCBasicObject
	{
		/// <summary>
		/// EMPTY_STRING is not a texture kind; it marks a missing or unmatched literal and converts
		/// back to an empty string.
		/// </summary>
		public enum IfcSurfaceTextureEnumEnum
		{
			BUMP,
			OPACITY,
			REFLECTION,
			SELFILLUMINATION,
			SHININESS,
			SPECULAR,
			TEXTURE,
			TRANSPARENCYMAP,
			NOTDEFINED,
			EMPTY_STRING
		};

		public IfcSurfaceTextureEnumEnum Value { get; set; }

		public IfcSurfaceTextureEnum(int index = -1) : base(index)
		{
			// Placeholders and default instances hold EMPTY_STRING until parsing or resolving sets
			// Value.
			Value = IfcSurfaceTextureEnumEnum.EMPTY_STRING;
		}

		public IfcSurfaceTextureEnum(IFCObjectReference objectReference) : base(objectReference)
		{
			Value = IfcSurfaceTextureEnumEnum.EMPTY_STRING;
		}

		public IfcSurfaceTextureEnum(string enumTypeName, int index = -1) : base(index)
		{
			Value = String2EnumType(enumTypeName);
		}

		#region IFC parser

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Consumes exactly one token and treats its whole buffer as the literal.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcSurfaceTextureEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;

				return null;
			}

			// The instance is created before the token form is known; it is discarded on the
			// reference path and when the list is missing.
			IfcSurfaceTextureEnum IfcSurfaceTextureEnum = new IfcSurfaceTextureEnum(index);

			var buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			// In the typed form, the type token must be followed by a list whose first child is
			// the literal, and that list is then consumed as a single token.
			if (type == "IFCSURFACETEXTUREENUM")
			{
				position++;

				//Handle List
				IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
				if (list == null)
					return null;

				// The children are read from their own index, so this counter does not affect the
				// caller's position.
				int ignore_position = 0;

				IfcSurfaceTextureEnum.GenerateMembersFromEntityTokens(list.Children, ref ignore_position);
				position++;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if (referenceIndex >= 0)
				{
					position++;

					return new IfcSurfaceTextureEnum(new IFCObjectReference(referenceIndex));
				}

				// In the bare form, the current token is read as the literal and position advances
				// by one.
				IfcSurfaceTextureEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return IfcSurfaceTextureEnum;
		}

		#endregion IFC parser

		#region IfcSurfaceTextureEnum conversions

		public static IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum String2EnumType(string enumTypeName)
		{
			IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.EMPTY_STRING;
			// A null name skips normalisation and falls to the default case in the switch.
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Normalising lets " .bump. " match ".BUMP." and give BUMP; the surrounding dots
				// are part of the literal and must be present.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
			switch (enumTypeName)
			{
				case ".BUMP.":
					{
						EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.BUMP;
						break;
					}
				case ".OPACITY.":
					{
						EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.OPACITY;
						break;
					}
				case ".REFLECTION.":
					{
						EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.REFLECTION;
						break;
					}
				case ".SELFILLUMINATION.":
					{
						EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.SELFILLUMINATION;
						break;
					}
				case ".SHININESS.":
					{
						EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.SHININESS;
						break;
					}
				case ".SPECULAR.":
					{
						EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.SPECULAR;
						break;
					}
				case ".TEXTURE.":
					{
						EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.TEXTURE;
						break;
					}
				case ".TRANSPARENCYMAP.":
					{
						EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.TRANSPARENCYMAP;
						break;
					}
				case ".NOTDEFINED.":
					{
						EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.NOTDEFINED;
						break;
					}
				// Any text without both dots or with an unknown name, including the empty string,
				// gives EMPTY_STRING.
				default:
					EnumType = IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.EMPTY_STRING;
					break;
			}
			return EnumType;
		}

		public static string EnumType2String(IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum enumTypeConstant)
		{
			// EMPTY_STRING maps to an empty string, so String2EnumType turns it back into
			// EMPTY_STRING.
			if (enumTypeConstant == IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum.EMPTY_STRING)
				return string.Empty;

			// For example, SPECULAR gives ".SPECULAR.", which String2EnumType maps back to
			// SPECULAR, so the two conversions round-trip for every member.
			string sourceString = "." + System.Enum.GetName(typeof(IfcSurfaceTextureEnum.IfcSurfaceTextureEnumEnum), enumTypeConstant) + ".";
			return sourceString;
		}

		#endregion IfcSurfaceTextureEnum conversions
	}
}
