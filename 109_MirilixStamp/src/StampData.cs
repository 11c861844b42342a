/*
 * Holds a stamp's author, name, size, opacity, rotation, blend mode and background brush, and
 * raises PropertyChanged on each real change. Size is stored in pixels, and WidthInUnits and
 * HeightInUnits convert it to and from inches or centimetres at a fixed 72 pixels per inch,
 * depending on Units. When there is a subscriber, each raise pairs a shallow snapshot from before
 * the change with one from after it. It stores the pair as a StampDataTransaction in
 * LastTransaction and then refreshes the before snapshot. Call SetInitialState once the stamp is
 * set up, so the first transaction has a before snapshot.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Globalization;

namespace Mirilix.Stamp
{
    public class StampData : INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every StampData shares it. It is held true only while snapshots are cloned,
        /// and afterwards its previous value is put back rather than forced to false.
        /// </summary>
        public static bool ShouldIgnoreChange = false;
        private StampData m_oPreviousData;
        /// <summary>
        /// Fixed conversion factor for the unit properties: 72 pixels make one inch, so 216 pixels
        /// read as 3 inches.
        /// </summary>
        private double Dpi = 72;
        private const double cmPerInch = 2.54;

        public enum BlendModeStampEnum
        {
            /// <summary>
            /// Compatible and Normal share the value 0, so they are the same enum value, and
            /// setting BlendMode from one to the other raises no change.
            /// </summary>
            Compatible = 0, Normal = 0, Multiply = 1, Screen = 2, Overlay = 3, Darken = 4, Lighten = 5, ColorDodge = 6, ColorBurn = 7, HardLight = 8, SoftLight = 9, Difference = 10, Exclusion = 11, Luminosity = 12, Hue = 13, Saturation = 14, Color = 15
        };

        /// <summary>
        /// Number format of the en-US culture, which uses a period as the decimal separator
        /// whatever the user's culture is.
        /// </summary>
        internal static NumberFormatInfo NFI = new CultureInfo("en-US").NumberFormat;

        /// <summary>
        /// No one can have subscribed while the constructor runs, so these assignments record no
        /// transaction. The default size is 216 by 72 pixels, which is 3 by 1 inches.
        /// </summary>
        public StampData()
        {
            Author = "";
            Name = "";
            Units = UnitsEnum.pixels;

            WidthInPixels = 216.0;
            HeightInPixels = 72.0;

            Opacity = 1.0;
            Rotation = 0.0;
            BlendMode = BlendModeStampEnum.Compatible;
        }

        /// <summary>
        /// Takes the baseline snapshot that the next transaction uses as its old data; until this
        /// runs, m_oPreviousData is null. MemberwiseClone is shallow, so the snapshot shares the
        /// brush and string references with this instance.
        /// </summary>
        public void SetInitialState()
        {
            ShouldIgnoreChange = true;
            m_oPreviousData = (StampData)this.MemberwiseClone();
            ShouldIgnoreChange = false;
        }

        private string m_sAuthor;
        public string Author
        {
            get
            {
                return m_sAuthor;
            }
            set
            {
                if (value != m_sAuthor)
                {
                    m_sAuthor = value;
                    RaisePropertyChanged("Author");
                }
            }
        }

        private string m_sName;
        public string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                if (value != m_sName)
                {
                    m_sName = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        private UnitsEnum m_eUnits = UnitsEnum.pixels;
        public UnitsEnum Units
        {
            get
            {
                return m_eUnits;
            }
            set
            {
                if (m_eUnits != value)
                {
                    m_eUnits = value;

                    // Changing units changes what the unit properties read, so they are announced
                    // too. Each of the three raises replaces LastTransaction, and only the first
                    // compares against the state before the change.
                    RaisePropertyChanged("Units");
                    RaisePropertyChanged("WidthInUnits");
                    RaisePropertyChanged("HeightInUnits");
                }
            }
        }

        private double m_dWidthInPixels;
        public double WidthInPixels
        {
            get
            {
                return m_dWidthInPixels;
            }
            set
            {
                if (m_dWidthInPixels != value)
                {
                    m_dWidthInPixels = value;
                    RaisePropertyChanged("WidthInPixels");
                    RaisePropertyChanged("WidthInUnits");
                }
            }
        }

        /// <summary>
        /// Derived from the pixel width and the current units; it has no field of its own.
        /// </summary>
        public double WidthInUnits
        {
            get
            {
                switch (m_eUnits)
                {
                    case UnitsEnum.inches:
                        return m_dWidthInPixels / this.Dpi;
                        
                    case UnitsEnum.cm:
                        // Pixels to inches to centimetres: 216 / 72 * 2.54 = 7.62 cm.
                        return m_dWidthInPixels / this.Dpi * cmPerInch;
                        
                    default:
                        return m_dWidthInPixels;

                }
            }
            set
            {
                switch (m_eUnits)
                {
                    case UnitsEnum.inches:
                        WidthInPixels = value * this.Dpi;
                        break;
                        
                    case UnitsEnum.cm:
                        // Reverse of the getter: 2.54 cm / 2.54 * 72 = 72 pixels. Going through
                        // WidthInPixels means an equal value raises nothing, and a changed value
                        // raises both width notifications.
                        WidthInPixels = value / cmPerInch * this.Dpi;
                        break;
                        
                    default:
                        WidthInPixels = value;
                        break;
                }
            }
        }

        private double m_dHeightInPixels;
        public double HeightInPixels
        {
            get
            {
                return m_dHeightInPixels;
            }
            set
            {
                if (m_dHeightInPixels != value)
                {
                    m_dHeightInPixels = value;
                    RaisePropertyChanged("HeightInPixels");
                    RaisePropertyChanged("HeightInUnits");
                }
            }
        }

        /// <summary>
        /// Same conversion as WidthInUnits, applied to the pixel height.
        /// </summary>
        public double HeightInUnits
        {
            get
            {
                switch (m_eUnits)
                {
                    case UnitsEnum.inches:
                        return m_dHeightInPixels / this.Dpi;   
                        
                    case UnitsEnum.cm:
                        return m_dHeightInPixels / this.Dpi * cmPerInch;
                        
                    default:
                        return m_dHeightInPixels;
                }
            }
            set
            {
                switch (m_eUnits)
                {
                    case UnitsEnum.inches:
                        HeightInPixels = value * this.Dpi;
                        break;
                        
                    case UnitsEnum.cm:
                        HeightInPixels = value / cmPerInch * this.Dpi;
                        break;

                    default:
                        HeightInPixels = value;
                        break;
                }
            }
        }

        private double m_dOpacity;
        public double Opacity
        {
            get
            {
                return m_dOpacity;
            }
            set
            {
                if (m_dOpacity != value)
                {
                    m_dOpacity = value;
                    RaisePropertyChanged("Opacity");
                }
            }
        }

        private double m_dRotation;
        public double Rotation
        {
            get
            {
                return m_dRotation;
            }
            set
            {
                if (m_dRotation != value)
                {
                    m_dRotation = value;
                    RaisePropertyChanged("Rotation");
                }
            }
        }

        private BlendModeStampEnum m_eBlendMode;
        public BlendModeStampEnum BlendMode
        {
            get
            {
                return m_eBlendMode;
            }
            set
            {
                if (m_eBlendMode != value)
                {
                    m_eBlendMode = value;
                    RaisePropertyChanged("BlendMode");
                }
            }
        }

        private Brush m_oBackgroundBrush = Brushes.Transparent;
        public Brush BackgroundBrush
        {
            get
            {
                return m_oBackgroundBrush;
            }
            set
            {
                if (m_oBackgroundBrush != value)
                {
                    m_oBackgroundBrush = value;
                    RaisePropertyChanged("BackgroundBrush");
                }
            }
        }

        /// <summary>
        /// Set only in RaisePropertyChanged, so it stays null until a change is made while
        /// PropertyChanged has a subscriber.
        /// </summary>
        private StampDataTransaction m_oLastTransaction = null;
        public StampDataTransaction LastTransaction
        {
            get { return m_oLastTransaction; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Builds the transaction before invoking the handlers, so handlers already see the new
        /// LastTransaction. With no subscriber, nothing is recorded and the before snapshot is not
        /// refreshed, so a later transaction compares against an older state.
        /// </summary>
        protected void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                m_oLastTransaction = new StampDataTransaction((StampData)m_oPreviousData, (StampData)this.MemberwiseClone());
                PropertyChanged(this, new PropertyChangedEventArgs(name));

                // The after snapshot becomes the before snapshot of the next change. The flag is
                // saved and restored so that a caller who already set it keeps it set.
                bool b = ShouldIgnoreChange;
                ShouldIgnoreChange = true;
                m_oPreviousData = (StampData)this.MemberwiseClone();
                ShouldIgnoreChange = b;
            }
        }
    }
}
