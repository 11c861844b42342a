/*
 * Describes one pen event as a sequence of pressure samples plus pointer id, inverted state and
 * right-click button state. The current position and the current pressure come from the last
 * sample.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// A single pen sample with its pressure.
    /// </summary>
    public class BBStylusPoint
    {
        public BBStylusPoint(float x, float y, float pressure)
        {
            Position = new BBPointF(x, y);
            Pressure = pressure;
        }

        public BBStylusPoint(BBPointF position, float pressure)
        {
            Position = position;
            Pressure = pressure;
        }

        public BBPointF Position { get; private set; }

        public float Pressure { get; private set; }
    }

    /// <summary>
    /// Platform independent pen event data.
    /// </summary>
    public class BBStylusEventArgs
    {
        public uint PointerID { get; private set; }

        public bool IsInverted { get; private set; }

        public bool IsRightClickButtonDown { get; private set; }

        /// <summary>
        /// The sequence is stored as given. CurrentPosition and CurrentPressure each call Any and
        /// then Last, so a lazy sequence is enumerated twice per read.
        /// </summary>
        public IEnumerable<BBStylusPoint> Points { get; private set; }

        public BBPointF CurrentPosition
        {
            get
            {
                // With no samples the position is BBPointF.Empty, and CurrentPressure below
                // returns 1.
                if (!Points.Any())
                    return BBPointF.Empty;
                return Points.Last().Position;
            }
        }

        public float CurrentPressure
        {
            get
            {
                if (!Points.Any())
                    return 1f;
                return Points.Last().Pressure;
            }
        }

        /// <summary>
        /// Starts false and is the only property with a public setter.
        /// </summary>
        public bool IgnorePressureValues { get; set; }

        public BBStylusEventArgs(uint pointerID, bool isInverted, bool isRightClickButtonDown, IEnumerable<BBStylusPoint> points)
        {
            PointerID = pointerID;
            IsInverted = isInverted;
            IsRightClickButtonDown = isRightClickButtonDown;
            Points = points;
            IgnorePressureValues = false;
        }
    }
}
