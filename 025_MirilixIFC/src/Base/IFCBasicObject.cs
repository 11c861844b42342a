using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mirilix.IFC.Data;

namespace Mirilix.IFC.Base
{
    /// <summary>
    /// This is the base class that is shared by all IFC objects. It is useful for providing a common base class for IFCValues (which can
    /// be primitive or objects) and IFCObjects (the IFC Schema objects).
    /// </summary>
    public abstract class IFCBasicObject
    {
        /// <summary>
        /// Keyword text for the end of a file section.
        /// </summary>
        public const string IFC_ENDSEC = "ENDSEC";
        public const int InvalidIndex = -1, INVALID_INDEX = -1; // the index of an object that has none (callers use both names)

        protected IFCBasicObject m_oParent = null; //parent of the current IFCBasicObject.
        public IFCBasicObject Parent { get => m_oParent; set => m_oParent = value; }

        /// <summary>
        /// -1 marks an object without an index.
        /// </summary>
        protected int m_iIndex = -1; //Index of the object. If the object does not have an index, the value is -1.
        public int Index { get => this.m_iIndex; set => this.m_iIndex = value; }

        // If the object encountered an error at some point, this value should be set up with the error encountered.
        protected IFCError m_oError = null;

        public IFCError Error { get => this.m_oError; set => this.m_oError = value; }

        protected IFCObjectReference m_oObjectReference = null;
        /// <summary>
        /// Read-only: a reference is only set through the constructor, and IsReference depends on
        /// it.
        /// </summary>
        public IFCObjectReference ObjectReference { get => this.m_oObjectReference; }


        public IFCBasicObject(int index = -1)
        {
            this.m_iIndex = index;
        }

        /// <summary>
        /// The index stays -1 for a reference placeholder; the referenced index is held in the
        /// reference itself.
        /// </summary>
        public IFCBasicObject(IFCObjectReference objectReference)
        {
            this.m_oObjectReference = objectReference;
        }

        /// <summary>
        /// This method verifies if the current class is of a SELECT datatype.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSelectType()
        {
            return false;
        }
        /// <summary>
        /// True only when the object was built from a reference and so still stands for another
        /// entry.
        /// </summary>
        public bool IsReference()
        {
            if (this.m_oObjectReference == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This function writes the object to the file indicated
        /// </summary>
        /// <param name="fileName"></param>
        public virtual void WriteToFile(string fileName)
        {
            // FileMode.Create truncates an existing file; the using block closes the stream even
            // when writing throws.
            using (FileStream fs = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.Write))
            {
                this.WriteToStream(fs);
            }
        }

        /// <summary>
        /// This function writes the object to a stream.
        /// </summary>
        /// <param name="outputStream"></param>
        public virtual void WriteToStream(Stream outputStream) { }

        /// <summary>
        /// This function writes empty lines.
        /// </summary>
        /// <param name="outputStream"></param>
        /// <param name="lineCount">how many empty lines to write.</param>
        public virtual void WriteEmptyLine(Stream outputStream, int lineCount = 1)
        {
            for (int nCount = 0; nCount < lineCount; nCount++)
            {
                // The empty end-of-line marker makes each of these a bare newline with no ";".
                WriteLine(string.Empty, outputStream, string.Empty);
            }
        }

        /// <summary>
        /// This function will write the given line to a stream and skip to a new line.
        /// </summary>
        /// <param name="inputString">the string to be written.</param>
        /// <param name="outputStream"></param>
        public virtual void WriteLine(string inputString, Stream outputStream, string eol = ";")
        {
            byte[] bytes = null;
            // The string is turned into bytes by IFCUtil.StringToByte, so the encoding is decided
            // there.
            bytes = IFCUtil.StringToByte(inputString + eol + Environment.NewLine);
            outputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// This method uses the index number in an entity token that is a reference identifier (i.e. #35) to retrieve the actual object
        /// from the object dictionary and replace the reference in the list, which carries the index number.
        /// </summary>
        /// <param name="objectDictionary"></param>
        public virtual void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
        }

        /// <summary>
        /// This method parses the entity token list and populates the internal members of this object accordingly. It also
        /// uses the position argument to keep track of the current position in the entityToken list.
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position">The position indicates the current index in the entityTokens list, so we can know what is the next token.</param>
        protected virtual void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
        }

        /// <summary>
        /// This method parses the entity token list and populates the internal members of this object accordingly.
        /// </summary>
        /// <param name="entityTokens"></param>
        protected virtual void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
        }

        /// <summary>
        /// This method output a string with the current object value. This function is useful to output reference
        /// objects as well as SELECT data objects into a printable string.
        /// </summary>
        /// <returns></returns>
        public virtual string GetValueString()
        {
            return "";
        }

    }

}
