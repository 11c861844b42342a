/*
 * Internal contract for bound objects: a match mode, a reference held as CData, and a test of
 * whether given XFAData fits the binding's data type.
 */
using System;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.Interfaces
{
    interface IBindable
    {
        BindMatch Match { get; }

        CData Ref { get; }

        Boolean MatchesBindingDataType(XFAData data);    
    }
}
