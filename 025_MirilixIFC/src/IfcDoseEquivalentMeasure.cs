/*
 * Wraps a single real number as an object that can be read from tokens, stand for a reference, or
 * be written as culture-independent text. Parsing accepts a typed form with the number in a child
 * list, a reference, or a bare number token.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Xml;

namespace Mirilix.IFC
{
	public class IfcDoseEquivalentMeasure : IFCBasicObject			// = REAL
	{
		public double Value
		{
			get; set;
		}

		public IfcDoseEquivalentMeasure( int index = -1 )
			: base( index )
		{
		}

		public IfcDoseEquivalentMeasure( IFCObjectReference objectReference )
			: base( objectReference )
		{
		}

		/// <summary>
		///		Must be overridden by dirived class to pull members from list of IFC tokens
		/// </summary>
		/// <param name="entityTokens"></param>
		///	<param name="position"></param>
		protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
		{
			if ( entityTokens == null )
				return;

			base.GenerateMembersFromEntityTokens( entityTokens, ref position );


			// Convert2Double reads from the shared position, so the number is taken after whatever
			// the base consumed.
			Value = IFCDataTransformation.Convert2Double( entityTokens, ref position );
		}

		/// <summary>
		///		Method used to generate the object from list of IFC tokens
		/// </summary>
		/// <param name="entityTokens"></param>
		///	<param name="position"></param>
		/// <returns></returns>
		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcDoseEquivalentMeasureFromEntityTokenList( List<IFCEntityToken> entityTokens, ref int position, int index = -1 )
		{
			if ( entityTokens == null || position >= entityTokens.Count )
				return null;

			//	Test optional
			if ( entityTokens[position].IsOptional() )
			{
				position++;
				return null;
			}

			// Value starts at 0 until a number is read.
			IfcDoseEquivalentMeasure ifcdoseequivalentmeasure = new IfcDoseEquivalentMeasure( index );

			string buffer = entityTokens[position].EntityTokenBuffer;
			string sType = IFCDataTransformation.GetType( buffer );
			// In the typed form, the number is the first child of the following list, and position
			// ends one past that list.
			if ( sType == "IFCDOSEEQUIVALENTMEASURE" )
			{
				position++;

				IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
				if ( entityTokenList == null )
					return null;

				int iChildPosition = 0;
				ifcdoseequivalentmeasure.GenerateMembersFromEntityTokens( entityTokenList.Children, ref iChildPosition );
				position++;
			}
			else
			{
				// A non-negative index gives a reference-only placeholder. Otherwise the current
				// token is parsed as the number itself.
				int iReferenceIndex = IFCDataTransformation.GetReferenceIndex( buffer );
				if ( iReferenceIndex >= 0 )
				{
					position++;
					return new IfcDoseEquivalentMeasure( new Mirilix.IFC.Data.IFCObjectReference( iReferenceIndex ) );
				}
				else
					ifcdoseequivalentmeasure.GenerateMembersFromEntityTokens( entityTokens, ref position );
			}

			return ifcdoseequivalentmeasure;
		}
		public override string GetValueString()
		{
			// XmlConvert formats independently of the current culture, so 1.5 becomes "1.5" and
			// positive infinity becomes "INF".
			return XmlConvert.ToString( Value );
		}
	}
	/*
		TYPE IfcDoseEquivalentMeasure = REAL; 
		END_TYPE;
	*/
}
