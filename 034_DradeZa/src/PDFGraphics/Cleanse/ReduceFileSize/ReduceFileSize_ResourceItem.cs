/*
 * Tracks which document objects use each PDF resource (fonts, graphics states, images, form
 * XObjects and colour spaces), so that resource entries no longer used can be deleted and the
 * bytes they hold can be estimated. A ResourceItem wraps one resource object and keeps one
 * ResourceItemCounter per referencing resources dictionary and name, keyed by the string from
 * ResourceItemCounter.KeyName. Callers register referencers with AddDocObject, then report each
 * use through UpdateUsage, and only then call DropUnused, which deletes entries whose count stayed
 * zero and reports each removal to ReduceFileSizeData. GetSizeUnused walks the object graph
 * through an XRefTree to sum only bytes that nothing outside the walk still references. The colour
 * space and font subclasses add ICC profile replacement and embedded font classification and
 * removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
	/// <summary>
	/// Counts the uses of one resource name inside one DocObject's resource dictionary.
	/// </summary>
	internal class ResourceItemCounter
	{
		private ResourceItemType m_eResType;

		private DocObject m_oDocObj;

		private string m_sName;

		/// <summary>
		/// Starts at 0. UpdateUsage raises it, ReduceUsage lowers it but never below zero, and
		/// DropUnused acts only while it is zero.
		/// </summary>
		private int m_iCount;

		internal string ResourceName
		{
			get
			{
				return this.m_sName;
			}
		}

		internal DocObject DocObject
		{
			get
			{
				return this.m_oDocObj;
			}
		}

		internal ResourceItemCounter(DocObject pDocObject, ResourceItemType pResType, string pName)
		{
			this.m_oDocObj = pDocObject;
			this.m_eResType = pResType;
			this.m_sName = pName;
			this.m_iCount = 0;
		}

		internal string KeyName()
		{
			return ResourceItemCounter.KeyName(this.m_oDocObj, this.m_sName);
		}

		/// <summary>
		/// Estimates the bytes of the name/value entry in the resource dictionary: the name length
		/// plus one, plus the PDF string of the stored pointer. For example, name "F1" with a
		/// pointer whose PDF string is 6 characters gives 2 + 1 + 6 = 9, and gives 3 if the entry
		/// has no pointer. The lookup bypasses the cache so the current dictionary is measured.
		/// </summary>
		internal int GetEntrySize()
		{
			PDFXRefPtr pDFXRefPtr = this.m_oDocObj.GetResourcePtrUncached(this.GetKeyTypeString(), this.m_sName);
			return this.m_sName.Length + 1 + ((pDFXRefPtr == null) ? 0 : pDFXRefPtr.ToPDFString().Length);
		}

		/// <summary>
		/// The key is the pointer string of the object's Resources entry when that entry is an
		/// indirect reference, otherwise the object's own pointer, then '|' and the name. Objects
		/// sharing one indirect resources dictionary therefore share one key. A null object or a
		/// null name leaves its part empty, so both null gives "|".
		/// </summary>
		internal static string KeyName(DocObject pDocObject, string pResName)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			if (pDocObject != null)
			{
				PDFXRefPtr value = pDocObject.PDFXRefPtr;
				if (pDocObject.Dict["Resources"] as PDFXRefPtr != null)
				{
					value = (pDocObject.Dict["Resources"] as PDFXRefPtr);
				}
				if (value != null)
				{
					stringBuilder.Append(value.ToString());
				}
			}
			stringBuilder.Append('|');
			if (pResName != null)
			{
				stringBuilder.Append(pResName);
			}
			return stringBuilder.ToString();
		}

		internal void UpdateUsage()
		{
			this.m_iCount++;
		}

		internal void ReduceUsage()
		{
			if (this.m_iCount > 0) this.m_iCount--;
		}

		/// <summary>
		/// Maps the resource type to its category key in a resource dictionary. Images and form
		/// XObjects both map to "XObject", and a type not listed yields an empty string.
		/// </summary>
		public string GetKeyTypeString()
		{
			string result = "";
			switch (this.m_eResType)
			{
			case ResourceItemType.font:
				result = "Font";
				break;
			case ResourceItemType.gs:
				result = "ExtGState";
				break;
			case ResourceItemType.image:
				result = "XObject";
				break;
			case ResourceItemType.xobj:
				result = "XObject";
				break;
			case ResourceItemType.colorspace:
				result = "ColorSpace";
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns true only when the count is zero, a DocObject is present and the entry still
		/// exists, after the dictionary has been refreshed. An entry that is already gone returns
		/// false, so the caller does not report the same removal twice.
		/// </summary>
		internal bool DropUnused()
		{
			if (this.m_iCount == 0)
			{
				string keyTypeString = this.GetKeyTypeString();
				if (this.m_oDocObj != null)
				{
					this.m_oDocObj.RefreshDict();
					if (this.m_oDocObj.GetResource(keyTypeString, this.m_sName) == null)
					{
						return false;
					}
					this.m_oDocObj.DeleteResource(keyTypeString, this.m_sName);
					return true;
				}
			}
			return false;
		}

		public override string ToString()
		{
			return this.m_sName + " : " + this.m_iCount.ToString();
		}
	}
	/// <summary>
	/// Wraps one resource object and the counters for every resources dictionary that names it.
	/// </summary>
	internal class ResourceItem
	{
		protected ResourceItemType m_eResType;

		protected Document m_oDocument;

		protected PDFObject m_oResObj;

		/// <summary>
		/// Keyed by ResourceItemCounter.KeyName, so each dictionary-and-name pair has one counter.
		/// </summary>
		protected Dictionary<string, ResourceItemCounter> m_oResCountDict;

		/// <summary>
		/// Raised on every UpdateUsage call, including uses whose key was never registered, so
		/// Count can exceed the sum of the per-entry counts.
		/// </summary>
		protected int m_iTotalCounter;

		/// <summary>
		/// -1 means not yet computed. Size fills it on first read and then returns the cached
		/// value.
		/// </summary>
		protected int m_iSize;

		internal int Count
		{
			get
			{
				return this.m_iTotalCounter;
			}
		}

		internal virtual int Size
		{
			get
			{
				if (this.m_iSize == -1)
				{
					this.m_iSize = PDFObject.GetSize(this.m_oDocument, this.m_oResObj);
				}
				return this.m_iSize;
			}
		}

		internal ResourceItem(Document pDocument, PDFObject pResObj, ResourceItemType pResType)
		{
			this.m_oDocument = pDocument;
			this.m_oResObj = pResObj;
			this.m_eResType = pResType;
			this.m_oResCountDict = new Dictionary<string, ResourceItemCounter>();
			this.m_iTotalCounter = 0;
			this.m_iSize = -1;
		}

		/// <summary>
		/// Registering the same dictionary and name again keeps the first counter.
		/// </summary>
		internal void AddDocObject(DocObject pDocObject, string pResName)
		{
			string key = ResourceItemCounter.KeyName(pDocObject, pResName);
			if (!this.m_oResCountDict.ContainsKey(key))
			{
				this.m_oResCountDict[key] = new ResourceItemCounter(pDocObject, this.m_eResType, pResName);
			}
		}

		/// <summary>
		/// Only keys registered through AddDocObject get per-entry counting, but the total is
		/// raised either way.
		/// </summary>
		internal virtual void UpdateUsage(DocObject pDocObject, string pResName)
		{
			string key = ResourceItemCounter.KeyName(pDocObject, pResName);
			if (this.m_oResCountDict.ContainsKey(key))
			{
				this.m_oResCountDict[key].UpdateUsage();
			}
			this.m_iTotalCounter++;
		}

		internal PDFXRefPtr KeyName()
		{
			return this.m_oResObj.PDFXRefPtr;
		}

		public override string ToString()
		{
			return this.m_oResObj.PDFXRefPtr.ToString() + " count: " + this.m_iTotalCounter.ToString();
		}

		public override bool Equals(object obj)
		{
			ResourceItem resourceItem = obj as ResourceItem;
			return resourceItem != null && resourceItem.m_oResObj != null && this.m_oResObj != null && resourceItem.m_oResObj.PDFXRefPtr.Equals(this.m_oResObj.PDFXRefPtr);
		}

		public override int GetHashCode()
		{
			if (this.m_oResObj != null)
			{
				return this.m_oResObj.PDFXRefPtr.GetHashCode();
			}
			return base.GetHashCode();
		}

		/// <summary>
		/// Marks the referencing DocObjects as visited before the walk so that their references to
		/// this resource are not taken as outside use. Afterwards only those referencer pointers
		/// are taken out again; pointers added during the walk stay in the set.
		/// </summary>
		internal virtual int GetSizeUnused(XRefTree pXRefTree, HashSet<PDFXRefPtr> pVisitedSet)
		{
			foreach (ResourceItemCounter counter in this.m_oResCountDict.Values)
			{
				pVisitedSet.Add(counter.DocObject.PDFXRefPtr);
			}
			int sizeUnused = this.GetSizeUnused(this.m_oResObj, pXRefTree, pVisitedSet);
			foreach (ResourceItemCounter counter in this.m_oResCountDict.Values)
			{
				pVisitedSet.Remove(counter.DocObject.PDFXRefPtr);
			}
			return sizeUnused;
		}

		internal virtual void RemoveICCProfile(ReduceFileSizeData pReduceFileSizeData)
		{
		}

		/// <summary>
		/// Returns the bytes reachable only from pObj. A dictionary or array that was already
		/// visited counts as 0. So does one that has no node in the tree, or any referencer outside
		/// the visited set, because it stays alive elsewhere and removing this resource frees
		/// nothing there.
		/// </summary>
		internal int GetSizeUnused(PDFObject pObj, XRefTree pXRefTree, HashSet<PDFXRefPtr> pVisitedSet)
		{
			if (pObj == null)
			{
				return 0;
			}
			if (pObj is PDFDictionary || pObj is PDFArray)
			{
				if (pVisitedSet.Contains(pObj.PDFXRefPtrRoot))
				{
					return 0;
				}
				// Added before recursing, so cycles in the object graph end at the visited check
				// instead of looping.
				pVisitedSet.Add(pObj.PDFXRefPtrRoot);
				XRefNode xRefNode = pXRefTree.GetXRefNode(pObj.PDFXRefPtrRoot);
				if (xRefNode == null || xRefNode.Referencers.Any((PDFXRef x) => !pVisitedSet.Contains(x.PDFXRefPtr)))
				{
					return 0;
				}
			}
			int unusedSize = 0;
			// Streams count their data length and dictionary text plus a constant 18, on top of
			// every object they reference that passes the same test.
			if (pObj is PDFStream)
			{
				PDFStream pDFStream = pObj as PDFStream;
				foreach (PDFXRefPtr xRefPtr in PDFObject.GetReferences(pObj))
				{
					unusedSize += this.GetSizeUnused(this.m_oDocument.GetXRefItem(xRefPtr), pXRefTree, pVisitedSet);
				}
				unusedSize += (int)pDFStream.DataBlock.Length + pDFStream.ToPDFStringDictOnly().Length + 18;
			}
			else
			{
				if (pObj is PDFDictionary)
				{
					PDFDictionary pDFDictionary = pObj as PDFDictionary;
					foreach (PDFXRefPtr xRefPtr in PDFObject.GetReferences(pObj))
					{
						unusedSize += this.GetSizeUnused(this.m_oDocument.GetXRefItem(xRefPtr), pXRefTree, pVisitedSet);
					}
					unusedSize += pDFDictionary.ToPDFString().Length;
				}
				else
				{
					if (pObj is PDFArray)
					{
						PDFArray pDFArray = pObj as PDFArray;
						foreach (PDFXRefPtr xRefPtr in PDFObject.GetReferences(pObj))
						{
							unusedSize += this.GetSizeUnused(this.m_oDocument.GetXRefItem(xRefPtr), pXRefTree, pVisitedSet);
						}
						unusedSize += pDFArray.ToPDFString().Length;
					}
					else
					{
						// Scalar objects contribute only the length of their PDF text.
						if (pObj != null)
						{
							unusedSize += pObj.ToPDFString().Length;
						}
					}
				}
			}
			return unusedSize;
		}

		/// <summary>
		/// Totals GetEntrySize over every registered counter, giving the bytes of the dictionary
		/// entries that name this resource.
		/// </summary>
		internal int GetResourceEntrySizeSum()
		{
			int entrySizeSum = 0;
			foreach (ResourceItemCounter current in this.m_oResCountDict.Values)
			{
				entrySizeSum += current.GetEntrySize();
			}
			return entrySizeSum;
		}

		internal void DropUnused(ReduceFileSizeData pReduceFileSizeData)
		{
			foreach (string current in this.m_oResCountDict.Keys)
			{
				ResourceItemCounter resourceItemCounter = this.m_oResCountDict[current];
				// The referencer's root pointer is looked up by category and name, so it has to be
				// read before DropUnused deletes that entry.
				PDFXRefPtr resourceReferencerRootPtr = resourceItemCounter.DocObject.GetResourceReferencerRootPtr(resourceItemCounter.GetKeyTypeString(), resourceItemCounter.ResourceName);
				if (resourceItemCounter.DropUnused())
				{
					pReduceFileSizeData.RemoveReference(resourceReferencerRootPtr, this.m_oResObj);
				}
			}
		}
	}
	/// <summary>
	/// Colour space resource that can replace an ICC-based colour space with the profile's
	/// alternate colour space.
	/// </summary>
	internal class ResourceItemColorspace : ResourceItem
	{
		internal ResourceItemColorspace(Document pDocument, PDFObject pResObj, ResourceItemType pResType) : base(pDocument, pResObj, pResType)
		{
		}

		/// <summary>
		/// Handles two array shapes. A two-element array holds the profile reference at index 1,
		/// and the whole colour space object is replaced. A four-element array holds its base
		/// colour space at index 1, either directly as an array or as a reference to one, and only
		/// that slot is replaced. Any other shape, or a profile that cannot be found, leaves the
		/// object unchanged.
		/// </summary>
		internal override void RemoveICCProfile(ReduceFileSizeData pReduceFileSizeData)
		{
			IColorspaceFactory colorSpaceFactory = PDFFactory.Internal.GetColorSpaceFactory();
			if (this.m_oResObj is PDFArray)
			{
				PDFArray pDFArray = this.m_oResObj as PDFArray;
				if (pDFArray.Length == 2)
				{
					PDFXRefPtr pDFXRefPtr = pDFArray[1] as PDFXRefPtr;
					XRefNode xRefNode = pReduceFileSizeData.GetXRefNode(pDFXRefPtr);
					PDFObject xRefItem = this.m_oDocument.GetXRefItem(pDFXRefPtr);
					if (xRefItem == null)
					{
						return;
					}
					ICCBased iCCBased = colorSpaceFactory.CreateICCBased(this.m_oDocument, xRefItem as PDFDictionary);
					PDFXRef xRef = this.m_oDocument.GetXRef(this.m_oResObj.PDFXRefPtr);
					// Replaces the data of the colour space object with the name of the profile's
					// alternate colour space. The profile's tree node then loses this object as a
					// referencer, so a later unused-size walk can count the profile as freed.
					xRef.SetData(new PDFName(iCCBased.AlternateColorSpace.Name, false));
					if (xRefNode != null)
					{
						xRefNode.RemoveReference(xRef);
						return;
					}
				}
				else
				{
					if (pDFArray.Length == 4)
					{
						PDFObject pDFObject = pDFArray[1];
						if (pDFObject is PDFArray)
						{
							PDFXRefPtr baseProfileRef = (pDFObject as PDFArray)[1] as PDFXRefPtr;
							XRefNode baseProfileNode = pReduceFileSizeData.GetXRefNode(baseProfileRef);
							PDFObject baseProfileItem = this.m_oDocument.GetXRefItem(baseProfileRef);
							if (baseProfileItem == null)
							{
								return;
							}
							ICCBased baseIccBased = colorSpaceFactory.CreateICCBased(this.m_oDocument, baseProfileItem as PDFDictionary);
							// Only the base slot of the array is replaced in place. The array's
							// own pointer locates the XRef whose reference is then taken off the
							// profile's node.
							pDFArray[1] = new PDFName(baseIccBased.AlternateColorSpace.Name, false);
							PDFXRef colorSpaceXRef = this.m_oDocument.GetXRef(pDFArray.PDFXRefPtr);
							if (baseProfileNode != null)
							{
								baseProfileNode.RemoveReference(colorSpaceXRef);
								return;
							}
						}
						else
						{
							if (pDFObject is PDFXRefPtr)
							{
								PDFXRefPtr baseArrayRef = pDFObject as PDFXRefPtr;
								PDFObject baseArrayItem = this.m_oDocument.GetXRefItem(baseArrayRef);
								if (baseArrayItem is PDFArray)
								{
									PDFXRefPtr baseProfileRef = (baseArrayItem as PDFArray)[1] as PDFXRefPtr;
									XRefNode baseArrayNode = pReduceFileSizeData.GetXRefNode(baseArrayRef);
									PDFObject baseProfileItem = this.m_oDocument.GetXRefItem(baseProfileRef);
									if (baseProfileItem == null)
									{
										return;
									}
									ICCBased baseIccBased = colorSpaceFactory.CreateICCBased(this.m_oDocument, baseProfileItem as PDFDictionary);
									// Here the slot that referred to the base array now holds a
									// name, so it is the base array's node, not the profile's,
									// that loses this colour space as a referencer.
									pDFArray[1] = new PDFName(baseIccBased.AlternateColorSpace.Name, false);
									PDFXRef colorSpaceXRef = this.m_oDocument.GetXRef(pDFArray.PDFXRefPtr);
									if (baseArrayNode != null)
									{
										baseArrayNode.RemoveReference(colorSpaceXRef);
									}
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Font resource that classifies the font as subsetted, embedded or other, and can remove an
	/// embedded font program.
	/// </summary>
	internal class ResourceItemFont : ResourceItem
	{
		private const string KEY_SUBTYPE = "Subtype";

		private const string KEY_BASEFONT = "BaseFont";

		private const string KEY_DESCENDANTFONTS = "DescendantFonts";

		private const string KEY_FONTDESCRIPTOR = "FontDescriptor";

		private const string KEY_FONTFILE = "FontFile";

		private const string KEY_FONTFILE2 = "FontFile2";

		private const string KEY_FONTFILE3 = "FontFile3";

		private const string KEY_FLAGS = "Flags";

		/// <summary>
		/// Stays Other until UpdateUsage classifies the font.
		/// </summary>
		private ResourceFontType m_eFontType;

		internal ResourceFontType FontType
		{
			get
			{
				return this.m_eFontType;
			}
		}

		/// <summary>
		/// Measures only the embedded font program, checking FontFile, FontFile2 and FontFile3 in
		/// that order. A font with no descriptor is measured through its DescendantFonts array.
		/// When no font program is found, m_iSize stays -1 and that value is returned.
		/// </summary>
		internal override int Size
		{
			get
			{
				if (this.m_iSize == -1)
				{
					PDFDictionary fontDict = this.m_oResObj as PDFDictionary;
					if (this.m_oDocument != null)
					{
						PDFDictionary fontDescriptor = this.m_oDocument.GetXRefItem(fontDict["FontDescriptor"]) as PDFDictionary;
						if (fontDescriptor != null)
						{
							if (fontDescriptor.ContainsKey("FontFile"))
							{
								this.m_iSize = PDFObject.GetSize(this.m_oDocument, this.m_oDocument.GetXRefItem(fontDescriptor["FontFile"]));
							}
							else
							{
								if (fontDescriptor.ContainsKey("FontFile2"))
								{
									this.m_iSize = PDFObject.GetSize(this.m_oDocument, this.m_oDocument.GetXRefItem(fontDescriptor["FontFile2"]));
								}
								else
								{
									if (fontDescriptor.ContainsKey("FontFile3"))
									{
										this.m_iSize = PDFObject.GetSize(this.m_oDocument, this.m_oDocument.GetXRefItem(fontDescriptor["FontFile3"]));
									}
								}
							}
						}
						else
						{
							PDFArray descendantFonts = this.m_oDocument.GetXRefItem(fontDict["DescendantFonts"]) as PDFArray;
							if (descendantFonts != null)
							{
								// Each descendant's result replaces the previous one rather than
								// adding to it, and FontFile3 is checked after the other two, so
								// the last match found sets the size.
								this.m_iSize = 0;
								foreach (PDFObject descendantFontRef in descendantFonts)
								{
									fontDict = (this.m_oDocument.GetXRefItem(descendantFontRef) as PDFDictionary);
									if (this.m_oDocument != null)
									{
										fontDescriptor = (this.m_oDocument.GetXRefItem(descendantFontRef) as PDFDictionary);
										fontDescriptor = (this.m_oDocument.GetXRefItem(fontDict["FontDescriptor"]) as PDFDictionary);
										if (fontDescriptor != null)
										{
											if (fontDescriptor.ContainsKey("FontFile"))
											{
												this.m_iSize = PDFObject.GetSize(this.m_oDocument, this.m_oDocument.GetXRefItem(fontDescriptor["FontFile"]));
											}
											else
											{
												if (fontDescriptor.ContainsKey("FontFile2"))
												{
													this.m_iSize = PDFObject.GetSize(this.m_oDocument, this.m_oDocument.GetXRefItem(fontDescriptor["FontFile2"]));
												}
											}
											if (fontDescriptor.ContainsKey("FontFile3"))
											{
												this.m_iSize = PDFObject.GetSize(this.m_oDocument, this.m_oDocument.GetXRefItem(fontDescriptor["FontFile3"]));
											}
										}
									}
								}
							}
						}
					}
				}
				return this.m_iSize;
			}
		}

		/// <summary>
		/// Returns the first font program stream found in the order FontFile, FontFile2, FontFile3,
		/// or null when there is no descriptor or no such key.
		/// </summary>
		private PDFStream FontFile
		{
			get
			{
				PDFDictionary fontDict = this.m_oResObj as PDFDictionary;
				if (this.m_oDocument != null)
				{
					PDFDictionary fontDescriptor = this.m_oDocument.GetXRefItem(fontDict["FontDescriptor"]) as PDFDictionary;
					if (fontDescriptor != null)
					{
						if (fontDescriptor.ContainsKey("FontFile"))
						{
							return this.m_oDocument.GetXRefItem(fontDescriptor["FontFile"]) as PDFStream;
						}
						if (fontDescriptor.ContainsKey("FontFile2"))
						{
							return this.m_oDocument.GetXRefItem(fontDescriptor["FontFile2"]) as PDFStream;
						}
						if (fontDescriptor.ContainsKey("FontFile3"))
						{
							return this.m_oDocument.GetXRefItem(fontDescriptor["FontFile3"]) as PDFStream;
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the descriptor's Flags value, or 0 when the descriptor, the key or a number
		/// value is missing.
		/// </summary>
		private int FontFlags
		{
			get
			{
				PDFDictionary fontDict = this.m_oResObj as PDFDictionary;
				if (this.m_oDocument != null)
				{
					PDFDictionary fontDescriptor = this.m_oDocument.GetXRefItem(fontDict["FontDescriptor"]) as PDFDictionary;
					if (fontDescriptor != null && fontDescriptor.ContainsKey("Flags"))
					{
						PDFNumber pDFNumber = this.m_oDocument.GetXRefItem(fontDescriptor["Flags"]) as PDFNumber;
						if (pDFNumber != null)
						{
							return pDFNumber.ValueInt;
						}
					}
				}
				return 0;
			}
		}

		internal ResourceItemFont(Document pDocument, PDFObject pResObj, ResourceItemType pResType) : base(pDocument, pResObj, pResType)
		{
			this.m_eFontType = ResourceFontType.Other;
		}

		/// <summary>
		/// A BaseFont containing '+' carries a PDF subset tag, and is marked Subsetted before any
		/// other test. Otherwise a TrueType or Type1 font with a font program and the Symbolic flag
		/// (value 4) clear becomes Embedded. For example, Flags 32 gives 32 &amp; 4 = 0, so the
		/// font is Embedded, while Flags 4 leaves it unchanged. A font once marked Embedded is
		/// never set back by a later call.
		/// </summary>
		internal override void UpdateUsage(DocObject pDocObject, string pResName)
		{
			base.UpdateUsage(pDocObject, pResName);
			PDFDictionary fontDict = this.m_oResObj as PDFDictionary;
			if (fontDict != null)
			{
				PDFName baseFontName = fontDict["BaseFont"] as PDFName;
				if (baseFontName != null && baseFontName.Value.IndexOf('+') > -1)
				{
					this.m_eFontType = ResourceFontType.Subsetted;
					return;
				}
				PDFName subtypeName = fontDict["Subtype"] as PDFName;
				if (subtypeName != null)
				{
					string value = subtypeName.Value;
					if (value == "TrueType" || value == "Type1")
					{
						if (this.FontFile != null && (this.FontFlags & 4) == 0)
						{
							this.m_eFontType = ResourceFontType.Embedded;
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only on fonts classified Embedded. It removes the first font program key found,
		/// together with its reference in the tree, and leaves any other font program keys in
		/// place.
		/// </summary>
		internal void DropEmbeddedFonts(XRefTree pXRefTree)
		{
			if (this.m_eFontType == ResourceFontType.Embedded)
			{
				PDFDictionary fontDict = this.m_oResObj as PDFDictionary;
				if (this.m_oDocument != null)
				{
					PDFDictionary fontDescriptor = this.m_oDocument.GetXRefItem(fontDict["FontDescriptor"]) as PDFDictionary;
					if (fontDescriptor != null)
					{
						// Called before any key is removed from the descriptor.
						this.m_oDocument.Edit(fontDescriptor.PDFXRefPtrRoot);
						if (fontDescriptor.ContainsKey("FontFile"))
						{
							pXRefTree.RemoveXReference(fontDescriptor["FontFile"] as PDFXRefPtr, fontDescriptor);
							fontDescriptor.Remove("FontFile");
							return;
						}
						if (fontDescriptor.ContainsKey("FontFile2"))
						{
							pXRefTree.RemoveXReference(fontDescriptor["FontFile2"] as PDFXRefPtr, fontDescriptor);
							fontDescriptor.Remove("FontFile2");
							return;
						}
						if (fontDescriptor.ContainsKey("FontFile3"))
						{
							pXRefTree.RemoveXReference(fontDescriptor["FontFile3"] as PDFXRefPtr, fontDescriptor);
							fontDescriptor.Remove("FontFile3");
						}
					}
				}
			}
		}
	}
}
