/*
 * Serializable holder for one stamp's placement settings, kept in the stamp lists of jobs and
 * subjobs. Every property reads and writes its field directly, except BRXFilename, which stores an
 * absolute path, and StampScale, which starts at 100.
 */
using System;
using System.IO;

namespace Mirilix.Converters
{
    [Serializable]
    public class StampCore : IStampCore
    {
        public StampCore()
        {
        }

        private string bRXFilename;
        private int rotation;
        private int scale = 100; //The default is 100 - not scaled.
        private int x;
        private int y;
        /// <summary>
        /// With no initializer this starts as Normal (0), not None.
        /// </summary>
        private BlendModeEnumCore blendMode;
        private int opacity;
        private int page;
        private OriginEnumCore pageOrigin;
        private OriginEnumCore stampOrigin;

        public string BRXFilename
        {
            get { return bRXFilename; }
            set
            {
                // Path.GetFullPath resolves a relative name against the current directory at the
                // moment it is set, so a later directory change does not alter the stored path; a
                // null, empty or invalid value throws here.
                bRXFilename = Path.GetFullPath(value);
            }
        }

        public int Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public int StampScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        public BlendModeEnumCore BlendMode
        {
            get { return blendMode; }
            set { blendMode = value; }
        }

        public int Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }

        public int Page
        {
            get { return page; }
            set { page = value; }
        }

        public OriginEnumCore PageOrigin
        {
            get { return pageOrigin; }
            set { pageOrigin = value; }
        }
        public OriginEnumCore StampOrigin
        {
            get { return stampOrigin; }
            set { stampOrigin = value; }
        }
    }
}
