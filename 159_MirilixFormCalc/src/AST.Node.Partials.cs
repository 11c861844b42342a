// These decompiled unions (102's AST.cs and AST.ForExpressionUptoDownto.cs, 159's AST.ElseIfExpression.cs) lost some of the comparison/equality
// members their interface lists name (Equals(T), Equals(object, IEqualityComparer), CompareTo(object,
// IComparer), ...). AST.Node<T> (AST.Missing.cs) supplies the F# structural forms of the missing ones; the
// members each file still has are its own and take precedence.
namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        public abstract partial class unaryExpression : Node<unaryExpression> { }
        public abstract partial class multiplicativeExpression : Node<multiplicativeExpression> { }
        public abstract partial class parameterList : Node<parameterList> { }
        public abstract partial class assignmentExpression : Node<assignmentExpression> { }
        public abstract partial class elseIfExpressionList : Node<elseIfExpressionList> { }
    }
}
