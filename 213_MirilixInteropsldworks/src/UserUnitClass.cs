/*
 * Declares a COM-imported wrapper whose extern members forward to the native object created under
 * its Guid. They take doubles, bools and strings, and return doubles, bools and BSTR strings. Text
 * leaves through the BSTR-returning members. Values come back in either as text through
 * ConvertToSystemValue, which writes into a ref double, or as a double through
 * ConvertDoubleToSystemValue.
 */
namespace Mirilix.Interop.sldworks
{
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("3CC0BC03-541F-40C3-866B-8BAC502DB4EB")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class UserUnitClass : IUserUnit, UserUnit
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern double GetConversionFactor();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern bool IsMetric();
        /// <summary>
        /// Returned BSTRs are converted to managed strings and freed by the marshaler, and a null
        /// BSTR arrives as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetFullUnitName([In()] bool Plural);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ConvertToUserUnit([In()] double ValueIn, [In()] bool ShowUsernames, [In()] bool NameInEnglish);
        /// <summary>
        /// UnitText goes in as a BSTR and the result comes back through ComputedValue.
        /// ComputedValue is In/Out, so the caller's prior value is sent as well and is replaced by
        /// what the native side writes, while the bool is returned separately.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern bool ConvertToSystemValue([In()] [MarshalAs(UnmanagedType.BStr)] string UnitText, [In()] [Out()] ref double ComputedValue);
        /// <summary>
        /// Takes a double directly instead of text and returns the result as a double rather than
        /// writing a ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern double ConvertDoubleToSystemValue([In()] double UserValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetUnitsString([In()] bool InEnglish);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern double GetUserAngleTolerance();
    }
}
