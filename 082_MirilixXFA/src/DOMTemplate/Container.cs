using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Interfaces;
using System;
using System.Linq;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary> <para>
    /// Contains properties that are common to field and exclGroup.
    /// </para>
    /// <para>
    ///    Element: container
    /// </para>
    /// <para>
    /// XFA default name: container
    /// </para>
    /// <para>
    /// Subform: exclGroup
    /// </para>
    /// <para>
    /// XFA default name: exclGroup
    /// </para> </summary>
    abstract class Container : TemplateElement, INameable, IContainer
    {
        /// <summary>
        /// Element defining the properties of the border around a container or other user interface. Multiple borders may be displayed.
        /// </summary>
        [XFAXMLElement("border")]
        private Border border;
        /// <summary>
        /// Caption element defining the properties of a caption for a container or other user interface.
        /// </summary>
        [XFAXMLElement("caption")]
        private Caption caption;
        /// <summary>
        /// This attribute is reserved for future use and should default to open.
        /// </summary>
        [XFAXMLProperty("access")]
        private Access access;
        /// <summary>
        /// Attribute that specifies how the container is anchored to a parent container that is flowed using horizontal or vertical flow layouts.
        /// </summary>
        [XFAXMLProperty("anchorType")]
        private AnchorType anchorType;
        /// <summary>
        /// Locale of a UI element. If absent, it is taken from the parent container, or en_US when there is no parent.
        /// </summary>
        [XFAXMLProperty("locale")]
        protected CData locale;
        /// <summary>
        /// Horizontal alignment of the caption with respect to the caption placement box.
        /// </summary>
        [XFAXMLProperty("hAlign")]
        private HAlign hAlign;
        /// <summary>
        /// This attribute determines the way in which the container is placed relative to its parent and siblings.
        /// </summary>
        [XFAXMLProperty("layout")]
        private Layout layout;
        /// <summary>
        /// Attribute used to show or hide a container.
        /// </summary>
        [XFAXMLProperty("presence")]
        private Presence presence;
        /// <summary>
        /// Height of the container.
        /// </summary>
        [XFAXMLProperty("h")]
        protected Measurement h;
        /// <summary>
        /// Maximum height of the container.
        /// </summary>
        [XFAXMLProperty("maxH")]
        protected Measurement maxH = (Measurement)float.PositiveInfinity;
        /// <summary>
        /// Maximum width of the container.
        /// </summary>
        [XFAXMLProperty("maxW")]
        protected Measurement maxW = (Measurement)float.PositiveInfinity;
        /// <summary>
        /// Minimum height of the container.
        /// </summary>
        [XFAXMLProperty("minH")]
        protected Measurement minH = (Measurement)0f;
        /// <summary>
        /// Minimum width of the container.
        /// </summary>
        [XFAXMLProperty("minW")]
        protected Measurement minW = (Measurement)0f;
        /// <summary>
        /// Width of the container.
        /// </summary>
        [XFAXMLProperty("w")]
        protected Measurement w;
        /// <summary>
        /// X coordinate of the container relative to its parent.
        /// </summary>
        [XFAXMLProperty("x")]
        protected Measurement x;
        /// <summary>
        /// Y coordinate of the container relative to its parent.
        /// </summary>
        [XFAXMLProperty("y")]
        protected Measurement y;
        /// <summary>
        /// Used by the placeRow keyword with a non-zero colSpan to specify how many columns are to be spanned.
        /// </summary>
        [XFAXMLProperty("colSpan")]
        private Integer colSpan = new Integer(1);

        /// <summary>
        /// Creates a container attached to the given parent, which the Locale getter reads when no
        /// locale of its own is set.
        /// </summary>
        public Container(TemplateElement parent) : base(parent) { }
        /// <summary>
        /// Creates a container with no parent, so its locale falls back to en_US when none is set.
        /// </summary>
        public Container() : base(null) { }

        /// <summary>
        /// Element defining the properties of the border around a container or other user interface. Multiple borders may be displayed.
        /// </summary>
        public Border Border { get { return border; } }
        /// <summary>
        /// Caption element defining the properties of a caption for a container or other user interface.
        /// </summary>
        public Caption Caption { get { return caption; } }

        public Access Access { get { return access; } }
        public AnchorType AnchorType { get { return anchorType; } }
        public Integer ColSpan { get { return colSpan; } }
        /// <summary>
        /// Resolves the locale lazily and caches the result in the field, so later calls skip the
        /// parent walk.
        /// </summary>
        public CData Locale
        {
            get
            {
                // A null field means no locale was given; an inherited or default value is then
                // stored here.
                if (locale == null)
                {
                    if (Parent != null)
                    {
                        // Inherits from the parent container, which may in turn inherit from its
                        // own parent, up to the root.
                        locale = (Parent as Container).Locale;
                    }
                    else
                    {
                        // The root of the tree falls back to en_US.
                        locale = (CData)"en_US";
                    }
                }
                return locale;
            }
        }
        public HAlign HAlign { get { return hAlign; } }
        public Layout Layout { get { return layout; } }
        public Presence Presence { get { return presence; } }

        /// <summary>
        /// Defaults to positive infinity, so height is unbounded until a maximum is set.
        /// </summary>
        public Measurement MaxH
        {
            get { return maxH; }
            set
            {
                // Minus one is rejected with an ArgumentException; every other value, including
                // zero and infinity, is stored as given.
                if (value == -1)
                {
                    throw new ArgumentException();
                }
                maxH = value;
            }
        }

        /// <summary>
        /// Defaults to positive infinity, so width is unbounded until a maximum is set.
        /// </summary>
        public Measurement MaxW
        {
            get { return maxW; }
            set
            {
                if (value == -1)
                {
                    throw new ArgumentException();
                }
                maxW = value;
            }
        }

        /// <summary>
        /// Defaults to zero.
        /// </summary>
        public Measurement MinH
        {
            get { return minH; }
            set
            {
                if (value == -1)
                {
                    throw new ArgumentException();
                }
                minH = value;
            }
        }

        /// <summary>
        /// Defaults to zero.
        /// </summary>
        public Measurement MinW
        {
            get { return minW; }
            set
            {
                if (value == -1)
                {
                    throw new ArgumentException();
                }
                minW = value;
            }
        }

        /// <summary>
        /// Null means no fixed height was given; IsGrowableHeight reads that state.
        /// </summary>
        public Measurement H
        {
            get { return h; }
            set
            {
                if (value == -1)
                {
                    throw new ArgumentException();
                }
                h = value;
            }
        }

        /// <summary>
        /// Null means no fixed width was given; IsGrowableWidth reads that state.
        /// </summary>
        public Measurement W
        {
            get { return w; }
            set
            {
                if (value == -1)
                {
                    throw new ArgumentException();
                }
                w = value;
            }
        }

        /// <summary>
        /// Read only here; the value comes only from the x attribute.
        /// </summary>
        public Measurement X
        {
            get { return x; }
        }

        public Measurement Y
        {
            get { return y; }
        }

        string INameable.Name { get { return (string)Name; } }
        bool INameable.IsTransparent { get { return IsTransparent(); } }

        /// <summary>
        /// A container whose name is null, empty or whitespace is reported as transparent through
        /// INameable.
        /// </summary>
        protected virtual bool IsTransparent() { return string.IsNullOrWhiteSpace((string)Name); }

        /// <summary>
        /// True whenever no width is present; derived types may override this rule.
        /// </summary>
        public virtual bool IsGrowableWidth { get { return W == null; } }

        public virtual bool IsGrowableHeight { get { return H == null; } }

        /// <summary>
        /// The base type has no rule for this and always throws NotSupportedException, so derived
        /// types that are queried must override it.
        /// </summary>
        public virtual bool IsGrowableStateValid { get { throw new NotSupportedException(); } }

        #region IContainer Members

        Access IContainer.Access
        {
            get { return this.Access; }
        }

        AnchorType IContainer.AnchorType
        {
            get { return this.AnchorType; }
        }

        IBorder IContainer.Border
        {
            get { return this.Border; }
        }

        ICaption IContainer.Caption
        {
            get { return this.Caption; }
        }

        IInteger IContainer.ColSpan
        {
            get { return ColSpan; }
        }

        Measurement IContainer.H
        {
            get { return H; }
        }

        HAlign IContainer.HAlign
        {
            get { return this.HAlign; }
        }

        bool IContainer.IsGrowableHeight
        {
            get { return IsGrowableHeight; }
        }

        bool IContainer.IsGrowableStateValid
        {
            get { return IsGrowableStateValid; }
        }

        bool IContainer.IsGrowableWidth
        {
            get { return IsGrowableWidth; }
        }

        Layout IContainer.Layout
        {
            get { return this.Layout; }
        }

        /// <summary>
        /// Exposes the resolved locale as a string, so reading it through the interface also fills
        /// the cache.
        /// </summary>
        string IContainer.Locale
        {
            get { return (string)Locale; }
        }

        Measurement IContainer.MaxH
        {
            get { return MaxH; }
        }

        Measurement IContainer.MaxW
        {
            get { return MaxW; }
        }

        Measurement IContainer.MinH
        {
            get { return MinH; }
        }

        Measurement IContainer.MinW
        {
            get { return MinW; }
        }

        Presence IContainer.Presence
        {
            get { return this.Presence; }
        }

        Measurement IContainer.W
        {
            get { return W; }
        }

        Measurement IContainer.X
        {
            get { return X; }
        }

        Measurement IContainer.Y
        {
            get { return Y; }
        }

        #endregion
    }
}
