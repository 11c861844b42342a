/*
 * Parses an infix arithmetic expression into a postfix (reverse Polish) token list with the
 * shunting-yard algorithm, then works on that list in three ways: evaluating it against a
 * dictionary of variable values, printing it back as infix text with as few brackets as the
 * operators allow, or matching it against regular-expression patterns for a plain sum, product or
 * average of variables. Parse must run first, since the other instance methods read the postfix
 * list it builds. ReadToken scans one token at a time, and nested token classes carry each token's
 * precedence, associativity, symbol, value and regex encoding. During Evaluate the variable
 * dictionary is held in a field, so variable tokens can look up their values through
 * DereferenceVariable.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DradeZa.Util
{
    /// <summary>
    /// An instance holds the state of one parsed expression, and Parse and Evaluate both use the
    /// same operator stack, so neither call may run on an instance while the other is in progress
    /// on it.
    /// </summary>
    public class ExpressionEvaluator
    {
        /// <summary>
        /// The same six characters that ReadToken turns into binary operator tokens;
        /// VariableRequiresBrackets treats a name that contains any of them as needing brackets.
        /// </summary>
        public static readonly List<string> Operators = new List<string>(new string[] { "+", "-", "*", "/", "^", "%" });
		/// <summary>
		/// The function words ReadToken accepts when the word is directly followed by '('.
		/// </summary>
		public static readonly List<string> Functions = new List<string>(new string[] { "sin", "cos", "tan", "asin", "acos", "atan", "sqrt", "log", "ln", "round", "floor", "ceiling" });
		/// <summary>
		/// GenerateExpression brackets a variable whose lowercased name is in this list, so a
		/// variable named E prints as [E] and doesn't read back as the constant.
		/// </summary>
		public static readonly List<string> Constants = new List<string>(new string[] { "pi", "e" });
        /// <summary>
        /// Tested against the concatenated RegexValue of the postfix tokens, where a variable
        /// encodes as ~name~, a number or constant as #value# and an operator as %EnumName%. It
        /// matches two variables and Add, then any number of further variable and Add pairs: a + b
        /// + c gives ~a~~b~%Add%~c~%Add%. Grouping on the right, as in a + (b + c), gives
        /// ~a~~b~~c~%Add%%Add% and doesn't match.
        /// </summary>
        public const string PATTERN_SUM = @"^~[^~]*~~[^~]*~%Add%(~[^~]*~%Add%)*$";
        /// <summary>
        /// The same shape as the sum pattern with Multiply, so it matches a * b * c written left to
        /// right.
        /// </summary>
        public const string PATTERN_PRODUCT = @"^~[^~]*~~[^~]*~%Multiply%(~[^~]*~%Multiply%)*$";
        /// <summary>
        /// The sum shape followed by one integer literal and Divide: (a + b + c) / 3 encodes as
        /// ~a~~b~%Add%~c~%Add%#3#%Divide%. IsSimpleFormula also requires the literal to equal the
        /// number of variables.
        /// </summary>
        public const string PATTERN_AVERAGE = @"^~[^~]*~~[^~]*~%Add%(~[^~]*~%Add%)*#[0-9]*#%Divide%$";

        /// <summary>
        /// Operator and parenthesis stack for the shunting-yard pass in Parse; Evaluate clears it
        /// and reuses it as the operand stack.
        /// </summary>
        private Stack<IToken> m_oStack;
        /// <summary>
        /// The postfix token list that Parse builds and every other instance method reads.
        /// </summary>
        private List<IToken> m_oOutput;
        /// <summary>
        /// Each variable name in order of appearance, one entry per occurrence, so a name used
        /// twice is listed twice.
        /// </summary>
        private List<string> m_oVariables;
        /// <summary>
        /// Non-null only while Evaluate runs; DereferenceVariable throws when it is null.
        /// </summary>
        private Dictionary<string, decimal> m_oVariableHash;

		public ExpressionEvaluator()
        {
            m_oStack = new Stack<IToken>();
            m_oOutput = new List<IToken>();
            m_oVariables = new List<string>();
            m_oVariableHash = null;
        }

        /// <summary>
        /// Returns the evaluator's own list rather than a copy, so a caller that changes it changes
        /// the evaluator's list.
        /// </summary>
        public List<string> Variables
        {
            get
            {
                return m_oVariables;
            }
        }

        /// <summary>
        /// Reports whether the parsed expression is a plain sum, product or average of distinct
        /// variables, and lists those variables. It collects variable names and numeric literals
        /// while concatenating each postfix token's RegexValue, then tries the three patterns in
        /// the order sum, product, average, and the first match wins. A name used twice returns
        /// false at once, so a + a is not a sum. pFormula is set to Sum even when the result is
        /// false, so callers must check the return value.
        /// </summary>
        public bool IsSimpleFormula(out SimpleFormulaEnum pFormula, out List<string> pVariables)
        {
            pFormula = SimpleFormulaEnum.Sum;
            pVariables = new List<string>();
            List<decimal> oNumbers = new List<decimal>();

            StringBuilder oBuilder = new StringBuilder();
            foreach (IToken oToken in m_oOutput)
            {
                TokenVariable oVariable = oToken as TokenVariable;
                if (oVariable != null)
                {
                    if (pVariables.Contains(oVariable.Name))
                    {
                        // Don't allow duplicates.
                        return false;
                    }

                    pVariables.Add(oVariable.Name);
                }

                // Only number literals are collected here; pi and e also encode as #value# but are
                // TokenConstant, so they never count toward the divisor check.
                TokenNumber oNumber = oToken as TokenNumber;
                if (oNumber != null)
                {
                    oNumbers.Add(oNumber.Value);
                }

                oBuilder.Append(oToken.RegexValue);
            }

            string sFormula = oBuilder.ToString();

            Regex oSum = new Regex(PATTERN_SUM);
            if (oSum.IsMatch(sFormula))
            {
                pFormula = SimpleFormulaEnum.Sum;
                return true;
            }

            Regex oProduct = new Regex(PATTERN_PRODUCT);
            if (oProduct.IsMatch(sFormula))
            {
                pFormula = SimpleFormulaEnum.Product;
                return true;
            }

            Regex oAverage = new Regex(PATTERN_AVERAGE);
            // The number check ties the divisor to the count: ([a] + [b] + [c]) / 3 has one
            // literal equal to three variables and is an average, while / 4 is not. The pattern
            // allows only digits between the # marks, so a literal written 3.0, which keeps its
            // scale and encodes as #3.0#, fails the match before the count is checked.
            if (oAverage.IsMatch(sFormula) && (oNumbers.Count == 1) && ((int)oNumbers[0] == pVariables.Count))
            {
                pFormula = SimpleFormulaEnum.Average;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts infix text to postfix in m_oOutput with the shunting-yard algorithm. Values go
        /// straight to the output, while operators wait on m_oStack until an incoming operator or a
        /// closing parenthesis forces them out, and anything left over is flushed at the end.
        /// pFromUI selects the decimal separator used for numbers: the current culture's when true,
        /// '.' when false. Null or empty text throws, and so does a parenthesis without its
        /// partner.
        /// </summary>
        public void Parse(string pExpression, bool pFromUI)
        {
            if (String.IsNullOrEmpty(pExpression) == true)
            {
                throw new Exception(Properties.Resources.StrExpressionUndefined);
            }

            int iIndex = 0;
            // ReadToken needs the previous token to tell a prefix minus from subtraction.
            IToken oLastToken = null;
            IToken oToken;

            do
            {
                // ReadToken returns null once the text is used up, which ends the loop.
                oToken = ReadToken(oLastToken, pExpression, ref iIndex, pFromUI);
                oLastToken = oToken;

                if (oToken != null)
                {
                    if (oToken is ITokenValue)
                    {
                        m_oOutput.Add(oToken);

                        TokenVariable oVar = oToken as TokenVariable;
                        if (oVar != null)
                        {
                            // This list is filled alongside the output, and the Variables property
                            // returns it.
                            m_oVariables.Add(oVar.Name);
                        }
                    }
                    else if (oToken is ITokenOperator)
                    {
                        ITokenOperator oOp1 = oToken as ITokenOperator;

                        // Only operators are popped here; a '(' on top stops the loop, which keeps
                        // the operators inside brackets apart from those outside them.
                        while (m_oStack.Count > 0)
                        {
                            IToken oToken2 = m_oStack.Peek();

                            if (!(oToken2 is ITokenOperator))
                            {
                                break;
                            }

                            ITokenOperator oOp2 = oToken2 as ITokenOperator;

                            // Shunting-yard pop rule. A left-associative operator pops stacked
                            // operators of equal or higher precedence, so 8 - 4 - 2 becomes 8 4 -
                            // 2 - = 2. A right-associative one pops only higher precedence, so 2 ^
                            // 3 ^ 2 becomes 2 3 2 ^ ^ = 512.
                            // A prefix operator has no left operand, so it pops nothing.
                            if (!(oOp1 is TokenUnaryOparator) && ((oOp1.Left && (oOp1.Precedence <= oOp2.Precedence)) || (!oOp1.Left && (oOp1.Precedence < oOp2.Precedence))))
                            {
                                m_oStack.Pop();
                                m_oOutput.Add(oToken2);
                            }
                            else
                            {
                                break;
                            }
                        }

                        // A function such as sin is pushed like any operator and sits below its
                        // '(' until the bracket closes. It then leaves the stack when a later
                        // operator of lower or equal precedence arrives, or at the final flush, so
                        // sin(x) + 1 gives x sin 1 +.
                        m_oStack.Push(oToken);
                    }
                    else if (oToken is TokenParen)
                    {
                        TokenParen oParen = oToken as TokenParen;

                        // A '(' is pushed as a barrier and never reaches the output.
                        if (oParen.Left == true)
                        {
                            m_oStack.Push(oParen);
                        }
                        else
                        {
                            // Stays true unless a matching '(' is found; emptying the stack first
                            // means the ')' had no partner.
                            bool bError = true;

                            while (m_oStack.Count > 0)
                            {
                                // Operators above the '(' move to the output, and the '(' itself
                                // is popped and dropped.
                                IToken oToken2 = m_oStack.Pop();

                                if (oToken2 is ITokenOperator)
                                {
                                    m_oOutput.Add(oToken2);
                                }
                                else
                                {
                                    bError = false;
                                    break;
                                }
                            }

                            if (bError == true)
                            {
                                throw new Exception("Unmatched Parenthesis");
                            }
                        }
                    }
                }

            }
            while (oToken != null);

            // Flushes the remaining operators in stack order; a '(' still here was never closed,
            // as in (1 + 2.
            while (m_oStack.Count > 0)
            {
                IToken oToken2 = m_oStack.Pop();

                if (oToken2 is ITokenOperator)
                {
                    m_oOutput.Add(oToken2);
                }
                else
                {
                    throw new Exception("Unmatched Parenthesis");
                }
            }
        }

        /// <summary>
        /// Scans from pIndex, skipping spaces, and returns the next token with pIndex moved past
        /// it, or null at the end of the text. Digits start a number, '[' starts a bracketed
        /// variable name, single characters map to parentheses and operators, and any other
        /// character starts a word that becomes a constant, a function or a variable.
        /// </summary>
        private IToken ReadToken(IToken pLastToken, string pExpression, ref int pIndex, bool pFromUI)
        {
            while (pIndex < pExpression.Length)
            {
                // The character is consumed now; the branches that read ahead advance pIndex
                // themselves.
                char cChar = pExpression[pIndex++];

                switch (cChar)
                {
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        {
                            StringBuilder oNumber = new StringBuilder();
                            oNumber.Append(cChar);
                            bool bReading = true;

                            // Digits and decimal separators are collected with no check on how
                            // many separators appear; 1.2.3 is gathered whole and then rejected by
                            // TryParse.
                            while (bReading && pIndex < pExpression.Length)
                            {
                                cChar = pExpression[pIndex];

                                if (cChar >= '0' && cChar <= '9')
                                {
                                    oNumber.Append(cChar);
                                    pIndex++;
                                }
                                else if ((pFromUI && new string(cChar, 1) == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) || (!pFromUI && cChar == '.'))
                                {
                                    oNumber.Append(cChar);
                                    pIndex++;
                                }
                                else
                                {
                                    bReading = false;
                                }
                            }

                            // A number followed directly by a letter stops here, so 2x yields the
                            // number 2 and then the variable x, two adjacent values with no
                            // operator between them.
                            string sNumber = oNumber.ToString();
                            decimal dValue;

                            if (pFromUI == true)
                            {
                                // This overload parses with the current culture, the same culture
                                // used to collect the digits.
                                if (decimal.TryParse(sNumber, out dValue))
                                {
                                    return new TokenNumber(dValue);
                                }
                            }
                            else if (decimal.TryParse(sNumber, NumberStyles.Number, PDFUtil.NFI, out dValue))
                            {
                                return new TokenNumber(dValue);
                            }

                            // Reached only when parsing fails, as with two separators in one
                            // number.
                            throw new Exception("Invalid Number: " + sNumber);
                        }

                    // Everything up to the next ']' is the name, including spaces and operator
                    // characters, which is how names that need brackets are written. Reaching the
                    // end of the text without a ']' throws.
                    case '[':
                        {
                            StringBuilder oName = new StringBuilder();

                            while (pIndex < pExpression.Length)
                            {
                                cChar = pExpression[pIndex++];

                                if (cChar == ']')
                                {
                                    return new TokenVariable(this, oName.ToString());
                                }

                                oName.Append(cChar);
                            }

                            throw new Exception("Invalid Variable");
                        }

                    case '(':
                        return new TokenParen(true);

                    case ')':
                        return new TokenParen(false);

                    case '+':
                        return new TokenBinaryOperator(BinaryOperatorEnum.Add);

                    case '-':
                        // Minus is a prefix at the start of the text, right after a binary
                        // operator or right after '(': -3 + 4, 2 * -3 and (-3) all read it as
                        // negation. After a value or a ')' it is subtraction, so -3 + 4 becomes 3
                        // negate 4 + and evaluates to 1.
                        if (pLastToken == null || pLastToken is TokenBinaryOperator || (pLastToken is TokenParen && (pLastToken as TokenParen).Left))
                        {
                            return new TokenUnaryOparator(UnaryOperatorEnum.Negative);
                        }

                        return new TokenBinaryOperator(BinaryOperatorEnum.Subtract);

                    case '*':
                        return new TokenBinaryOperator(BinaryOperatorEnum.Multiply);

                    case '/':
                        return new TokenBinaryOperator(BinaryOperatorEnum.Divide);

                    case '^':
                        return new TokenBinaryOperator(BinaryOperatorEnum.Pow);

                    case '%':
                        return new TokenBinaryOperator(BinaryOperatorEnum.Mod);

                    // A space only breaks out of the switch, so the while loop goes on to the next
                    // character.
                    case ' ':
                        break;

                    default:
                        {
                            // Collects characters until a space, a parenthesis or an operator
                            // character; other characters, such as '[', ',' or '.', become part of
                            // the word.
                            StringBuilder oWord = new StringBuilder();
                            oWord.Append(cChar);
                            bool bDelimited = false;

                            while (!bDelimited && pIndex < pExpression.Length)
                            {
                                cChar = pExpression[pIndex++];

                                if (" %()*+-/^".IndexOf(cChar) >= 0)
                                {
                                    // Steps back so the delimiter is read as the next token.
                                    pIndex--;
                                    bDelimited = true;
                                }
                                else
                                {
                                    oWord.Append(cChar);
                                }
                            }

                            // Lowercased only for matching; a plain variable keeps its original
                            // case below.
                            string sWord = oWord.ToString().ToLower();

                            // pi and e match in any case, so a variable called E must be written
                            // [E].
                            if (sWord == "pi")
                            {
                                return new TokenConstant(ConstantEnum.PI);
                            }

                            if (sWord == "e")
                            {
                                return new TokenConstant(ConstantEnum.E);
                            }

                            // A word is a function only when '(' follows with no space between
                            // them: sin(x) is the function, while sin (x) makes sin a variable.
                            // bDelimited guarantees pIndex is inside the text, because the step
                            // back left it on the delimiter. An unknown word directly followed by
                            // '(' throws.
                            if (bDelimited && pExpression[pIndex] == '(')
                            {
                                switch (sWord)
                                {
                                    case "sin":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.Sin);

                                    case "cos":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.Cos);

                                    case "tan":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.Tan);

                                    case "asin":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.ASin);

                                    case "acos":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.ACos);

                                    case "atan":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.ATan);

                                    case "sqrt":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.Sqrt);

                                    case "log":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.Log);

                                    case "ln":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.Ln);

                                    case "round":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.Round);

                                    case "floor":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.Floor);

                                    case "ceiling":
                                        return new TokenUnaryOparator(UnaryOperatorEnum.Ceiling);
                                }

                                throw new Exception("Invalid Token: " + sWord);
                            }

                            // A word that ran to the end of the text also lands here, since
                            // bDelimited is then false.
                            return new TokenVariable(this, oWord.ToString());
                        }
                }
            }

            // Null tells Parse the text is used up; trailing spaces lead here as well.
            return null;
        }

        /// <summary>
        /// Needs brackets when the name holds a space, a parenthesis or an operator character, or
        /// when it would read back as a number, such as "12".
        /// </summary>
        public static bool VariableRequiresBrackets(string pVariable)
        {
            // A space or parenthesis would end a plain word in ReadToken, so a name holding one
            // must be bracketed.
            if (pVariable.IndexOfAny(new char[] { ' ', '(', ')' }) >= 0)
            {
                return true;
            }
            // The Operators list covers the remaining delimiter characters; the test is a
            // substring search, so a name like a-b needs brackets.
            foreach (string oOp in Operators)
            {
                if (pVariable.Contains(oOp))
                {
                    return true;
                }
            }
            decimal dParsedNumber;
            // Parsed with PDFUtil.NFI, the format ReadToken uses for non-UI text, so a name such
            // as 12 would read back as a number.
            if (decimal.TryParse(pVariable, NumberStyles.Number, PDFUtil.NFI, out dParsedNumber)) 
            {
                return true;
            }

            return false;
        }

        public string GenerateExpression(bool pForUI)
        {
            // Passes no aliases, so each variable prints under its own name.
            return GenerateExpression(pForUI, new Dictionary<string, string>());
        }

        /// <summary>
        /// Walks the postfix list with a stack of text fragments to rebuild infix text. Each
        /// fragment keeps the operator that built it, or null for a number, constant or variable,
        /// so a parent can decide whether the child needs brackets. With pForUI true, numbers use
        /// the current culture and variables are bracketed only where needed; otherwise numbers use
        /// PDFUtil.NFI and every variable is bracketed. variableAliases maps a variable name to the
        /// text printed in its place, and names absent from it print as they are.
        /// </summary>
        public string GenerateExpression(bool pForUI, Dictionary<string, string> variableAliases)
        {
            Stack<ExpressionItem> oStack = new Stack<ExpressionItem>();

            foreach (IToken oToken in m_oOutput)
            {
                if (oToken is TokenNumber)
                {
                    decimal dNumber = (oToken as TokenNumber).Value;

                    if (pForUI == true)
                    {
                        // Formats with the current culture, matching what Parse reads when pFromUI
                        // is true.
                        oStack.Push(new ExpressionItem(dNumber.ToString(), null));
                    }
                    else
                    {
                        oStack.Push(new ExpressionItem(dNumber.ToString(PDFUtil.NFI), null));
                    }
                }
                else if (oToken is TokenConstant)
                {
                    // Constants print as the lowercase words pi and e.
                    oStack.Push(new ExpressionItem((oToken as TokenConstant).Constant, null));
                }
                else if (oToken is TokenVariable)
                {
                    string variable = (oToken as TokenVariable).Name;
                    string alias;
                    if (!variableAliases.TryGetValue(variable, out alias))
                    {
                        alias = variable;
                    }
                    if (pForUI == true)
                    {

                        // Brackets wherever a plain word would read back differently: a name with
                        // an operator, space or parenthesis, a name that parses as a number, or
                        // one equal to a constant in any case.
                        if (VariableRequiresBrackets(alias) || Constants.Contains(alias.ToLower()))
                        {
                            oStack.Push(new ExpressionItem("["+alias+"]", null));
                        }
                        else
                        {
                            oStack.Push(new ExpressionItem(alias, null));
                        }
                    }
                    else
                    {
                        // Always wrap with brackets for PDF
                        oStack.Push(new ExpressionItem("[" + alias + "]", null));
                    }
                }
                else if (oToken is TokenBinaryOperator)
                {
                    // The right operand is on top of the stack. In the names below, oOp2 and sOp1
                    // belong to the right operand, and oOp1 and sOp2 to the left; the final text
                    // is left, symbol, right.
                    ExpressionItem oOp2 = oStack.Pop();
                    ExpressionItem oOp1 = oStack.Pop();

                    TokenBinaryOperator oOp = oToken as TokenBinaryOperator;
                    string sOp1 = oOp2.Expression;
                    string sOp2 = oOp1.Expression;

                    // The right operand gets brackets when it binds more loosely than this
                    // operator. Under a left-associative, non-associative operator it also gets
                    // them when it is any binary expression: 3 - (4 + 5) has to keep its brackets,
                    // while 3 + (4 + 5) prints as 3 + 4 + 5. Under an associative operator a
                    // different operator of the same precedence keeps them: 3 * (4 % 5).
                    if (oOp2.Operator != null && oOp.Precedence > oOp2.Operator.Precedence)
                    {
                        sOp1 = "(" + sOp1 + ")";
                    }
                    else if (oOp.Left == true && oOp2.Operator is TokenBinaryOperator && (!oOp.Associative || (oOp2.Operator.Precedence == oOp.Precedence && oOp2.Operator.Symbol != oOp.Symbol)))
                    {
                        // 3 / (4 / 5) != 3 / 4 / 5
                        sOp1 = "(" + sOp1 + ")";
                    }

                    // A leaf has no operator, so it never gets brackets on the left.
                    if (oOp1.Operator != null)
                    {
                        // The left operand gets brackets when it binds more loosely, and under the
                        // right-associative ^ equal precedence also counts: (2 ^ 3) ^ 2 keeps
                        // them, while 8 - 4 - 2 stays bare under -. A function or negation on the
                        // left has precedence 3, above every binary operator, so it is never
                        // bracketed.
                        if ((oOp.Left == true && oOp.Precedence > oOp1.Operator.Precedence) ||
                            (oOp.Left == false && oOp.Precedence >= oOp1.Operator.Precedence))
                        {
                            sOp2 = "(" + sOp2 + ")";
                        }
                    }

                    string sExpression = sOp2 + " " + oOp.Symbol + " " + sOp1;

                    oStack.Push(new ExpressionItem(sExpression, oOp));
                }
                else if (oToken is TokenUnaryOparator)
                {
                    // A unary operator takes the single fragment on top of the stack.
                    ExpressionItem oArg = oStack.Pop();
                    TokenUnaryOparator oOp = oToken as TokenUnaryOparator;

                    string sExpression;
                    if (oOp.Symbol == "-" && oArg.Operator == null)
                    {
                        // Keep with the convention that '-' prefix is for numbers/variables only, '-(x)' interpreted as alias function
                        sExpression = @"-" + oArg.Expression;
                    }
                    else
                    {
                        // Functions always wrap their argument, and negation does too when the
                        // argument is itself an expression, as in -(a + b).
                        sExpression = oOp.Symbol + @"(" + oArg.Expression + @")";
                    }

                    oStack.Push(new ExpressionItem(sExpression, oOp));
                }
            }

            // The last fragment on the stack is the whole expression; with an empty postfix list
            // Stack.Peek throws InvalidOperationException.
            return oStack.Peek().Expression;
        }

        /// <summary>
        /// A text fragment paired with the operator at its root, or null when it is a single value.
        /// </summary>
        private class ExpressionItem
        {
            public ExpressionItem(string pExpression, ITokenOperator pOperator)
            {
                this.Expression = pExpression;
                this.Operator = pOperator;
            }

            public string Expression { get; set; }
            public ITokenOperator Operator { get; set; }
        }

        /// <summary>
        /// Runs the postfix list on m_oStack: values are pushed, each operator pops its operands
        /// and pushes a TokenNumber with the result, and the last entry is the answer. Variable
        /// tokens are pushed unresolved, and their values are looked up only when an operator or
        /// the final Pop reads them. [a] * 2 + 1 with a = 5 runs a 2 * 1 +, giving 10 and then 11.
        /// The finally block drops the dictionary even when an operator throws.
        /// </summary>
        public decimal Evaluate(Dictionary<string, decimal> pVariableHash)
        {
            try
            {
                m_oVariableHash = pVariableHash;
                // Parse leaves the stack empty, but clearing it removes leftovers from an earlier
                // Evaluate that threw partway through.
                m_oStack.Clear();

                foreach (IToken oToken in m_oOutput)
                {
                    if (oToken is ITokenValue)
                    {
                        m_oStack.Push(oToken);
                    }
                    else if (oToken is TokenBinaryOperator)
                    {
                        // The right operand comes off first: for 8 4 - the pops give oB = 4 and oA
                        // = 8, so the result is 8 - 4 = 4.
                        ITokenValue oB = m_oStack.Pop() as ITokenValue;
                        ITokenValue oA = m_oStack.Pop() as ITokenValue;

                        m_oStack.Push(new TokenNumber((oToken as TokenBinaryOperator).Evaluate(oA, oB)));
                    }
                    else if (oToken is TokenUnaryOparator)
                    {
                        ITokenValue oA = m_oStack.Pop() as ITokenValue;

                        m_oStack.Push(new TokenNumber((oToken as TokenUnaryOparator).Evaluate(oA)));
                    }
                }

                // A lone variable is resolved here at the latest: [a] alone is pushed, and its
                // Value is read on this Pop.
                return (m_oStack.Pop() as ITokenValue).Value;
            }
            finally
            {
                m_oVariableHash = null;
            }
        }

        /// <summary>
        /// Called by TokenVariable.Value. It throws when no Evaluate call is running, and it throws
        /// for a name absent from the dictionary.
        /// </summary>
        internal decimal DereferenceVariable(string pName)
        {
            if (m_oVariableHash == null)
            {
                throw new Exception("No Variable Handler Defined");
            }

            decimal value;
            if (m_oVariableHash.TryGetValue(pName, out value))
            {
                return value;
            }

            throw new Exception("Variable Undefined: " + pName);
        }

        #region Tokens

        /// <summary>
        /// Every token exposes RegexValue, the fragment that IsSimpleFormula concatenates.
        /// </summary>
        private interface IToken
        {
            string RegexValue { get; }
        }

        /// <summary>
        /// Precedence and Left drive the pop rule in Parse and the bracket rules in
        /// GenerateExpression, and Symbol is the printed text.
        /// </summary>
        private interface ITokenOperator
        {
            int Precedence { get; }
            bool Left { get; }
            string Symbol { get; }
        }

        /// <summary>
        /// Value may be computed on each read, as it is in TokenVariable.
        /// </summary>
        private interface ITokenValue
        {
            decimal Value { get; }
        }

        /// <summary>
        /// A parsed literal; RegexValue wraps it in # marks, which the average pattern reads.
        /// </summary>
        private class TokenNumber : IToken, ITokenValue
        {
            private decimal m_dValue;

            public TokenNumber(decimal pValue)
            {
                m_dValue = pValue;
            }

            public decimal Value
            {
                get
                {
                    return m_dValue;
                }
            }

            public override string ToString()
            {
                // Formats with the current culture, unlike RegexValue.
                return m_dValue.ToString();
            }

            #region IToken Members

            public string RegexValue
            {
                get
                {
                    return @"#" + m_dValue.ToString(PDFUtil.NFI) + "#";
                }
            }

            #endregion
        }

        /// <summary>
        /// pi or e; it prints as its word, but RegexValue encodes its numeric value, the same way a
        /// number is encoded.
        /// </summary>
        private class TokenConstant : IToken, ITokenValue
        {
            private ConstantEnum m_eConstant;

            public TokenConstant(ConstantEnum pConstant)
            {
                m_eConstant = pConstant;
            }

            public string Constant
            {
                get
                {
                    switch (m_eConstant)
                    {
                        case ConstantEnum.PI:
                            return "pi";
                        case ConstantEnum.E:
                            return "e";
                    }

                    // Fallback for an unlisted enum value, matching the default in Value.
                    return "pi";
                }
            }

            public decimal Value
            {
                get
                {
                    switch (m_eConstant)
                    {
                        case ConstantEnum.PI:
                            // Converted from double, so it carries double precision rather than
                            // decimal's full 28 digits.
                            return (decimal)Math.PI;
                        case ConstantEnum.E:
                            return (decimal)Math.E;
                    }

                    return (decimal)Math.PI;
                }
            }

            public override string ToString()
            {
                return m_eConstant.ToString();
            }

            #region IToken Members

            public string RegexValue
            {
                get
                {
                    return @"#" + Value.ToString(PDFUtil.NFI) + "#";
                }
            }

            #endregion
        }

        /// <summary>
        /// Holds only the name and its evaluator; each read of Value asks the evaluator, so the
        /// value comes from the dictionary passed to the Evaluate call in progress.
        /// </summary>
        private class TokenVariable : IToken, ITokenValue
        {
            private string m_sName;
            private ExpressionEvaluator m_oEvaluator;

            public TokenVariable(ExpressionEvaluator pEvaluator, string pName)
            {
                m_oEvaluator = pEvaluator;
                m_sName = pName;
            }

            public string Name
            {
                get
                {
                    return m_sName;
                }
            }

            public decimal Value
            {
                get
                {
                    return m_oEvaluator.DereferenceVariable(m_sName);
                }
            }

            public override string ToString()
            {
                return m_sName;
            }

            #region IToken Members

            public string RegexValue
            {
                get
                {
                    return @"~" + m_sName + "~";
                }
            }

            #endregion
        }

        /// <summary>
        /// An infix operator; Parse uses Precedence and Left, and GenerateExpression also uses
        /// Associative and Symbol.
        /// </summary>
        private class TokenBinaryOperator : IToken, ITokenOperator
        {
            private BinaryOperatorEnum m_eOperator;

            public TokenBinaryOperator(BinaryOperatorEnum pOperator)
            {
                m_eOperator = pOperator;
            }

            /// <summary>
            /// pA is the left operand and pB the right. Both values are read before the switch, so
            /// a missing variable throws before any arithmetic. Pow goes through double, and
            /// converting a result outside decimal's range, or NaN, back to decimal throws
            /// OverflowException. Decimal % takes the sign of the dividend, so -7 % 3 is -1.
            /// </summary>
            public decimal Evaluate(ITokenValue pA, ITokenValue pB)
            {
                decimal dA = pA.Value;
                decimal dB = pB.Value;

                switch (m_eOperator)
                {
                    case BinaryOperatorEnum.Add:
                        return dA + dB;

                    case BinaryOperatorEnum.Subtract:
                        return dA - dB;

                    case BinaryOperatorEnum.Multiply:
                        return dA * dB;

                    case BinaryOperatorEnum.Divide:

                        // Checked here so that division and modulo by zero raise this message
                        // instead of the runtime's own DivideByZeroException.
                        if (dB == decimal.Zero)
                        {
                            throw new Exception("Divide by Zero");
                        }

                        return dA / dB;

                    case BinaryOperatorEnum.Pow:
                        double a = (double)dA;
                        double b = (double)dB;

                        return (decimal)Math.Pow(a, b);

                    case BinaryOperatorEnum.Mod:

                        if (dB == decimal.Zero)
                        {
                            throw new Exception("Divide by Zero");
                        }

                        return dA % dB;
                }

                // Fallback for an unlisted enum value.
                return dA + dB;
            }

            #region IOperator Members

            /// <summary>
            /// Only + and * regroup freely; GenerateExpression uses this to drop the brackets from
            /// 3 + (4 + 5).
            /// </summary>
            public bool Associative
            {
                get
                {
                    switch (m_eOperator)
                    {
                        case BinaryOperatorEnum.Add:
                            return true;

                        case BinaryOperatorEnum.Multiply:
                            return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// Add and Subtract are 0, Multiply, Divide and Mod are 1, and Pow is 2; unary
            /// operators are 3, above all of these.
            /// </summary>
            public int Precedence
            {
                get
                {
                    switch (m_eOperator)
                    {
                        case BinaryOperatorEnum.Add:
                            return 0;

                        case BinaryOperatorEnum.Subtract:
                            return 0;

                        case BinaryOperatorEnum.Multiply:
                            return 1;

                        case BinaryOperatorEnum.Divide:
                            return 1;

                        case BinaryOperatorEnum.Pow:
                            return 2;

                        case BinaryOperatorEnum.Mod:
                            return 1;
                    }

                    return 1;
                }
            }

            public string Symbol
            {
                get
                {
                    switch (m_eOperator)
                    {
                        case BinaryOperatorEnum.Add:
                            return "+";

                        case BinaryOperatorEnum.Subtract:
                            return "-";

                        case BinaryOperatorEnum.Multiply:
                            return "*";

                        case BinaryOperatorEnum.Divide:
                            return "/";

                        case BinaryOperatorEnum.Pow:
                            return "^";

                        case BinaryOperatorEnum.Mod:
                            return "%";
                    }

                    return "*";
                }
            }

            /// <summary>
            /// Pow is right-associative, so 2 ^ 3 ^ 2 groups as 2 ^ (3 ^ 2); every other binary
            /// operator groups to the left.
            /// </summary>
            public bool Left
            {
                get
                {
                    if (m_eOperator == BinaryOperatorEnum.Pow)
                    {
                        return false;
                    }

                    return true;
                }
            }

            #endregion

            public override string ToString()
            {
                return m_eOperator.ToString();
            }

            #region IToken Members

            public string RegexValue
            {
                get
                {
                    // The enum name appears in the regex text, so renaming Add, Multiply or Divide
                    // would stop the simple-formula patterns from matching.
                    return @"%" + m_eOperator.ToString() + "%";
                }
            }

            #endregion
        }

        /// <summary>
        /// Negation and the functions; they all share precedence 3, so in Parse any incoming binary
        /// operator pops a stacked one.
        /// </summary>
        private class TokenUnaryOparator : IToken, ITokenOperator
        {
            private UnaryOperatorEnum m_eOperator;

            public TokenUnaryOparator(UnaryOperatorEnum pOperator)
            {
                m_eOperator = pOperator;
            }

            /// <summary>
            /// The trigonometric functions take and return radians. Each double result goes back
            /// through the decimal constructor, which throws OverflowException for NaN or an
            /// out-of-range value, as with sqrt of a negative number.
            /// </summary>
            public decimal Evaluate(ITokenValue pA)
            {
                decimal dA = pA.Value;

                switch (m_eOperator)
                {
                    case UnaryOperatorEnum.Negative:
                        return -dA;

                    case UnaryOperatorEnum.Sin:
                        return new decimal(Math.Sin(Decimal.ToDouble(dA)));

                    case UnaryOperatorEnum.Cos:
                        return new decimal(Math.Cos(Decimal.ToDouble(dA)));

                    case UnaryOperatorEnum.Tan:
                        return new decimal(Math.Tan(Decimal.ToDouble(dA)));

                    case UnaryOperatorEnum.ASin:
                        return new decimal(Math.Asin(Decimal.ToDouble(dA)));

                    case UnaryOperatorEnum.ACos:
                        return new decimal(Math.Acos(Decimal.ToDouble(dA)));

                    case UnaryOperatorEnum.ATan:
                        return new decimal(Math.Atan(Decimal.ToDouble(dA)));

                    case UnaryOperatorEnum.Sqrt:
                        return new decimal(Math.Sqrt(Decimal.ToDouble(dA)));

                    case UnaryOperatorEnum.Log:
                        return new decimal(Math.Log10(Decimal.ToDouble(dA)));

                    case UnaryOperatorEnum.Ln:
                        return new decimal(Math.Log(Decimal.ToDouble(dA), Math.E));

                    case UnaryOperatorEnum.Round:
                        // AwayFromZero sends 2.5 to 3 and -2.5 to -3, where the default banker's
                        // rounding would give 2 and -2.
                        return Math.Round(dA, MidpointRounding.AwayFromZero);
                    case UnaryOperatorEnum.Floor:
                        // Floor and Ceiling stay in decimal: floor(-2.5) is -3 and ceiling(-2.5)
                        // is -2.
                        return Math.Floor(dA);
                    case UnaryOperatorEnum.Ceiling:
                        return Math.Ceiling(dA);

                }

                // Fallback for an unlisted enum value.
                return -dA;
            }

            #region IOperator Members

            public string Symbol
            {
                get
                {
                    switch (m_eOperator)
                    {
                        case UnaryOperatorEnum.Negative:
                            return "-";

                        case UnaryOperatorEnum.Sin:
                            return "sin";

                        case UnaryOperatorEnum.Cos:
                            return "cos";

                        case UnaryOperatorEnum.Tan:
                            return "tan";

                        case UnaryOperatorEnum.ASin:
                            return "asin";

                        case UnaryOperatorEnum.ACos:
                            return "acos";

                        case UnaryOperatorEnum.ATan:
                            return "atan";

                        case UnaryOperatorEnum.Sqrt:
                            return "sqrt";

                        case UnaryOperatorEnum.Log:
                            return "log";

                        case UnaryOperatorEnum.Ln:
                            return "ln";

                        case UnaryOperatorEnum.Round:
                            return "round";

                        case UnaryOperatorEnum.Floor:
                            return "floor";

                        case UnaryOperatorEnum.Ceiling:
                            return "ceiling";

                    }

                    return "-";
                }
            }

            /// <summary>
            /// Higher than any binary operator, so in GenerateExpression a unary fragment never
            /// needs brackets as an operand of a binary operator.
            /// </summary>
            public int Precedence { get { return 3; } }

            public bool Left
            {
                get
                {
                    if (m_eOperator == UnaryOperatorEnum.Negative)
                    {
                        return false;
                    }

                    return true;
                }
            }
            #endregion

            public override string ToString()
            {
                return m_eOperator.ToString();
            }

            #region IToken Members

            public string RegexValue
            {
                get
                {
                    // Uses the same %Name% framing as binary operators, so a negation or function
                    // token in the list makes every simple-formula pattern fail.
                    return @"%" + m_eOperator.ToString() + "%";
                }
            }

            #endregion
        }

        /// <summary>
        /// Exists only between ReadToken and Parse; Parse never adds one to the output, so its null
        /// RegexValue is never appended.
        /// </summary>
        private class TokenParen : IToken
        {
            private bool m_bLeft;

            public TokenParen(bool pLeft)
            {
                m_bLeft = pLeft;
            }

            public bool Left
            {
                get
                {
                    return m_bLeft;
                }
            }

            public override string ToString()
            {
                if (m_bLeft == false)
                {
                    return ")";
                }

                return "(";
            }

            #region IToken Members

            public string RegexValue
            {
                get
                {
                    return null;
                }
            }

            #endregion
        }

        #endregion

        #region Enums

        /// <summary>
        /// ToString prints these names in RegexValue, and the patterns match them by name.
        /// </summary>
        private enum BinaryOperatorEnum
        {
            Add,
            Subtract,
            Multiply,
            Divide,
            Pow,
            Mod
        }

        /// <summary>
        /// These names also appear in RegexValue through ToString.
        /// </summary>
        private enum UnaryOperatorEnum
        {
            Negative,
            Sin,
            Cos,
            Tan,
            ASin,
            ACos,
            ATan,
            Sqrt,
            Log,
            Ln,
            Round,
            Floor,
            Ceiling
        }

        private enum ConstantEnum
        {
            PI,
            E
        }

        /// <summary>
        /// The result kinds that IsSimpleFormula reports.
        /// </summary>
        public enum SimpleFormulaEnum
        {
            Sum,
            Product,
            Average
        }

        #endregion
    }
}
