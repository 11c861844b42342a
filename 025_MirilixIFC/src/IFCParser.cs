namespace Mirilix.IFC
{
	using System.Collections.Generic;
	using System.Linq;

	using Data;

	using Base;

	using Parser;
	using IFCEntity = Mirilix.IFC.IFCEntity;

	/// <summary>
	/// This delegate defines the signature for all the event handlers for tokenizing and parsing the IFC entities
	/// </summary>
	/// <param name="index">Current index being parsed</param>
	/// <param name="itemCount">total number of items being parsed</param>
	public delegate void TokenizingHandler(int index, int itemCount);

	/// <summary>
	/// This delegate defines the return type of the function which returns a data object built from a list of entity tokens.
	/// </summary>
	/// <param name="entityTokens">Parsed IFC entity token</param>
	/// <param name="position">position where the IFC entity started.</param>
	/// <param name="index">index (position) of ifc object being parsed.</param>
	public delegate IFCBasicObject TypeFromEntityTokenListDelegate(List<IFCEntityToken> entityTokens, ref int position, int index);
	
}
