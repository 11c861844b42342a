/*
 * Parses a surface style entity whose only own attribute is a list of surface textures, then
 * replaces any reference placeholders in that list with resolved objects. The static factory reads
 * a typed entity, a reference token or a bare attribute list, and passes the list's children to
 * GenerateMembersFromEntityTokens. That method lets the base class read inherited attributes first
 * and then reads the texture list. ResolveReferences must run after parsing, once the dictionary
 * holds the objects that the placeholders point to.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcSurfaceStyleWithTextures : IFCBasicObject
	{
		public IfcSurfaceStyleWithTextures(int index = -1) : base(index)
		{
		}

		public IfcSurfaceStyleWithTextures(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public List<IfcSurfaceTexture> Textures { get; set; }

		#region IFC parser

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			int currentPosition = 0;
			int Count = 0;
			int tokenCountToGenerate = 0;

			IFCEntityTokenList list = null;

			// Textures is replaced on every parse, so it is an empty list rather than null when
			// the attribute token is not a list or has no children.
			Textures = new List<IfcSurfaceTexture>();
			// The attribute token is consumed even when it is not a list, which keeps the caller's
			// position in step with the next attribute.
			list = entityTokens[position++] as IFCEntityTokenList;
			if (list != null && list.Children != null)
			{
				currentPosition = 0;
				tokenCountToGenerate = 0;
				Count = list.Children.Count();
				// Each child parse advances currentPosition itself, and the tokenCountToGenerate
				// counter caps the loop at Count passes, so a child that does not advance the
				// position cannot loop forever. For example, three reference tokens give three
				// placeholders and leave currentPosition at 3.
				while (tokenCountToGenerate++ < Count && currentPosition < Count)
				{
					// A child that is not optional, typed, a reference or a list yields null, and
					// that null is still added.
					IfcSurfaceTexture tmp = (IfcSurfaceTexture)IfcSurfaceTexture.GenerateIfcSurfaceTextureFromEntityTokenList(list.Children, ref currentPosition);
					Textures.Add(tmp);
				}
			}
		}

		public static IFCBasicObject GenerateIfcSurfaceStyleWithTexturesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			// Returns null without moving position when the input is exhausted; an optional token
			// is skipped and also gives null.
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;

				return null;
			}

			string buffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(buffer);

			// A typed token is consumed and its attribute list is expected next; an untyped token
			// that is not a reference is treated as the attribute list itself.
			if (type == "IFCSURFACESTYLEWITHTEXTURES")
			{
				position++;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
				if (referenceIndex >= 0)
				{
					position++;

					return new IfcSurfaceStyleWithTextures(new IFCObjectReference(referenceIndex));
				}
			}

			IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
			if (list == null)
				return null;

			IfcSurfaceStyleWithTextures iIfcSurfaceStyleWithTextures = new IfcSurfaceStyleWithTextures(index);
			position++;
			int newPosition = 0;
			// Attributes are read from the list's own children starting at zero, so the outer
			// position advances by exactly one token for the whole entity.
			iIfcSurfaceStyleWithTextures.GenerateMembersFromEntityTokens(list.Children, ref newPosition);
			return iIfcSurfaceStyleWithTextures;
		}

		#endregion IFC parser

		#region IFC resolve references

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
				return;

			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;

			if (Textures != null)
			{
				for (int i = 0, count = Textures.Count; i < count; i++)
				{
					if (Textures[i] != null && Textures[i].IsReference())
					{
						referenceIndex = Textures[i].ObjectReference.ReferenceIndex;

						IfcSurfaceTexture SurfaceTexture = null;

						// When the index is missing from the dictionary, SurfaceTexture stays
						// null, so the slot gets null instead of keeping the placeholder.
						if (objectDictionary.ContainsKey(referenceIndex))
						{
							if (!Textures[i].IsSelectType())
							{
								// The as cast yields null when the stored object is not a surface
								// texture.
								SurfaceTexture = objectDictionary[referenceIndex] as IfcSurfaceTexture;
							}
							else
							{
								// For a select type, a new object is built with the reference
								// index as its own index and resolved against the same dictionary.
								SurfaceTexture = new IfcSurfaceTexture(referenceIndex);
								SurfaceTexture.ResolveReferences(objectDictionary);
							}
						}

						// RemoveAt followed by Insert at the same index keeps the list's order and
						// length, so the count taken before the loop stays valid.
						Textures.RemoveAt(i);
						Textures.Insert(i, SurfaceTexture);
					}
				}
			}
		}

		#endregion IFC resolve references
	}
}
