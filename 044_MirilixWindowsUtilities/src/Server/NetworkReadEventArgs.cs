/*
 * Carries one received chunk to Read handlers. Buffer holds the array that was passed in, not a
 * copy, and only its first Read bytes are valid for this event.
 */
using System;

namespace Mirilix.Windows.Utilities.Server
{
    public class NetworkReadEventArgs : EventArgs
    {
        private byte[] mBuffer;
        private int mRead;

        public byte[] Buffer
        {
            get
            {
                return mBuffer;
            }
            set
            {
                mBuffer = value;
            }
        }

        public int Read
        {
            get
            {
                return mRead;
            }
            set
            {
                mRead = value;
            }
        }

        public NetworkReadEventArgs(byte[] buffer, int read)
        {
            this.mBuffer = buffer;
            this.mRead = read;
        }
    }
}
