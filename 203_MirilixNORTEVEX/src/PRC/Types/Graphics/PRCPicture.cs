/*
 * Describes a picture entry of a PRC file and reads it from a stream. It reads a format code, a
 * zero-based reference to the file holding the image data, and the pixel width and height. Read
 * checks the type tag, fills the content base, then reads those fields in stream order.
 */
using System;

namespace Mirilix.NORTEVEX.PRC.Types.Graphics {
    public class PRCPicture : PRCDataType {
        /// <summary>
        /// These are candidate values for Format. Read stores the integer as it arrives and does
        /// not check it against them.
        /// </summary>
        public const int KEPRCPicture_PNG = 0x00000000;
        public const int KEPRCPicture_JPG = 0x00000001;
        public const int KEPRCPicture_BITMAP_RGB_BYTE = 0x00000002;
        public const int KEPRCPicture_BITMAP_RGBA_BYTE = 0x00000003;
        public const int KEPRCPicture_BITMAP_GREY_BYTE = 0x00000004;
        public const int KEPRCPicture_BITMAP_GREYA_BYTE = 0x00000005;

        private PRCContentPRCBase _contentPRCBase;
        private Int32 _format;
        private Int32 _uncompressedFileIndex;
        private UInt32 _pixelWidth;
        private UInt32 _pixelHeight;

        public PRCContentPRCBase ContentPRCBase {
            get { return _contentPRCBase; }
            private set { _contentPRCBase = value; }
        }

        public Int32 Format {
            get { return _format; }
            private set { _format = value; }
        }

        public Int32 UncompressedFileIndex {
            get { return _uncompressedFileIndex; }
            private set { _uncompressedFileIndex = value; }
        }

        public UInt32 PixelWidth {
            get { return _pixelWidth; }
            private set { _pixelWidth = value; }
        }

        public UInt32 PixelHeight {
            get { return _pixelHeight; }
            private set { _pixelHeight = value; }
        }

        /// <summary>
        /// All numeric fields start at zero and ContentPRCBase at null, and Read replaces each of
        /// them.
        /// </summary>
        public PRCPicture() : base(PictureType, false) {
            ContentPRCBase = null;
            Format = 0;
            UncompressedFileIndex = 0;
            PixelWidth = 0;
            PixelHeight = 0;            
        }
        
        internal static PRCPicture Read(PRCReader reader) {
            if (reader.ReadUnsignedInteger() != PictureType)
                return null;
            reader.Indent("Picture");
            PRCPicture retval = new PRCPicture();
            retval.ContentPRCBase = PRCContentPRCBase.Read(reader, retval.IsReferenceable, retval);
            retval.Format = reader.ReadInteger("Format");
            // The stored index is one-based. Casting to int before subtracting lets a stored 0
            // become -1 instead of wrapping, and a stored 5 becomes 4. Because this read is
            // unlabelled, the adjusted value is passed to WriteString instead.
            retval.UncompressedFileIndex = (int)reader.ReadUnsignedInteger()-1;
            reader.WriteString("UncompressedFileIndex: " + retval.UncompressedFileIndex);
            retval.PixelWidth = reader.ReadUnsignedInteger("PixelWidth");
            retval.PixelHeight = reader.ReadUnsignedInteger("PixelHeight");
            reader.Dedent("Picture");
            return retval;
        }
    }
}
