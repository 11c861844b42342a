/*
 * Carries an UpwardApplicationOperation and its arguments as event data: two strings, an object
 * list and a byte array. The full constructor sets all five. The shorter constructors chain into
 * it and leave the arguments they lack null.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.XFA.Common
{
    public class InvokeApplicationFunctionEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the arguments, the operation has a public setter and can be changed after
        /// construction.
        /// </summary>
        public UpwardApplicationOperation ApplicationOperation { get; set; }

        public string StrParm1 { get; private set; }
        public string StrParm2 { get; private set; }
        public List<Object> ObjParms { get; private set; }
        public Byte[] RawData { get; private set; }

        public InvokeApplicationFunctionEventArgs(UpwardApplicationOperation applicationOperation, string arg1,
            string arg2, List<Object> objArgs, Byte[] opData)
        {
            this.ApplicationOperation = applicationOperation;
            this.StrParm1 = arg1;
            this.StrParm2 = arg2;
            // The list and array references are stored as passed, so later changes the caller
            // makes to them are visible through ObjParms and RawData.
            this.ObjParms = objArgs;
            this.RawData = opData;
        }

        public InvokeApplicationFunctionEventArgs(UpwardApplicationOperation applicationOperation, string arg1) : this(applicationOperation, arg1, null, null, null)
        {

        }

        public InvokeApplicationFunctionEventArgs(UpwardApplicationOperation applicationOperation, List<object> objArgs) : this(applicationOperation, null, null, objArgs, null)
        {

        }

        public InvokeApplicationFunctionEventArgs(UpwardApplicationOperation applicationOperation, string arg1, List<object> objArgs) : this(applicationOperation, arg1, null, objArgs, null)
        {

        }

        public InvokeApplicationFunctionEventArgs(UpwardApplicationOperation applicationOperation, string arg1, string arg2, Byte[] opData) :
            this(applicationOperation, arg1, arg2, null, opData)
        {

        }
    }
}
