/*
 * Defines the text payloads handed to COM callers and written by data-contract serialization. A
 * TextFragment holds one run of formatted text: its font file, height, style flags, position,
 * rotation, width factor and bounding box. A TextData holds a whole text entity: its sizes, flags
 * and an ordered list of fragments. Each COM-visible Get method, tagged with a DispId, just
 * returns the matching serialized property, so COM clients and serialized data see the same
 * values. Both classes have copy constructors, and copying a TextData also copies each fragment,
 * so the copy can be edited without touching the source.
 */
using System;
using System.Collections.Generic;
using COMInterfaces = Mirilix.COM.Interfaces;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Drawing;
using Mirilix.Core.Utilities;

namespace Mirilix.Utilities.Plugin
{
    /// <summary>
    /// The contract name and namespace fix the serialized element names, so changing them stops
    /// data written earlier, or by the other side, from matching.
    /// </summary>
    [DataContract(Name = "TextFragment", Namespace = "http://Mirilix.DataContract.Types")]
    public class TextFragment : COMInterfaces.ITextFragment
    {
        /// <summary>
        /// COM late-bound clients reach these members by DispId, so renumbering or reusing one
        /// changes which member existing callers get. In this class 1 and 2 read the location, 3 to
        /// 11 the text and style values, and 12 to 15 the bounding box.
        /// </summary>
        [DispId(3)]
        public string GetText()
        {
            return Text;
        }

        [DataMember]
        public string Text
        {
            get { return txt; }
            set { txt = value; }
        }

        [DispId(4)]
        public string GetFontFile()
        {
            return FontFile;
        }

        [DataMember]
        public string FontFile
        {
            get { return fontFile; }
            set { fontFile = value; }
        }

        [DispId(5)]
        public float GetHeight()
        {
            return Height;
        }

        [DataMember]
        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        [DispId(6)]
        public bool GetIsItalics()
        {
            return IsItalics;
        }

        [DataMember]
        public bool IsItalics
        {
            get { return isItalics; }
            set { isItalics = value; }
        }

        [DispId(7)]
        public bool GetIsUnderlined()
        {
            return IsUnderlined;
        }

        [DataMember]
        public bool IsUnderlined
        {
            get { return isUnderlined; }
            set { isUnderlined = value; }
        }

        [DispId(8)]
        public bool GetIsBold()
        {
            return IsBold;
        }

        [DataMember]
        public bool IsBold
        {
            get { return isBold; }
            set { isBold = value; }
        }

        [DispId(9)]
        public bool GetIsOverline()
        {
            return IsOverline;
        }

        [DataMember]
        public bool IsOverline
        {
            get { return isOverline; }
            set { isOverline = value; }
        }

        [DispId(1)]
        public float GetLocationX()
        {
            // Location is a PointF struct, so there is no null case here; a fragment never given a
            // location reports 0 for both coordinates.
            return Location.X;
        }

        [DispId(2)]
        public float GetLocationY()
        {
            return Location.Y;
        }

        [DataMember]
        public PointF Location
        {
            get { return location; }
            set { location = value; }
        }

        [DispId(10)]
        public float GetRotation()
        {
            return Rotation;
        }

        [DataMember]
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        [DispId(11)]
        public float GetWidthFactor()
        {
            return WidthFactor;
        }

        [DataMember]
        public float WidthFactor
        {
            get { return widthFactor; }
            set { widthFactor = value; }
        }

        [DispId(12)]
        public float GetBoundingBoxX()
        {
            // Each of the four box getters reads one component of the RectangleF, and a box that
            // was never set gives 0 for all four.
            return BoundingBox.X;
        }

        [DispId(13)]
        public float GetBoundingBoxY()
        {
            return BoundingBox.Y;
        }

        [DispId(14)]
        public float GetBoundingBoxWidth()
        {
            return BoundingBox.Width;
        }

        [DispId(15)]
        public float GetBoundingBoxHeight()
        {
            return BoundingBox.Height;
        }

        [DataMember]
        public RectangleF BoundingBox
        {
            get { return boundingBox; }
            set { boundingBox = value; }
        }

        /// <summary>
        /// Only FontFile gets a default here; Text stays null until set, and GetText then returns
        /// null.
        /// </summary>
        public TextFragment()
        {
            FontFile = string.Empty;
        }

        /// <summary>
        /// PointF and RectangleF are value types and strings are immutable, so the copy shares
        /// nothing that can change under it. A null pFragment throws NullReferenceException.
        /// </summary>
        public TextFragment(TextFragment pFragment)
        {
            Text = pFragment.Text;
            FontFile = pFragment.FontFile;
            Height = pFragment.Height;
            IsItalics = pFragment.IsItalics;
            IsUnderlined = pFragment.IsUnderlined;
            IsBold = pFragment.IsBold;
            IsOverline = pFragment.IsOverline;
            Location = pFragment.Location;
            Rotation = pFragment.Rotation;
            WidthFactor = pFragment.WidthFactor;
            BoundingBox = pFragment.BoundingBox;
        }

        #region Local Variables
        /// <summary>
        /// These backing fields are serialized as well as the Location and BoundingBox properties,
        /// so each value appears in the contract under both the field name and the property name.
        /// Removing either attribute changes the serialized shape.
        /// </summary>
        [DataMember]
        private PointF location;

        [DataMember]
        private RectangleF boundingBox;

        private String txt;
        private String fontFile;
        private float height;
        private bool isItalics;
        private bool isUnderlined;
        private bool isBold;
        private bool isOverline;
        private float rotation;
        private float widthFactor;
        #endregion
    }

    /// <summary>
    /// The ProgId and Guid identify this class to COM registration; clients bound to the class id
    /// depend on the Guid staying the same.
    /// </summary>
    [DataContract(Name = "TextData", Namespace = "http://Mirilix.DataContract.Types")]
    [ProgId("Mirilix.Utilities.Plugin.TextData"),
    Guid("980E99DE-B9E4-4864-9647-016A20CD081C")]
    public class TextData : EntityData, COMInterfaces.ITextData
    {
        [DispId(1)]
        public string GetText()
        {
            return Text;
        }

        [DataMember]
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        [DispId(2)]
        public string GetFileName()
        {
            return FileName;
        }

        [DataMember]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        [DispId(3)]
        public float GetTextSize()
        {
            return TextSize;
        }

        [DataMember]
        public float TextSize
        {
            get { return textSize; }
            set { textSize = value; }
        }

        [DispId(4)]
        public float GetViewportScale()
        {
            return ViewportScale;
        }

        [DataMember]
        public float ViewportScale
        {
            get { return viewportScale; }
            set { viewportScale = value; }
        }

        [DispId(5)]
        public float GetScaleFactor()
        {
            return ScaleFactor;
        }

        [DataMember]
        public float ScaleFactor
        {
            get { return scaleFactor; }
            set { scaleFactor = value; }
        }

        [DispId(6)]
        public bool GetIsMText()
        {
            return IsMText;
        }

        [DataMember]
        public bool IsMText
        {
            get { return isMText; }
            set { isMText = value; }
        }

        [DispId(7)]
        public float GetRotation()
        {
            return Rotation;
        }

        [DataMember]
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        [DispId(8)]
        public bool GetIsModelSpace()
        {
            return IsModelSpace;
        }

        [DataMember]
        public bool IsModelSpace
        {
            get { return isModelSpace; }
            set { isModelSpace = value; }
        }

        [DispId(9)]
        public int GetTextFragmentCount()
        {
            // Throws NullReferenceException if Fragments has been set to null.
            return Fragments.Count;
        }

        [DispId(10)]
        public COMInterfaces.ITextFragment GetITextFragment(int index)
        {
            // The as-cast always succeeds because TextFragment implements ITextFragment. An index
            // outside 0 to count minus 1 throws ArgumentOutOfRangeException from the list, for
            // example index 3 on a three-fragment list.
            return (Fragments[index] as COMInterfaces.ITextFragment);
        }

        [DataMember]
        public List<TextFragment> Fragments
        {
            get { return fragments; }
            set { fragments = value; }
        }

        /// <summary>
        /// DataContractSerializer does not run constructors when it reads data, so these defaults
        /// hold only for objects built in code. Members absent from the incoming data stay null
        /// after deserialization.
        /// </summary>
        public TextData()
        {   // Inititalize strings to avoid serialization issues
            Text = string.Empty;
            FileName = string.Empty;
            Fragments = new List<TextFragment>();
        }

        public TextData(TextData pData)
        {
            Text = pData.Text;
            FileName = pData.FileName;
            TextSize = pData.TextSize;
            ViewportScale = pData.ViewportScale;
            ScaleFactor = pData.ScaleFactor;
            IsMText = pData.IsMText;
            Rotation = pData.Rotation;
            IsModelSpace = pData.IsModelSpace;
            // BoundingBox through ViewportRotation are not declared in this class, so they are
            // inherited from EntityData and are copied here along with the text values.
            BoundingBox = pData.BoundingBox;
            LowerLeft = pData.LowerLeft;
            UpperRight = pData.UpperRight;
            IsOnModelSpace = pData.IsOnModelSpace;
            Layout = pData.Layout;
            ViewportRotation = pData.ViewportRotation;
            
            // A new list with a new TextFragment for each entry makes the copy deep and keeps the
            // fragment order, so editing a fragment of the copy leaves pData untouched. A null
            // pData.Fragments throws NullReferenceException in the loop.
            fragments = new List<TextFragment>();
            foreach (TextFragment fragment in pData.Fragments)
            {
                Fragments.Add(new TextFragment(fragment));
            }
        }

        #region Local Variables
        private String text;        // Text contains only the text (not its formatting)
        private String fileName;
        private float textSize;
        private float viewportScale;
        private float scaleFactor;
        private bool isMText;
        private float rotation;
        private bool isModelSpace;

        private List<TextFragment> fragments;
        #endregion
    }
}
