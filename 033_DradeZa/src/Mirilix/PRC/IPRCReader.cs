namespace Mirilix.PRC
{
    /// <summary>
    /// Reads PRC data from a byte stream. Reads advance the current position, and Position can move
    /// it anywhere.
    /// </summary>
    public interface IPRCReader
    {
        byte ReadByte();
        byte[] ReadBytes(int count);
        uint ReadUInt32();
        int ReadInteger();
        uint ReadUnsignedInteger();
        bool ReadBoolean();
        string ReadString();
        byte ReadCharacter();
        double ReadDouble();

        /// <summary>
        /// Reads one bit, so the following reads need not start on a byte boundary.
        /// </summary>
        byte ReadBit();
        float ReadBytesAsFloat();
        
        /// <summary>
        /// The array comes back already expanded from its compressed form.
        /// </summary>
        int[] ReadCompressedIntegerArray();
        char[] ReadCharacterArray();
        string ReadName();


        /// <summary>
        /// Method purpose is to preload the name with the reference pointing to the actual name. This can be quick and fast since we do not need to
        /// decipher exactly what the name is.
        /// </summary>
        /// <param name="name">Given name to set</param>
        void SetCurrentName(string name);
        /// <summary>
        /// Check the curren nameing reference to see if the given name is referencing to the same, which is much faster then breaking strings apart.
        /// If used correctly you can use this to check the tree reference, and just previously stored the class type.
        /// </summary>
        /// <param name="name">Given name to check</param>
        /// <returns></returns>
        bool SameNameAsCurrent(string name);
        /// <summary>
        /// Method changes the position of the stream
        /// </summary>
        /// <param name="position">Where we want the new posistion to be</param>
        void Position(int position);
        void Close();
        /// <summary>
        /// Creates a new instance of the PRC reader given a byte buffer including 
        /// global elements that need to be handled.
        /// </summary>
        /// <param name="inputBuffer"></param>
        /// <returns></returns>
        IPRCReader CreatePRCReader(byte[] inputBuffer);
    }
}
