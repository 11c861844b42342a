/*
 * Models a surface texture with two repeat flags, a texture kind and an optional 2D
 * transformation, parsed from entity tokens and later linked to the objects they reference.
 * IfcSurfaceStyleWithTextures calls the static factory once for each entry in its texture list.
 * The factory recognises a typed entity, a reference token or a bare attribute list.
 * GenerateMembersFromEntityTokens reads the four attributes in a fixed order from a shared
 * position after the base class has read its own. ResolveReferences then replaces placeholders in
 * TextureType and TextureTransform with objects from the dictionary.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	public class IfcSurfaceTexture : IFCBasicObject
	{
		public IfcSurfaceTexture(int index = -1) : base(index)
		{
		}

		public IfcSurfaceTexture(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public bool RepeatS { get; set; }

		public bool RepeatT { get; set; }

		public IfcSurfaceTextureEnum TextureType { get; set; }

		public IfcCartesianTransformationOperator2D TextureTransform { get; set; }

		#region IFC parser

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			// The base call must come first because attributes are positional: inherited ones come
			// before these four in the token list.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// RepeatS and RepeatT are read in this order, so swapping the two lines would exchange
			// the flags.
			RepeatS = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
			RepeatT = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
			// The enum factory may return a reference placeholder, or null for an optional token;
			// either is stored as returned and settled in ResolveReferences.
			TextureType = (IfcSurfaceTextureEnum)IfcSurfaceTextureEnum.GenerateIfcSurfaceTextureEnumFromEntityTokenList(entityTokens, ref position);
			// An optional transform token leaves TextureTransform null, and ResolveReferences then
			// skips it.
			TextureTransform = (IfcCartesianTransformationOperator2D)IfcCartesianTransformationOperator2D.GenerateIfcCartesianTransformationOperator2DFromEntityTokenList(entityTokens, ref position);
		}

		public static IFCBasicObject GenerateIfcSurfaceTextureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			// An optional token consumes one position and produces no texture.
			if (entityTokens[position].IsOptional())
			{
				position++;

				return null;
			}

			string buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			if (type == "IFCSURFACETEXTURE")
			{
				position++;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if (referenceIndex >= 0)
				{
					position++;

					return new IfcSurfaceTexture(new IFCObjectReference(referenceIndex));
				}
			}

			// Reached both after a typed token and for an untyped token that is not a reference; a
			// token that is not a list here returns null without advancing position.
			IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
			if (list == null)
				return null;

			IfcSurfaceTexture iIfcSurfaceTexture = new IfcSurfaceTexture(index);
			position++;
			int newPosition = 0;
			// Children are read from index zero in their own list, so only the single increment
			// above moves the caller's position.
			iIfcSurfaceTexture.GenerateMembersFromEntityTokens(list.Children, ref newPosition);
			return iIfcSurfaceTexture;
		}

		#endregion IFC parser

		#region IFC resolve references

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;

			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;

			// Only placeholders are replaced; values that were parsed in full are left untouched.
			if (TextureType != null && TextureType.IsReference())
			{
				referenceIndex = TextureType.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!TextureType.IsSelectType())
					{
						// A stored object of another type becomes null through the as cast.
						TextureType = objectDictionary[referenceIndex] as IfcSurfaceTextureEnum;
					}
					else
					{
						// A select type is rebuilt as a new object whose index is the reference
						// index, then resolved recursively.
						TextureType = new IfcSurfaceTextureEnum(referenceIndex);
						TextureType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					TextureType = null;
				}
			}

			if (TextureTransform != null && TextureTransform.IsReference())
			{
				referenceIndex = TextureTransform.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!TextureTransform.IsSelectType())
					{
						TextureTransform = objectDictionary[referenceIndex] as IfcCartesianTransformationOperator2D;
					}
					else
					{
						TextureTransform = new IfcCartesianTransformationOperator2D(referenceIndex);
						TextureTransform.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// can not find reference, DO NOT ignore this case

					TextureTransform = null;
				}
			}
		}

		#endregion IFC resolve references
	}
}
