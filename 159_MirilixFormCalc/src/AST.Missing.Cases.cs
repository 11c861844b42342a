// Case classes, Tags tables and Is*/Tag members of the decompiled unions in AST.cs, AST.ContainerAndAccessor.cs, AST.ForExpressionTarget.cs (159) and
// AST.cs, AST.ContainerAndAccessor.cs, AST.ForExpressionUptoDownto.cs (102), as the unions' other members name them (New* factories, Tag switches,
// CompareTo/Equals casts) and as the Evaluator, SymbolTable, ExtractDependingAccessors and BuiltinFunctions read
// them.
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        public partial class literal
        {
            public static class Tags
            {
                public const int StringLiteral = 0;
                public const int NumberLiteral = 1;
                public const int NullLiteral = 2;
                public const int Integer = 3;
                public const int Boolean = 4;
                public const int Symbol = 5;
                public const int LiteralList = 6;
            }

            [Serializable]
            public class Symbol : literal
            {
                internal readonly string item;
                internal Symbol(string item) : base(Tags.Symbol) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
                public string Item => item;
            }

            [Serializable]
            public class LiteralList : literal
            {
                internal readonly FSharpList<literal> item;
                internal LiteralList(FSharpList<literal> item) : base(Tags.LiteralList) { this.item = item; }
                [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
                public FSharpList<literal> Item => item;
            }

            public partial class Boolean
            {
                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                public bool Item => item;
            }
        }

        public abstract partial class accessor
        {
            public static class Tags
            {
                public const int Accessor = 0;
                public const int AccessorDot = 1;
                public const int AccessorDotDot = 2;
                public const int AccessorDotSharp = 3;
            }

            public partial class AccessorDotDot
            {
                internal AccessorDotDot(accessor item1, container item2) : base(Tags.AccessorDotDot)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                public accessor Item1 => item1;
                public container Item2 => item2;
            }

            /// <summary>parent.#name: a property (not a child node) of the object parent names.</summary>
            [Serializable]
            public class AccessorDotSharp : accessor
            {
                internal readonly accessor item1;
                internal readonly container item2;
                internal AccessorDotSharp(accessor item1, container item2) : base(Tags.AccessorDotSharp)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }

                public accessor Item1 => item1;
                public container Item2 => item2;
            }
        }

        public abstract partial class expression
        {
            public static class Tags
            {
                public const int ExpressionDeclarationExpression = 0;
                public const int ExpressionIfExpression = 1;
                public const int ExpressionWhileExpression = 2;
                public const int ExpressionAssignmentExpression = 3;
                public const int ExpressionForExpression = 4;
                public const int ExpressionForEachExpression = 5;
                public const int ExpressionSimpleExpression = 6;
                public const int ExpressionContinueExpression = 7;
                public const int ExpressionBreakExpression = 8;
            }
        }

        public abstract partial class ifExpression
        {
            public static class Tags
            {
                public const int IfThenExpression = 0;
                public const int IfThenElseExpression = 1;
                public const int IfThenElseIfExpression = 2;
                public const int IfThenElseIfElseExpression = 3;
            }
        }

        public abstract partial class forExpression
        {
            public static class Tags
            {
                public const int ForExpressionUptoNoStep = 0;
                public const int ForExpressionUpto = 1;
                public const int ForExpressionDowntoNoStep = 2;
                public const int ForExpressionDownto = 3;
            }
        }

        public abstract partial class forExpressionTarget
        {
            public int Tag => this is ForExpressionTargetSimpleExpression ? 1 : 0;
            public bool IsForExpressionTargetAccessor => this is ForExpressionTargetAccessor;
            public bool IsForExpressionTargetSimpleExpression => this is ForExpressionTargetSimpleExpression;
        }

        public abstract partial class unaryExpression
        {
            public static class Tags
            {
                public const int UnaryExpression = 0;
                public const int POSUnaryExpression = 1;
                public const int NEGUnaryExpression = 2;
                public const int NOTUnaryExpression = 3;
            }

            internal readonly int _tag;
            internal unaryExpression(int _tag) { this._tag = _tag; }
            public int Tag => _tag;
            public bool IsUnaryExpression => _tag == Tags.UnaryExpression;
            public bool IsPOSUnaryExpression => _tag == Tags.POSUnaryExpression;
            public bool IsNEGUnaryExpression => _tag == Tags.NEGUnaryExpression;
            public bool IsNOTUnaryExpression => _tag == Tags.NOTUnaryExpression;
        }

        public abstract partial class equalityExpression
        {
            public bool IsEqualityExpression => this is EqualityExpression;
            public bool IsEQEqualityExpression => this is EQEqualityExpression;
            public bool IsNEEqualityExpression => this is NEEqualityExpression;
        }

        public abstract partial class multiplicativeExpression
        {
            [Serializable]
            public class MultiplicativeExpression : multiplicativeExpression
            {
                internal readonly unaryExpression item;
                internal MultiplicativeExpression(unaryExpression item) { this.item = item; }
                public unaryExpression Item => item;
            }

            [Serializable]
            public class MULMultiplicativeExpression : multiplicativeExpression
            {
                internal readonly multiplicativeExpression item1;
                internal readonly unaryExpression item2;
                internal MULMultiplicativeExpression(multiplicativeExpression item1, unaryExpression item2) { this.item1 = item1; this.item2 = item2; }
                public multiplicativeExpression Item1 => item1;
                public unaryExpression Item2 => item2;
            }

            [Serializable]
            public class DIVMultiplicativeExpression : multiplicativeExpression
            {
                internal readonly multiplicativeExpression item1;
                internal readonly unaryExpression item2;
                internal DIVMultiplicativeExpression(multiplicativeExpression item1, unaryExpression item2) { this.item1 = item1; this.item2 = item2; }
                public multiplicativeExpression Item1 => item1;
                public unaryExpression Item2 => item2;
            }
        }

        public abstract partial class assignmentExpression
        {
            [Serializable]
            public class AssignmentExpressionVariable : assignmentExpression
            {
                internal readonly string item1;
                internal readonly string item2;
                internal AssignmentExpressionVariable(string item1, string item2) { this.item1 = item1; this.item2 = item2; }
                public string Item1 => item1;
                public string Item2 => item2;
            }

            [Serializable]
            public class AssignmentExpression : assignmentExpression
            {
                internal readonly string item1;
                internal readonly simpleExpression item2;
                internal AssignmentExpression(string item1, simpleExpression item2) { this.item1 = item1; this.item2 = item2; }
                public string Item1 => item1;
                public simpleExpression Item2 => item2;
            }

            [Serializable]
            public class AssignmentAccessor : assignmentExpression
            {
                internal readonly accessor item1;
                internal readonly simpleExpression item2;
                internal AssignmentAccessor(accessor item1, simpleExpression item2) { this.item1 = item1; this.item2 = item2; }
                public accessor Item1 => item1;
                public simpleExpression Item2 => item2;
            }
        }
    }
}
