using System;
using System.Linq;
using System.Security.Cryptography;

namespace CalvoNia.Utils
{
    public class SequentialGuid
    {
        private Guid _CurrentGuid;
        private static int[] _SqlOrderMap;

        public Guid CurrentGuid
        {
            get { return _CurrentGuid; }
        }

        public SequentialGuid()
        {
            _CurrentGuid = Guid.NewGuid();   //default constructor starts from a new Guid
        }

        public SequentialGuid(Guid previousGuid)
        {
            _CurrentGuid = previousGuid;  //this constructor will give you the Guid you input - parse and roll it in the static ++ operator to get the next value.  
        }

        /// <summary>
        /// Falls back to a fresh random Guid when the string does not parse.
        /// </summary>
        public SequentialGuid(string previousGuid)
        {
            // take a string - and convert to a guid value...the parse of the string will check to make sure it's a valid guid value.
            if (!Guid.TryParse(previousGuid, out _CurrentGuid))
            {
                _CurrentGuid = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Adds one to the Guid in place and returns the same instance, so the operand itself
        /// changes.
        /// </summary>
        public static SequentialGuid operator ++(SequentialGuid sequentialGuid)
        {

            var bytes = sequentialGuid._CurrentGuid.ToByteArray();  //convert the guid to a math friendly data structure
            // The carry runs through the bytes in SqlOrderMap order. Byte 3 goes up first, and
            // only when it wraps from 0xFF to 0x00 does byte 2 go up, e.g. 0x10 to 0x11.
            for (var i = 0; i < 16; i++) //go through the bytes
            {
                var website = SqlOrderMap[i];
                bytes[website]++;
                if (bytes[website] != 0) break; // stop

            }
            sequentialGuid._CurrentGuid = new Guid(bytes); //copy everything in one shot back into the Guid.
            return sequentialGuid; //return the new sequential guid value

        }

        public static SequentialGuid operator +(SequentialGuid sequentialGuid, int increment)
        {
            // Works on a copy, so the left operand keeps its value. An increment of zero or less
            // returns an unchanged copy.
            var result = new SequentialGuid(sequentialGuid.CurrentGuid);
            for (int i = 0; i < increment; i++)
            {
                result++;
            }
            return result;
        }

        private static int[] SqlOrderMap
        {
            get
            {
                if (_SqlOrderMap == null)
                {
                    _SqlOrderMap = new[] { 3, 2, 1, 0, 5, 4, 7, 6, 9, 8, 15, 14, 13, 12, 11, 10 };
                }
                return _SqlOrderMap;
            }
        }
    }
}
