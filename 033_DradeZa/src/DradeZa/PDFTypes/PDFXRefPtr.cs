using System;
using System.IO;
using System.Text;
using Mirilix.Drawing;
using DradeZa.Interfaces;

namespace DradeZa.PDFTypes
{

	/// <summary>
	/// This class is used to keep track of and update indirect references.  
	/// It is controlled by Document.
	/// </summary>
	public class PDFXRefPtr : PDFObject, IComparable
	{
		#region data elements
		
		private int index;
		private ushort generation;
		
		#endregion
		
		#region constructors
		
		/// <summary>
		/// Sets up a reference to a PDFXRef object
		/// </summary>
		/// <param name="pIndex">Index of the object</param>
		/// <param name="pGeneration">Generation number of this reference</param>
		public PDFXRefPtr(int pIndex, ushort pGeneration)
		{
			index = pIndex;
			generation = pGeneration;
		}
		
		#endregion constructors

		#region Clone

		/// <summary>
		/// Creates a true clone of the PDFXRefPtr
		/// </summary>
		/// <returns></returns>
		public override PDFObject Clone()
		{
			return new PDFXRefPtr(index, generation);
		}

		#endregion Clone

		#region Properties

		/// <summary>
		/// Returns the index of the reference
		/// </summary>
		public int Index {get { return index; }}

		/// <summary>
		/// Returns the current generation of this reference
		/// </summary>
		public ushort Generation {get { return generation; }}
		#endregion Properties
		
		
		#region Conversion Functions
		
		/// <summary>
		/// Converts the PDFXRefPtr to a PDF String.
		/// </summary>
		/// <returns>The C# string</returns>
		public override string ToPDFString()
		{
			StringBuilder resultBuilder = new StringBuilder();
			resultBuilder.Append(index);
			resultBuilder.Append(' ');
			resultBuilder.Append(generation);
			resultBuilder.Append(" R");
			return resultBuilder.ToString();
		}
		
		/// <summary>
		/// With pointer hints the reference is shown as " *index_generation_R* ", e.g. " *12_0_R*
		/// "; otherwise as " 12 0 R".
		/// </summary>
		public override string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
		{
			StringBuilder resultBuilder;
			
			if(pShowPointerHints) {
				resultBuilder = new StringBuilder();
				resultBuilder.Append(" *");
				resultBuilder.Append(index);
				resultBuilder.Append('_');
				resultBuilder.Append(generation);
				resultBuilder.Append("_R* ");
				return resultBuilder.ToString();
			} else {
				StringBuilder resultBuilder2 = new StringBuilder();
				resultBuilder2.Append(' ');
				resultBuilder2.Append(index);
				resultBuilder2.Append(' ');
				resultBuilder2.Append(generation);
				resultBuilder2.Append(" R");
				return resultBuilder2.ToString();
			}
		}
		/// <summary>
		/// A means of streaming data to an output stream of some type
		/// </summary>
		/// <param name="pStream">Stream to write data to</param>
		public override void ToPDFStream(Document pDoc, Stream pStream)
		{
			PDFObject.WriteString(pStream, index.ToString());
			pStream.WriteByte((byte)' ');
			PDFObject.WriteString(pStream, generation.ToString());
			pStream.WriteByte((byte)' ');
			pStream.WriteByte((byte)C.R);
		}
		
		#endregion
		
		/// <summary>
		/// Generates a hashcode that can be used to compare stream pos
		/// </summary>
		public long HashCode {
			// Same key as PDFXRef.HashCode, so pointers and entries sort in the same order.
			get {
				return (((long)Generation) << 32) + Index;
			}
		}
		
		#region Was in PDFXRefEnt
		
		#region Implements IComparable
		
		/// <summary>
		/// Compares the data for when adding to the positional tree for
		/// the document
		/// </summary>
		/// <param name="obj">Other xref object</param>
		/// <returns>Return argument for sorting</returns>
		public int CompareTo (object obj)
		{
			if (obj is PDFXRefPtr) {
				return HashCode.CompareTo ((obj as PDFXRefPtr).HashCode);
			}
			else {
				throw new ArgumentException();
			}
		}
		#endregion

		#region Was in PDFAtom
			
		/// <summary>
		/// Test to see if all of the non reference data is the same
		/// </summary>
		/// <param name="pData">Data to compare with</param>
		public override bool CompareData (PDFObject pData)
		{
			PDFXRefPtr tDat = pData as PDFXRefPtr;

			if (tDat == null)
				return false;
			else
				return tDat.index == index;
		}

		#endregion
		
		#region Equals Functions
		
		/// <summary>
		/// Used to compare the references. 
		/// </summary>
		/// <param name="obj">PDFCrossRef data type</param>
		/// <returns>Equality</returns>		
		public override bool Equals(object obj)
		{
			if(obj is PDFXRefPtr) {
				PDFXRefPtr other = obj as PDFXRefPtr;
				return other.index == index;
			}
			else if(obj == null) {
				return false;
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// Since Equals was overridden, the GetHashCode must also be overridden
		/// </summary>
		/// <returns>Numeric type indicating index and value</returns>
		public override int GetHashCode()
		{
			// Uses only the index, matching Equals, so equal pointers always hash the same.
			return Index;
		}
		
		#endregion //equals
		
		#endregion //Was in PDFXRefPtr
		
		#region ToString
		/// <summary>
		/// Similar to ToPDFString, but only useful for debugging
		/// </summary>
		/// <returns>String describing the full object</returns>
		public override string ToString()
		{
			StringBuilder resultBuilder = new StringBuilder();
			resultBuilder.Append(index);
			resultBuilder.Append(' ');
			resultBuilder.Append(generation);
			resultBuilder.Append(" R");
			return resultBuilder.ToString();
		}
		#endregion //ToString
	}
}
