// The debugger views that the decompiled AST files name (DebuggerTypeProxy on the accessor and forExpression
// cases) and the closure jy's Invoke (literal.ToString folds a LiteralList's items with jy.ze), laid out like
// the proxies beside them.
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        public abstract partial class accessor
        {
            internal class AccessorDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Accessor _obj;
                public AccessorDebugTypeProxy(Accessor obj) { _obj = obj; }
                public container Item { get { return _obj.item; } }
            }

            internal class AccessorDotDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal AccessorDot _obj;
                public AccessorDotDebugTypeProxy(AccessorDot obj) { _obj = obj; }
                public accessor Item1 { get { return _obj.item1; } }
                public container Item2 { get { return _obj.item2; } }
            }

            internal class AccessorDotDotDebugTypeProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal AccessorDotDot _obj;
                public AccessorDotDotDebugTypeProxy(AccessorDotDot obj) { _obj = obj; }
                public accessor Item1 { get { return _obj.item1; } }
                public container Item2 { get { return _obj.item2; } }
            }
        }

        public abstract partial class forExpression
        {
            internal class ForExpressionUptoProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ForExpressionUpto _obj;
                public ForExpressionUptoProxy(ForExpressionUpto obj) { _obj = obj; }
                public assignmentExpression Item1 { get { return _obj.item1; } }
                public forExpressionTarget Item2 { get { return _obj.item2; } }
                public simpleExpression Item3 { get { return _obj.item3; } }
                public expressionList Item4 { get { return _obj.item4; } }
            }

            internal class ForExpressionDowntoNoStepProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ForExpressionDowntoNoStep _obj;
                public ForExpressionDowntoNoStepProxy(ForExpressionDowntoNoStep obj) { _obj = obj; }
                public assignmentExpression Item1 { get { return _obj.item1; } }
                public forExpressionTarget Item2 { get { return _obj.item2; } }
                public expressionList Item3 { get { return _obj.item3; } }
            }

            internal class ForExpressionDowntoProxy
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ForExpressionDownto _obj;
                public ForExpressionDowntoProxy(ForExpressionDownto obj) { _obj = obj; }
                public assignmentExpression Item1 { get { return _obj.item1; } }
                public forExpressionTarget Item2 { get { return _obj.item2; } }
                public simpleExpression Item3 { get { return _obj.item3; } }
                public expressionList Item4 { get { return _obj.item4; } }
            }
        }

        internal sealed partial class jy
        {
            /// <summary>One fold step of literal.ToString for a LiteralList: the text so far, then the item's text.</summary>
            public override string Invoke(string text, literal item)
            {
                return text + item.ToString();
            }
        }
    }
}

namespace Mirilix.FormCalc
{
    // The debugger views jd (forExpression case 0) and jx (expressionList case 1) read a _obj field that their
    // decompiled halves lost.
    public static partial class AST
    {
        public abstract partial class forExpression
        {
            internal partial class jd
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal ForExpressionUptoNoStep _obj;
            }
        }

        public abstract partial class expressionList
        {
            internal partial class jx
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal ExpressionList _obj;
            }
        }
    }
}
