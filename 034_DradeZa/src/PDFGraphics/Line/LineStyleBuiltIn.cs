/*
 * Describes one fixed line style through a key, a display name, a dash pattern and a cloud
 * intensity, and exposes them through ILineStyle. A negative cloud intensity marks a style as
 * non-cloud, and IsCloud and Match both rely on that sign. Match checks whether a given pattern
 * and intensity fit this style. After construction only the cloud intensity and the inversion flag
 * can change.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa.PDFGraphics.Line
{
    public class LineStyleBuiltIn : ILineStyle
    {
        // KeyConstants
        public const string KEY_SOLID = "Solid";
        public const string KEY_DASHED1 = "Dashed 1";
        public const string KEY_DASHED2 = "Dashed 2";
        public const string KEY_DASHED3 = "Dashed 3";
        public const string KEY_DASHED4 = "Dashed 4";
        public const string KEY_DASHED5 = "Dashed 5";
        public const string KEY_DASHED6 = "Dashed 6";
        public const string KEY_CLOUD1 = "Cloud";

        private string m_sKey;
        private string m_sName;
        private float[] m_fPattern;
        private float m_fCloudIntensity;
        /// <summary>
        /// Starts false on construction, and Match never looks at it.
        /// </summary>
        private bool m_bCloudInverted;

        public LineStyleBuiltIn(string pKey, string pName, float[] pPattern, float pCloudIntensity)
        {
            m_sKey = pKey;
            m_sName = pName;
            m_fPattern = pPattern;
            m_fCloudIntensity = pCloudIntensity;
            m_bCloudInverted = false;
        }

        /// <summary>
        /// Only the Cloud key counts as a line effect, whatever CloudIntensity holds.
        /// </summary>
        public bool IsLineEffect
        {
            get { return Key == KEY_CLOUD1; }
        }

        public string Key
        {
            get { return m_sKey; }
        }

        public string Name
        {
            get { return m_sName; }
        }

        public string Description
        {
            get { return null; }
        }

        public bool IsAdvanced
        {
            get { return false; }
        }

        public bool IsBuiltIn
        {
            get { return true; }
        }

        public float[] Pattern
        {
            get { return m_fPattern; }
        }

        public float CloudIntensity
        {
            get { return m_fCloudIntensity; }
            set { m_fCloudIntensity = value; }
        }

        public bool CloudInverted
        {
            get { return m_bCloudInverted; }
            set { m_bCloudInverted = value; }
        }

        public bool IsCloud
        {
            // Zero counts as cloud; only negative values mean no cloud.
            get { return CloudIntensity >= 0; }
        }

        /// <summary>
        /// Intensities are compared only by sign, so 0.5 and 2.0 match. Patterns match when both
        /// are null, or when they have the same length and each pair of entries passes
        /// BBMath.Equals; one null and one not gives false.
        /// </summary>
        public bool Match(float[] pPattern, float pCloudIntensity)
        {
            if (m_fCloudIntensity >= 0 && pCloudIntensity < 0)
                return false;
            if (m_fCloudIntensity < 0 && pCloudIntensity >= 0)
                return false;
            if (pPattern != null && m_fPattern != null && pPattern.Length == m_fPattern.Length)
            {
                for (int i = 0; i < pPattern.Length; i++)
                {
                    if (!BBMath.Equals(pPattern[i], m_fPattern[i]))
                        return false;
                }
                return true;
            }
            else if (pPattern == null && m_fPattern == null)
                return true;
            return false;
        }

        public string AnalyticsLineStyleString
        {
            // Spaces become underscores, e.g. "Dashed 1" gives "Dashed_1".
            get{ return Key.Replace(" ", "_"); }
        }
    }
}
