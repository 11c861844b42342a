// The parser module Mirilix.FormCalc.Parser (its token union and its `start` entry point): FormCalcParser.EvaluateOverloads.cs
// calls Parser.start(lexer, lexbuf) and Lexer.NonPartial.cs / Mirilix.FormCalc.StartupCode.Lexer build Parser.token values. It is a
// recursive-descent parser for the FormCalc grammar of the XFA specification, building the AST node types the
// Evaluator walks. Not covered: return/throw/exit statements (the AST has no node for them).
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Text.Lexing;

namespace Mirilix.FormCalc
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Parser
    {
        /// <summary>The tokens the lexer hands the parser.</summary>
        [Serializable]
        public sealed class token
        {
            public static class Tags
            {
                public const int EOF = 0, IDENTIFIER = 1, STRINGLITERAL = 2, INTEGER = 3, NUMBERLITERAL = 4, BOOLEAN = 5, NULLLITERAL = 6,
                    IF = 7, THEN = 8, ELSEIF = 9, ELSE = 10, ENDIF = 11, WHILE = 12, DO = 13, ENDWHILE = 14, FOR = 15, UPTO = 16,
                    DOWNTO = 17, STEP = 18, ENDFOR = 19, FOREACH = 20, IN = 21, FUNC = 22, ENDFUNC = 23, VAR = 24, BREAK = 25,
                    CONTINUE = 26, LPAREN = 27, RPAREN = 28, LBRACKET = 29, RBRACKET = 30, COMMA = 31, DOT = 32, DOTDOT = 33,
                    DOTSHARP = 34, NOT = 35, PLUS = 36, MINUS = 37, TIMES = 38, DIVIDE = 39, ASSIGN = 40, EQ = 41, NE = 42,
                    LT = 43, LE = 44, GT = 45, GE = 46, AND = 47, OR = 48;
            }

            private token(int tag, object item)
            {
                Tag = tag;
                Item = item;
            }

            public int Tag { get; }
            /// <summary>The value of IDENTIFIER, STRINGLITERAL, INTEGER, NUMBERLITERAL and BOOLEAN; null otherwise.</summary>
            public object Item { get; }

            public static token NewIDENTIFIER(string item) { return new token(Tags.IDENTIFIER, item); }
            public static token NewSTRINGLITERAL(string item) { return new token(Tags.STRINGLITERAL, item); }
            public static token NewINTEGER(int item) { return new token(Tags.INTEGER, item); }
            public static token NewNUMBERLITERAL(double item) { return new token(Tags.NUMBERLITERAL, item); }
            public static token NewBOOLEAN(bool item) { return new token(Tags.BOOLEAN, item); }
            internal static token Of(int tag) { return new token(tag, null); }

            public static token EOF { get; } = Of(Tags.EOF);
            public static token NULLLITERAL { get; } = Of(Tags.NULLLITERAL);

            public override string ToString()
            {
                return Item == null ? TagName(Tag) : TagName(Tag) + " " + Item;
            }

            internal static string TagName(int tag)
            {
                foreach (var field in typeof(Tags).GetFields())
                    if ((int)field.GetValue(null) == tag)
                        return field.Name;
                return tag.ToString();
            }
        }

        /// <summary>Parses a whole FormCalc script. A syntax error throws FormatException naming the token and its position.</summary>
        public static AST.formCalculation start(FSharpFunc<LexBuffer<char>, token> lexer, LexBuffer<char> lexbuf)
        {
            var parser = new RecursiveDescent(lexer, lexbuf);
            AST.expressionList body = parser.ExpressionList();
            parser.Expect(token.Tags.EOF);
            return AST.formCalculation.NewFormCalculation(body);
        }

        private sealed class RecursiveDescent
        {
            private readonly FSharpFunc<LexBuffer<char>, token> lexer;
            private readonly LexBuffer<char> lexbuf;
            private token current;
            private Position currentPos;

            internal RecursiveDescent(FSharpFunc<LexBuffer<char>, token> lexer, LexBuffer<char> lexbuf)
            {
                this.lexer = lexer;
                this.lexbuf = lexbuf;
                Advance();
            }

            private int Tag { get { return current.Tag; } }

            private token Advance()
            {
                token previous = current;
                current = lexer.Invoke(lexbuf);
                currentPos = lexbuf.StartPos;
                return previous;
            }

            private bool Accept(int tag)
            {
                if (Tag != tag)
                    return false;
                Advance();
                return true;
            }

            internal token Expect(int tag)
            {
                if (Tag != tag)
                    throw Error(token.TagName(tag));
                return Advance();
            }

            private Exception Error(string expected)
            {
                return new FormatException(string.Format("FormCalc syntax error at line {0}, column {1}: expected {2} but found {3}",
                    currentPos.Line, currentPos.Column, expected, current));
            }

            private static bool EndsList(int tag)
            {
                switch (tag)
                {
                    case token.Tags.EOF: case token.Tags.ELSE: case token.Tags.ELSEIF: case token.Tags.ENDIF:
                    case token.Tags.ENDWHILE: case token.Tags.ENDFOR: case token.Tags.ENDFUNC:
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>expressionList : expression | expressionList expression (left nested, as the Evaluator reads it).</summary>
            internal AST.expressionList ExpressionList()
            {
                AST.expressionList list = AST.expressionList.NewExpression(Expression());
                while (!EndsList(Tag))
                    list = AST.expressionList.NewExpressionList(list, Expression());
                return list;
            }

            private AST.expression Expression()
            {
                switch (Tag)
                {
                    case token.Tags.IF:
                        return AST.expression.NewExpressionIfExpression(IfExpression());
                    case token.Tags.WHILE:
                    {
                        Advance();
                        AST.simpleExpression condition = Condition();
                        Expect(token.Tags.DO);
                        AST.expressionList body = ExpressionList();
                        Expect(token.Tags.ENDWHILE);
                        return AST.expression.NewExpressionWhileExpression(AST.whileExpression.NewWhileExpression(condition, body));
                    }
                    case token.Tags.FOR:
                        return AST.expression.NewExpressionForExpression(ForExpression());
                    case token.Tags.FOREACH:
                    {
                        Advance();
                        string name = (string)Expect(token.Tags.IDENTIFIER).Item;
                        Expect(token.Tags.IN);
                        Expect(token.Tags.LPAREN);
                        AST.argumentList values = ArgumentList();
                        Expect(token.Tags.RPAREN);
                        Expect(token.Tags.DO);
                        AST.expressionList body = ExpressionList();
                        Expect(token.Tags.ENDFOR);
                        return AST.expression.NewExpressionForEachExpression(AST.forEachExpression.NewForEachExpression(name, values, body));
                    }
                    case token.Tags.VAR:
                    {
                        Advance();
                        string name = (string)Expect(token.Tags.IDENTIFIER).Item;
                        if (Accept(token.Tags.ASSIGN))
                            return AST.expression.NewExpressionDeclarationExpression(AST.declarationExpression.NewInitializedVariable(name, SimpleExpression()));
                        return AST.expression.NewExpressionDeclarationExpression(AST.declarationExpression.NewEmptyVariable(name));
                    }
                    case token.Tags.FUNC:
                    {
                        Advance();
                        string name = (string)Expect(token.Tags.IDENTIFIER).Item;
                        Expect(token.Tags.LPAREN);
                        AST.parameterList parameters = Tag == token.Tags.RPAREN ? null : ParameterList();
                        Expect(token.Tags.RPAREN);
                        Expect(token.Tags.DO);
                        AST.expressionList body = ExpressionList();
                        Expect(token.Tags.ENDFUNC);
                        return AST.expression.NewExpressionDeclarationExpression(AST.declarationExpression.NewFunctionDef(name, parameters, body));
                    }
                    case token.Tags.BREAK:
                        Advance();
                        return AST.expression.NewExpressionBreakExpression(AST.breakExpression.BreakExpression);
                    case token.Tags.CONTINUE:
                        Advance();
                        return AST.expression.NewExpressionContinueExpression(AST.continueExpression.ContinueExpression);
                }
                AST.simpleExpression value = SimpleExpression();
                if (Tag == token.Tags.ASSIGN)
                {
                    AST.accessor target = AsAccessor(value);
                    Advance();
                    return AST.expression.NewExpressionAssignmentExpression(AST.assignmentExpression.NewAssignmentAccessor(target, SimpleExpression()));
                }
                return AST.expression.NewExpressionSimpleExpression(value);
            }

            /// <summary>( simpleExpression ) as if, elseif and while take it.</summary>
            private AST.simpleExpression Condition()
            {
                Expect(token.Tags.LPAREN);
                AST.simpleExpression condition = SimpleExpression();
                Expect(token.Tags.RPAREN);
                return condition;
            }

            private AST.ifExpression IfExpression()
            {
                Expect(token.Tags.IF);
                AST.simpleExpression condition = Condition();
                Expect(token.Tags.THEN);
                AST.expressionList then = ExpressionList();
                var elseIfs = new List<AST.elseIfExpression>();
                while (Accept(token.Tags.ELSEIF))
                {
                    AST.simpleExpression elseIfCondition = Condition();
                    Expect(token.Tags.THEN);
                    elseIfs.Add(AST.elseIfExpression.NewElseIfExpression(elseIfCondition, ExpressionList()));
                }
                AST.expressionList otherwise = Accept(token.Tags.ELSE) ? ExpressionList() : null;
                Expect(token.Tags.ENDIF);
                if (elseIfs.Count == 0)
                    return otherwise == null ? AST.ifExpression.NewIfThenExpression(condition, then) : AST.ifExpression.NewIfThenElseExpression(condition, then, otherwise);
                // elseIfExpressionList nests to the right: first elseif, then the rest.
                AST.elseIfExpressionList chain = AST.elseIfExpressionList.NewElseIfExpressionSingle(elseIfs[elseIfs.Count - 1]);
                for (int i = elseIfs.Count - 2; i >= 0; i--)
                    chain = AST.elseIfExpressionList.NewElseIfExpressionList(elseIfs[i], chain);
                return otherwise == null ? AST.ifExpression.NewIfThenElseIfExpression(condition, then, chain) : AST.ifExpression.NewIfThenElseIfElseExpression(condition, then, chain, otherwise);
            }

            /// <summary>for name = start (upto|downto) end [step s] do expressionList endfor.</summary>
            private AST.forExpression ForExpression()
            {
                Expect(token.Tags.FOR);
                AST.simpleExpression counter = SimpleExpression();
                Expect(token.Tags.ASSIGN);
                AST.assignmentExpression start = AST.assignmentExpression.NewAssignmentAccessor(AsAccessor(counter), SimpleExpression());
                bool upto;
                if (Accept(token.Tags.UPTO))
                    upto = true;
                else if (Accept(token.Tags.DOWNTO))
                    upto = false;
                else
                    throw Error("upto or downto");
                AST.forExpressionTarget target = new AST.forExpressionTarget.ForExpressionTargetSimpleExpression(SimpleExpression());
                AST.simpleExpression step = Accept(token.Tags.STEP) ? SimpleExpression() : null;
                Expect(token.Tags.DO);
                AST.expressionList body = ExpressionList();
                Expect(token.Tags.ENDFOR);
                if (upto)
                    return step == null ? AST.forExpression.NewForExpressionUptoNoStep(start, target, body) : AST.forExpression.NewForExpressionUpto(start, target, step, body);
                return step == null ? AST.forExpression.NewForExpressionDowntoNoStep(start, target, body) : AST.forExpression.NewForExpressionDownto(start, target, step, body);
            }

            private AST.parameterList ParameterList()
            {
                string name = (string)Expect(token.Tags.IDENTIFIER).Item;
                return Accept(token.Tags.COMMA) ? AST.parameterList.NewParameterList(name, ParameterList()) : AST.parameterList.NewParameter(name);
            }

            private AST.argumentList ArgumentList()
            {
                AST.simpleExpression first = SimpleExpression();
                return Accept(token.Tags.COMMA) ? AST.argumentList.NewArgumentList(first, ArgumentList()) : AST.argumentList.NewArgument(first);
            }

            internal AST.simpleExpression SimpleExpression()
            {
                return AST.simpleExpression.NewSimpleExpression(LogicalOr());
            }

            private AST.logicalOrExpression LogicalOr()
            {
                AST.logicalOrExpression left = AST.logicalOrExpression.NewLogicalOrExpression(LogicalAnd());
                while (Accept(token.Tags.OR))
                    left = AST.logicalOrExpression.NewCombinedLogicalOrExpression(left, LogicalAnd());
                return left;
            }

            private AST.logicalAndExpression LogicalAnd()
            {
                AST.logicalAndExpression left = AST.logicalAndExpression.NewLogicalAndExpression(Equality());
                while (Accept(token.Tags.AND))
                    left = AST.logicalAndExpression.NewCombinedLogicalAndExpression(left, Equality());
                return left;
            }

            private AST.equalityExpression Equality()
            {
                AST.equalityExpression left = new AST.equalityExpression.EqualityExpression(Relational());
                while (true)
                {
                    if (Accept(token.Tags.EQ))
                        left = new AST.equalityExpression.EQEqualityExpression(left, Relational());
                    else if (Accept(token.Tags.NE))
                        left = new AST.equalityExpression.NEEqualityExpression(left, Relational());
                    else
                        return left;
                }
            }

            private AST.relationalExpression Relational()
            {
                AST.relationalExpression left = AST.relationalExpression.NewRelationalExpression(Additive());
                while (true)
                {
                    if (Accept(token.Tags.LT))
                        left = AST.relationalExpression.NewLTRelationalExpression(left, Additive());
                    else if (Accept(token.Tags.GT))
                        left = AST.relationalExpression.NewGTRelationalExpression(left, Additive());
                    else if (Accept(token.Tags.LE))
                        left = AST.relationalExpression.NewLERelationalExpression(left, Additive());
                    else if (Accept(token.Tags.GE))
                        left = AST.relationalExpression.NewGERelationalExpression(left, Additive());
                    else
                        return left;
                }
            }

            private AST.additiveExpression Additive()
            {
                AST.additiveExpression left = AST.additiveExpression.NewAdditiveExpression(Multiplicative());
                while (true)
                {
                    if (Accept(token.Tags.PLUS))
                        left = AST.additiveExpression.NewADDAdditiveExpression(left, Multiplicative());
                    else if (Accept(token.Tags.MINUS))
                        left = AST.additiveExpression.NewSUBAdditiveExpression(left, Multiplicative());
                    else
                        return left;
                }
            }

            private AST.multiplicativeExpression Multiplicative()
            {
                AST.multiplicativeExpression left = AST.multiplicativeExpression.NewMultiplicativeExpression(Unary());
                while (true)
                {
                    if (Accept(token.Tags.TIMES))
                        left = AST.multiplicativeExpression.NewMULMultiplicativeExpression(left, Unary());
                    else if (Accept(token.Tags.DIVIDE))
                        left = AST.multiplicativeExpression.NewDIVMultiplicativeExpression(left, Unary());
                    else
                        return left;
                }
            }

            private AST.unaryExpression Unary()
            {
                if (Accept(token.Tags.MINUS))
                    return new AST.unaryExpression.NEGUnaryExpression(Unary());
                if (Accept(token.Tags.PLUS))
                    return new AST.unaryExpression.POSUnaryExpression(Unary());
                if (Accept(token.Tags.NOT))
                    return new AST.unaryExpression.NOTUnaryExpression(Unary());
                return new AST.unaryExpression.UnaryExpression(Primary());
            }

            private AST.primaryExpression Primary()
            {
                switch (Tag)
                {
                    case token.Tags.INTEGER:
                        return AST.primaryExpression.NewPrimaryExpression(AST.literal.NewInteger((int)Advance().Item));
                    case token.Tags.NUMBERLITERAL:
                        return AST.primaryExpression.NewPrimaryExpression(AST.literal.NewNumberLiteral((double)Advance().Item));
                    case token.Tags.BOOLEAN:
                        return AST.primaryExpression.NewPrimaryExpression(AST.literal.NewBoolean((bool)Advance().Item));
                    case token.Tags.NULLLITERAL:
                        Advance();
                        return AST.primaryExpression.NewPrimaryExpression(AST.literal.NullLiteral);
                    case token.Tags.STRINGLITERAL:
                        // Kept with its quotes, as the lexer gives it: evalLiteral strips them.
                        return AST.primaryExpression.NewPrimaryExpression(AST.literal.NewStringLiteral((string)Advance().Item));
                    case token.Tags.LPAREN:
                    {
                        Advance();
                        AST.simpleExpression inner = SimpleExpression();
                        Expect(token.Tags.RPAREN);
                        return AST.primaryExpression.NewPrimarySimpleExpression(inner);
                    }
                    case token.Tags.IDENTIFIER:
                        return AccessorOrCall();
                    default:
                        throw Error("an expression");
                }
            }

            /// <summary>name(args) | accessor | accessor.name(args): a call after a dot is a method of the object the accessor names.</summary>
            private AST.primaryExpression AccessorOrCall()
            {
                string name = (string)Expect(token.Tags.IDENTIFIER).Item;
                if (Tag == token.Tags.LPAREN)
                    return AST.primaryExpression.NewPrimaryFunctionCall(Call(name));
                AST.accessor accessor = AST.accessor.NewAccessor(Container(name));
                while (true)
                {
                    if (Accept(token.Tags.DOT))
                    {
                        string member = (string)Expect(token.Tags.IDENTIFIER).Item;
                        if (Tag == token.Tags.LPAREN)
                            return AST.primaryExpression.NewPrimaryContainerFunctionCall(accessor, Call(member));
                        accessor = AST.accessor.NewAccessorDot(accessor, Container(member));
                    }
                    else if (Accept(token.Tags.DOTDOT))
                        accessor = AST.accessor.NewAccessorDotDot(accessor, Container((string)Expect(token.Tags.IDENTIFIER).Item));
                    else if (Accept(token.Tags.DOTSHARP))
                        accessor = AST.accessor.NewAccessorDotSharp(accessor, Container((string)Expect(token.Tags.IDENTIFIER).Item));
                    else
                        return AST.primaryExpression.NewPrimaryAccessor(accessor);
                }
            }

            private AST.functionCall Call(string name)
            {
                Expect(token.Tags.LPAREN);
                if (Accept(token.Tags.RPAREN))
                    return AST.functionCall.NewFunctionCallWithNoArguments(name);
                AST.argumentList arguments = ArgumentList();
                Expect(token.Tags.RPAREN);
                return AST.functionCall.NewFunctionCall(name, arguments);
            }

            /// <summary>name | name[*] | name[expression].</summary>
            private AST.container Container(string name)
            {
                if (!Accept(token.Tags.LBRACKET))
                    return AST.container.NewSimpleContainer(name);
                if (Accept(token.Tags.TIMES))
                {
                    Expect(token.Tags.RBRACKET);
                    return AST.container.NewContainerAll(name);
                }
                AST.simpleExpression index = SimpleExpression();
                Expect(token.Tags.RBRACKET);
                return AST.container.NewContainerExpression(name, index);
            }

            /// <summary>The left side of "=" must be a plain accessor (a, a.b, a[1]); anything else is a syntax error.</summary>
            private AST.accessor AsAccessor(AST.simpleExpression expression)
            {
                var or = expression.item as AST.logicalOrExpression.LogicalOrExpression;
                var and = or?.item as AST.logicalAndExpression.LogicalAndExpression;
                var eq = and?.item as AST.equalityExpression.EqualityExpression;
                var rel = eq?.item as AST.relationalExpression.RelationalExpression;
                var add = rel?.item as AST.additiveExpression.AdditiveExpression;
                var mul = add?.item as AST.multiplicativeExpression.MultiplicativeExpression;
                var unary = mul?.item as AST.unaryExpression.UnaryExpression;
                var primary = unary?.item as AST.primaryExpression.PrimaryAccessor;
                if (primary == null)
                    throw Error("a name before '='");
                return primary.item;
            }
        }
    }
}
