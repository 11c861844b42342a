/*
 * Holds one currency choice as a C# enum value and converts between that value and its dotted
 * token text, such as ".USD.". The factory reads a token list at position. An optional token
 * yields null, and a token typed IFCCURRENCYENUM is followed by a list whose children supply the
 * text. A reference token yields a placeholder that holds only the index, and any other token is
 * read directly as dotted text from the outer list. String2EnumType and EnumType2String reverse
 * each other, with EMPTY_STRING standing for unknown or absent text and mapping to an empty
 * string.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
/// <summary>
/// ENTITY IfcCurrencyEnum
/// </summary>
	public class IfcCurrencyEnum : IFCBasicObject
	{
		/// <summary>
		/// Members count in declaration order, so AED is 0, NOK 82 and EMPTY_STRING 83;
		/// default(IfcCurrencyEnumEnum) is therefore AED, which is why each constructor sets Value
		/// explicitly.
		/// </summary>
		public enum IfcCurrencyEnumEnum {AED,
			AES,
			ATS,
			AUD,
			BBD,
			BEG,
			BGL,
			BHD,
			BMD,
			BND,
			BRL,
			BSD,
			BWP,
			BZD,
			CAD,
			CBD,
			CHF,
			CLP,
			CNY,
			CYS,
			CZK,
			DDP,
			DEM,
			DKK,
			EGL,
			EST,
			EUR,
			FAK,
			FIM,
			FJD,
			FKP,
			FRF,
			GBP,
			GIP,
			GMD,
			GRX,
			HKD,
			HUF,
			ICK,
			IDR,
			ILS,
			INR,
			IRP,
			ITL,
			JMD,
			JOD,
			JPY,
			KES,
			KRW,
			KWD,
			KYD,
			LKR,
			LUF,
			MTL,
			MUR,
			MXN,
			MYR,
			NLG,
			NZD,
			OMR,
			PGK,
			PHP,
			PKR,
			PLN,
			PTN,
			QAR,
			RUR,
			SAR,
			SCR,
			SEK,
			SGD,
			SKP,
			THB,
			TRL,
			TTD,
			TWD,
			USD,
			VEB,
			VND,
			XEU,
			ZAR,
			ZWD,
			NOK,
			EMPTY_STRING}

		/// <summary>
		/// Stays EMPTY_STRING unless it is set from dotted text that matches a member.
		/// </summary>
		public IfcCurrencyEnumEnum Value { get; set; }
	/// <summary>
	/// Initialize a new instance of the <see cref="Mirilix.IFC.IfcCurrencyEnum" /> class.
	/// </summary>
		public IfcCurrencyEnum(int index = -1) : base(index) 
		{
			// Set explicitly because the enum's zero value is AED; without this line a fresh
			// object would carry a currency.
			this.Value = IfcCurrencyEnum.IfcCurrencyEnumEnum.EMPTY_STRING;
		}

	/// <summary>
	/// Initialize a new instance of the <see cref="Mirilix.IFC.IfcCurrencyEnum" /> class.
	/// </summary>
		public IfcCurrencyEnum(IFCObjectReference objectReference) : base(objectReference)
		{
			// A reference placeholder carries no currency of its own, so it also starts as
			// EMPTY_STRING.
			this.Value = IfcCurrencyEnum.IfcCurrencyEnumEnum.EMPTY_STRING;
		}

	/// <summary>
	/// Initialize a new instance of the <see cref="Mirilix.IFC.IfcCurrencyEnum" /> class.
	/// </summary>
		public IfcCurrencyEnum(string enumTypeName, int index = -1) : base(index) 
		{
			// The text goes through String2EnumType, so "usd" without dots gives EMPTY_STRING
			// while " .usd. " gives USD.
			this.Value = IfcCurrencyEnum.String2EnumType(enumTypeName);
		}

	/// <summary>
	/// read data from IFCEntityToken's buffer, and assign the value to members of my class 
	/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			// The base reads first on the same position, so the currency text is whatever token is
			// left at position afterwards.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Exactly one token is consumed here: its buffer is matched as dotted text, and
			// position is advanced past it.
			this.Value = IfcCurrencyEnum.String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

	/// <summary>
	/// create an instance of the class IfcCurrencyEnum, and assign its members according to the entities in entityTokens[position], the i(position) is increased by calling function IfcCurrencyEnum.GenerateMembersFromEntityToken()   
	/// </summary>
		public static IFCBasicObject GenerateIfcCurrencyEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			
			// A null list, or a position past the end, returns null and leaves position untouched.
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if(entityTokens[position].IsOptional())
			{
				position ++;
				return null;
			} 
			// Created before the type check, so the typed and generic branches fill the same
			// object; only the reference branch discards it.
			IfcCurrencyEnum instance = new IfcCurrencyEnum(index);
			string currentTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(currentTokenBuffer);

			// Typed form: the type token is followed by a list token whose children hold the value
			// text.
			if (type == "IFCCURRENCYENUM")
			{
				position++;
				// position now points at the token after the type, which must be the list.
				IFCEntityTokenList etl = entityTokens[position] as IFCEntityTokenList;
				if(etl == null)
				{
					// Returning here leaves position one past the type token, on the token that is
					// not a list.
					return null;
				}
				int childPosition = 0;
				// Reading starts at child 0 of the list, independent of the outer position.
				instance.GenerateMembersFromEntityTokens(etl.Children, ref childPosition);
				// Steps the outer position over the list just read, so the caller continues at its
				// next attribute.
				position++;
			}
			else 
			{
				//see if the value has already been defined (i.e. is a reference but not the first occurence of it)
				int refIndex = IFCDataTransformation.GetReferenceIndex(currentTokenBuffer);
				// A non-negative index means the token refers to another definition; one token is
				// consumed, and a placeholder built from the index replaces the prepared instance.
				if (refIndex >= 0)
				{
					position++;
					return new IfcCurrencyEnum(new IFCObjectReference(refIndex));
				}

				//This is the generic case (applies to e.g. subtypes of this type)
				instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}

			// In the generic branch a bare token such as ".EUR." has been read from the outer list
			// and position advanced past it, so the returned object carries EUR.
			return instance;
		}

#region  static type members
		/// <summary>
		/// Matching uses the exact dotted text after trimming and upper-casing; any text not
		/// listed, including text without the surrounding dots, maps to EMPTY_STRING.
		/// </summary>
		public static IfcCurrencyEnum.IfcCurrencyEnumEnum String2EnumType(string enumTypeName)
		{
			IfcCurrencyEnum.IfcCurrencyEnumEnum returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.EMPTY_STRING;
			// Null and empty input skip normalisation; the switch then falls to default, so both
			// give EMPTY_STRING.
			if (!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			// A switch on a null string is valid in C# and selects the default branch.
			switch (enumTypeName)
			{
				case ".AED.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.AED; break;
				case ".AES.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.AES; break;
				case ".ATS.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.ATS; break;
				case ".AUD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.AUD; break;
				case ".BBD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BBD; break;
				case ".BEG.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BEG; break;
				case ".BGL.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BGL; break;
				case ".BHD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BHD; break;
				case ".BMD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BMD; break;
				case ".BND.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BND; break;
				case ".BRL.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BRL; break;
				case ".BSD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BSD; break;
				case ".BWP.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BWP; break;
				case ".BZD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.BZD; break;
				case ".CAD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.CAD; break;
				case ".CBD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.CBD; break;
				case ".CHF.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.CHF; break;
				case ".CLP.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.CLP; break;
				case ".CNY.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.CNY; break;
				case ".CYS.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.CYS; break;
				case ".CZK.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.CZK; break;
				case ".DDP.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.DDP; break;
				case ".DEM.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.DEM; break;
				case ".DKK.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.DKK; break;
				case ".EGL.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.EGL; break;
				case ".EST.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.EST; break;
				case ".EUR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.EUR; break;
				case ".FAK.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.FAK; break;
				case ".FIM.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.FIM; break;
				case ".FJD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.FJD; break;
				case ".FKP.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.FKP; break;
				case ".FRF.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.FRF; break;
				case ".GBP.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.GBP; break;
				case ".GIP.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.GIP; break;
				case ".GMD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.GMD; break;
				case ".GRX.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.GRX; break;
				case ".HKD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.HKD; break;
				case ".HUF.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.HUF; break;
				case ".ICK.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.ICK; break;
				case ".IDR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.IDR; break;
				case ".ILS.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.ILS; break;
				case ".INR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.INR; break;
				case ".IRP.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.IRP; break;
				case ".ITL.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.ITL; break;
				case ".JMD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.JMD; break;
				case ".JOD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.JOD; break;
				case ".JPY.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.JPY; break;
				case ".KES.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.KES; break;
				case ".KRW.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.KRW; break;
				case ".KWD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.KWD; break;
				case ".KYD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.KYD; break;
				case ".LKR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.LKR; break;
				case ".LUF.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.LUF; break;
				case ".MTL.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.MTL; break;
				case ".MUR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.MUR; break;
				case ".MXN.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.MXN; break;
				case ".MYR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.MYR; break;
				case ".NLG.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.NLG; break;
				case ".NZD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.NZD; break;
				case ".OMR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.OMR; break;
				case ".PGK.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.PGK; break;
				case ".PHP.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.PHP; break;
				case ".PKR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.PKR; break;
				case ".PLN.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.PLN; break;
				case ".PTN.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.PTN; break;
				case ".QAR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.QAR; break;
				case ".RUR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.RUR; break;
				case ".SAR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.SAR; break;
				case ".SCR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.SCR; break;
				case ".SEK.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.SEK; break;
				case ".SGD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.SGD; break;
				case ".SKP.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.SKP; break;
				case ".THB.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.THB; break;
				case ".TRL.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.TRL; break;
				case ".TTD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.TTD; break;
				case ".TWD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.TWD; break;
				case ".USD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.USD; break;
				case ".VEB.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.VEB; break;
				case ".VND.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.VND; break;
				case ".XEU.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.XEU; break;
				case ".ZAR.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.ZAR; break;
				case ".ZWD.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.ZWD; break;
				case ".NOK.": returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.NOK; break;
				// Unknown text does not throw; it yields the same EMPTY_STRING as absent text.
				default: returnEnumTypeConstant = IfcCurrencyEnum.IfcCurrencyEnumEnum.EMPTY_STRING; break;
			}
			return returnEnumTypeConstant;
		}


		/// <summary>
		/// Builds the token text from the member name, so renaming a member changes its output; the
		/// result fed back through String2EnumType returns the same value.
		/// </summary>
		public static string EnumType2String(IfcCurrencyEnum.IfcCurrencyEnumEnum enumTypeConstant)
		{
			// EMPTY_STRING becomes an empty string, which String2EnumType maps back to
			// EMPTY_STRING.
			if(enumTypeConstant == IfcCurrencyEnum.IfcCurrencyEnumEnum.EMPTY_STRING) return string.Empty;
			// Example: USD gives ".USD.". A cast integer outside the declared members makes
			// GetName return null, which yields "..".
			string retString = "." + System.Enum.GetName(typeof(IfcCurrencyEnum.IfcCurrencyEnumEnum), enumTypeConstant) + ".";
			return retString;
		}

#endregion  //static type members

	}
}
