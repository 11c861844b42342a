/*
 * Gives PDF objects that can sit inside a dictionary, array or indirect object a stored parent
 * link, and derives a path-like key from it. Key walks upward through the parents and joins each
 * step with a space.
 */
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    public class PDFKeyObject : PDFObject
    {
        /// <summary>
        /// Containers set this link through SetPDFParentObj, and Key depends on it pointing at the
        /// container that currently holds this object.
        /// </summary>
        private PDFObject m_oParentObj;

        internal override PDFObject PDFParentObj
        {
            get => m_oParentObj; set => m_oParentObj = value;
        }

        internal override bool SupportsParentTracking => true;

        /// <summary>
        /// Example: take element 3 of an array stored under "Kids" in a dictionary whose parent is
        /// a pointer with Index 12; its Key is "12 Kids 3". If the parent's own key is null, or the
        /// parent is not a PDFKeyObject, the lookup falls through, reports "No Parent set" and
        /// returns null.
        /// </summary>
        internal string Key
        {
            get
            {
                var parentObj = PDFParentObj;

                // because we dont track changes we need to cast the PDFObj to a known type
                if ( parentObj is PDFXRefPtr xrefPtr )
                {
                    return xrefPtr.Index.ToString();
                }
                else if ( parentObj is PDFDictionary dict )
                {
                    var dictKey = dict.FindKeyForValue( this );
                    if ( dictKey != null )
                    {
                        var parentKey = ( parentObj as PDFKeyObject )?.Key;
                        if ( parentKey != null )
                        {
                            return parentKey + " " + dictKey;
                        }
                    }
                    else
                    {
                        PDFUtil.Report.Err( "Unique ID Failed because Parent is not valid!" );
                        return null;
                    }
                }
                else if ( parentObj is PDFArray array )
                {
                    var arrayindex = array.IndexOf( this );
                    if ( arrayindex != -1 )
                    {
                        var parentKey = ( parentObj as PDFKeyObject )?.Key;
                        if ( parentKey != null )
                        {
                            return parentKey + " " + arrayindex;
                        }
                    }
                    else
                    {
                        PDFUtil.Report.Err( "Unique ID Failed because Parent is not valid!" );
                        return null;
                    }
                }
                PDFUtil.Report.Err( "Unique ID Failed No Parent set!" );
                return null;
            }
        }

    }
}
