/*
 * Defines serializable text records. TextFragment holds one styled run with position, rotation,
 * width factor and bounds, and TextData extends EntityData with the full text, size and scale
 * values and a list of fragments. Each data property has a Get method returning the same value.
 * The copy constructors copy every member, and TextData clones each fragment so the copy's list
 * shares no fragment with the source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace Mirilix.Windows.Utilities.Plugin
{
    /// <summary>
    /// Serialized data carries the contract name, not the class name, so changing it stops data
    /// written under this name from reading back.
    /// </summary>
    [DataContract(Name = "TextFragment2016", Namespace = "http://Mirilix.DataContract.Types")]
    public class TextFragment
    {
        /// <summary>
        /// This field and the Location property are both data members, so the location is written
        /// twice, once under each name.
        /// </summary>
        [DataMember]
        private PointF m_oLocation;
        /// <summary>
        /// This value is also serialized a second time through the BoundingBox property.
        /// </summary>
        [DataMember]
        private RectangleF m_oBoundingBox;

        public String GetText()
        {
            return this.Text;
        }

        [DataMember]
        public String Text
        {
            get;
            set;
        }

        public string GetFontFile()
        {
            return this.FontFile;
        }

        [DataMember]
        public string FontFile
        {
            get;
            set;
        }

        public Single GetHeight()
        {
            return this.Height;
        }

        [DataMember]
        public Single Height
        {
            get;
            set;
        }

        public bool GetIsItalics()
        {
            return this.IsItalics;
        }

        [DataMember]
        public bool IsItalics
        {
            get;
            set;
        }

        public bool GetIsUnderlined()
        {
            return this.IsUnderlined;
        }

        [DataMember]
        public bool IsUnderlined
        {
            get;
            set;
        }

        public bool GetIsBold()
        {
            return this.IsBold;
        }

        [DataMember]
        public bool IsBold
        {
            get;
            set;
        }

        public bool GetIsOverline()
        {
            return this.IsOverline;
        }

        [DataMember]
        public bool IsOverline
        {
            get;
            set;
        }

        /// <summary>
        /// Reads through Location, so it returns the same value as m_oLocation.X.
        /// </summary>
        public float GetLocationX()
        {
            return this.Location.X;
        }

        public float GetLocationY()
        {
            return this.Location.Y;
        }

        [DataMember]
        public PointF Location
        {
            get { return this.m_oLocation; }
            set { this.m_oLocation = value; }
        }

        public Single GetRotation()
        {
            return this.Rotation;
        }

        [DataMember]
        public Single Rotation
        {
            get;
            set;
        }

        public Single GetWidthFactor()
        {
            return this.WidthFactor;
        }

        [DataMember]
        public Single WidthFactor
        {
            get;
            set;
        }

        /// <summary>
        /// Each box accessor reads one component of the BoundingBox struct.
        /// </summary>
        public float GetBoundingBoxX()
        {
            return this.BoundingBox.X;
        }

        public float GetBoundingBoxY()
        {
            return this.BoundingBox.Y;
        }

        public float GetBoundingBoxWidth()
        {
            return this.BoundingBox.Width;
        }

        public float GetBoundingBoxHeight()
        {
            return this.BoundingBox.Height;
        }

        [DataMember]
        public RectangleF BoundingBox
        {
            get { return this.m_oBoundingBox; } 
            set { this.m_oBoundingBox = value; }
        }

        /// <summary>
        /// Only FontFile gets a default. Text starts null here, while TextData starts its Text
        /// empty.
        /// </summary>
        public TextFragment()
        {
            this.FontFile = String.Empty;
        }

        /// <summary>
        /// PointF and RectangleF are structs, so Location and BoundingBox are copied by value. A
        /// null pFragment throws.
        /// </summary>
        public TextFragment(TextFragment pFragment)
        {
            this.Text       = pFragment.Text;
            this.FontFile   = pFragment.FontFile;
            this.Height     = pFragment.Height;
            this.IsItalics  = pFragment.IsItalics;
            this.IsUnderlined = pFragment.IsUnderlined;
            this.IsBold     = pFragment.IsBold;
            this.IsOverline = pFragment.IsOverline;
            this.Location   = pFragment.Location;
            this.Rotation   = pFragment.Rotation;
            this.WidthFactor = pFragment.WidthFactor;
            this.BoundingBox = pFragment.BoundingBox;
        }
    }

    /// <summary>
    /// Inherits the box, corners and view flags from EntityData. Layout is inherited but, lacking
    /// DataMember, is not serialized.
    /// </summary>
    [DataContract(Name = "TextData", Namespace = "http://Mirilix.DataContract.Types")]
    public class TextData : EntityData
    {
        public String GetText()
        {
            return this.Text;
        }

        [DataMember]
        public String Text
        {
            get;
            set;
        }

        public String GetFileName()
        {
            return this.FileName;
        }

        [DataMember]
        public String FileName
        {
            get;
            set;
        }

        public float GetTextSize()
        {
            return this.TextSize;
        }

        [DataMember]
        public float TextSize
        {
            get;
            set;
        }

        public float GetViewportScale()
        {
            return this.ViewportScale;
        }

        [DataMember]
        public float ViewportScale
        {
            get;
            set;
        }

        public float GetScaleFactor()
        {
            return this.ScaleFactor;
        }

        [DataMember]
        public float ScaleFactor
        {
            get;
            set;
        }

        public bool GetIsMText()
        {
            return this.IsMText;
        }

        [DataMember]
        public bool IsMText
        {
            get;
            set;
        }

        public float GetRotation()
        {
            return this.Rotation;
        }

        /// <summary>
        /// Separate from the inherited ViewportRotation; the copy constructor carries both.
        /// </summary>
        [DataMember]
        public float Rotation
        {
            get;
            set;
        }

        public bool GetIsModelSpace()
        {
            return this.IsModelSpace;
        }
        /// <summary>
        /// Kept separate from the inherited IsOnModelSpace; nothing here keeps the two in step.
        /// </summary>
        [DataMember]
        public bool IsModelSpace
        {
            get;
            set;
        }

        /// <summary>
        /// Throws NullReferenceException when Fragments is null, as it can be after deserializing
        /// data that lacks the member, since the serializer runs no constructor.
        /// </summary>
        public int GetTextFragmentCount()
        {
            return this.Fragments.Count;
        }

        /// <summary>
        /// No range check here; an index outside 0 to count minus one makes the List throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public TextFragment GetTextFragment(int index)
        {
            return this.Fragments[index];
        }

        /// <summary>
        /// Replaceable as a whole; the getter hands out the live list, not a copy.
        /// </summary>
        [DataMember]
        public List<TextFragment> Fragments
        {
            get;
            set;
        }

        /// <summary>
        /// Starts with an empty fragment list so GetTextFragmentCount returns 0 on a fresh object.
        /// </summary>
        public TextData()
        {
            this.Text       = String.Empty;
            this.FileName   = String.Empty;
            this.Fragments  = new List<TextFragment>();
        }

        /// <summary>
        /// A null pData, or a pData whose Fragments is null, throws.
        /// </summary>
        public TextData(TextData pData)
        {
            this.Text       = pData.Text;
            this.FileName   = pData.FileName;
            this.TextSize   = pData.TextSize;
            this.ViewportScale = pData.ViewportScale;
            this.ScaleFactor = pData.ScaleFactor;
            this.IsMText    = pData.IsMText;
            this.Rotation   = pData.Rotation;
            this.IsModelSpace = pData.IsModelSpace;
            this.BoundingBox = pData.BoundingBox;
            this.LowerLeft = pData.LowerLeft;
            this.UpperRight = pData.UpperRight;
            this.IsOnModelSpace = pData.IsOnModelSpace;
            this.Layout = pData.Layout;
            this.ViewportRotation = pData.ViewportRotation;

            // Each fragment is cloned, so editing a fragment of the copy leaves the source's
            // fragments untouched.
            this.Fragments = new List<TextFragment>();
            foreach(TextFragment oFragment in pData.Fragments)
            {
                this.Fragments.Add(new TextFragment(oFragment));
            }
        }
    }
}
