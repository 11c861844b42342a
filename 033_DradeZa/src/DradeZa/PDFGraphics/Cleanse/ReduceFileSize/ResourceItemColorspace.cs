/*
 * Swaps an ICC-based color space resource for the plain name of its alternate color space.
 * RemoveICCProfile follows the resource array to the profile dictionary and reads the alternate
 * name through ICCBased. It stores that name in a new indirect object and passes it to the
 * profile's xref node from ReduceFileSizeData. It handles three array shapes.
 */
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.ColorSpace;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    internal class ResourceItemColorspace:ResourceItem
    {
        internal ResourceItemColorspace(Document pDocument, PDFObject pResObj, ResourceItemType pResType) : 
            base(pDocument, pResObj, pResType)
        {
        }

        /// <summary>
        /// Only array resources of length two or four are changed. A four-element array whose
        /// second entry is neither an array nor a reference is left alone.
        /// </summary>
        internal override void RemoveICCProfile(ReduceFileSizeData pReduceFileSizeData)
        {
            if (m_oResObj is PDFArray)
            {
                PDFArray arrayObj = m_oResObj as PDFArray;

                // A two-element array is read as [/ICCBased ref], with the profile reference at
                // index 1. For example, a profile whose alternate is DeviceRGB yields a new object
                // holding /DeviceRGB.
                if (arrayObj.Length == 2)
                {
                    PDFXRefPtr colorPrf = arrayObj[1] as PDFXRefPtr;
                    XRefNode prfNode = pReduceFileSizeData.ConvertToXRefNode(colorPrf);
                    // If the profile reference cannot be resolved, the method returns with nothing
                    // changed.
                    PDFObject prfObj = m_oDocument.RetrieveIndirectObject(colorPrf);
                    if (prfObj == null)
                    {
                        return;
                    }

                    ICCBased iccCol = new ICCBased(m_oDocument, prfObj as PDFDictionary);

                    // The new object is created under the same label as the resource. It is handed
                    // on only when the profile reference maps to an xref node.
                    PDFXRef newColorSpace = m_oDocument.CreateIndirectObject(m_oResObj.Label);
                    newColorSpace.SetValue(new PDFName(iccCol.AlternateColorSpace.Name, false));

                    if (prfNode != null)
                    {
                        prfNode.ReplaceXRefByName(newColorSpace);
                    }
                }
                else if (arrayObj.Length == 4)
                {
                    // In a four-element array, the second entry is treated as a base color space,
                    // as in [/Indexed base hival lookup]. That base's own index 1 holds the
                    // profile reference.
                    PDFObject arrayObj2 = arrayObj[1];
                    
                    if (arrayObj2 is PDFArray)
                    {
                        PDFArray arrayObj3 = arrayObj2 as PDFArray;
                        PDFXRefPtr colorPrf = arrayObj3[1] as PDFXRefPtr;
                        XRefNode prfNode = pReduceFileSizeData.ConvertToXRefNode(colorPrf);
                        PDFObject prfObj = m_oDocument.RetrieveIndirectObject(colorPrf);
                        if (prfObj == null)
                        {
                            return;
                        }

                        ICCBased iccCol = new ICCBased(m_oDocument, prfObj as PDFDictionary);
                        // Unlike the two-element case, the outer array's base entry is also
                        // overwritten in place with the alternate name.
                        arrayObj[1] = new PDFName(iccCol.AlternateColorSpace.Name, false);

                        PDFXRef newColorSpace = m_oDocument.CreateIndirectObject(arrayObj.Label);
                        newColorSpace.SetValue(new PDFName(iccCol.AlternateColorSpace.Name, false));
                        
                        if (prfNode != null)
                        {
                            prfNode.ReplaceXRefByName(newColorSpace);
                        }
                    }
                    else if (arrayObj2 is PDFXRefPtr)
                    {
                        // Here the base space is a separate indirect object. It is processed like
                        // the inline case only if it resolves to an array.
                        PDFXRefPtr xrefPtr = arrayObj2 as PDFXRefPtr;
                        PDFObject ICCArrayObj = m_oDocument.RetrieveIndirectObject(xrefPtr);

                        if (ICCArrayObj is PDFArray)
                        {
                            PDFArray arrayObj3 = ICCArrayObj as PDFArray;
                            PDFXRefPtr colorPrf = arrayObj3[1] as PDFXRefPtr;
                            XRefNode prfNode = pReduceFileSizeData.ConvertToXRefNode(colorPrf);
                            PDFObject prfObj = m_oDocument.RetrieveIndirectObject(colorPrf);
                            if (prfObj == null)
                            {
                                return;
                            }

                            ICCBased iccCol = new ICCBased(m_oDocument, prfObj as PDFDictionary);
                            arrayObj[1] = new PDFName(iccCol.AlternateColorSpace.Name, false);

                            PDFXRef newColorSpace = m_oDocument.CreateIndirectObject(arrayObj.Label);
                            newColorSpace.SetValue(new PDFName(iccCol.AlternateColorSpace.Name, false));
                            if (prfNode != null)
                            {
                                prfNode.ReplaceXRefByName(newColorSpace);
                            }
                        }
                    }
                }
            }
        }
    }
}
