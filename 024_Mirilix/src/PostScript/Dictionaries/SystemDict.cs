/*
 * Implements the built-in operator dictionary of a PostScript interpreter. The constructor maps
 * each operator name to a PSOperator that points back to this dictionary. Running such an operator
 * goes through ExecuteKey into one long branch chain keyed on the operator's name. Each branch
 * takes its arguments from the interpreter's operand stack, with the last-pushed argument popped
 * first, and pushes its results there. Some branches also change the dictionary stack, the
 * execution stack, or the font and CMap dictionaries. ExecuteKey's return value carries exit and
 * stop signals upward: the looping branches consume Exit and pass Stop on, while stopped consumes
 * Stop.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.PostScript.PSTypes;
using static Mirilix.PostScript.Support.Encodings;

namespace Mirilix.PostScript.Dictionaries
{
    /// <summary>
    /// The dictionary's entries are filled once by the constructor. Lookups through the inherited
    /// indexer give back the PSOperator objects, and ExecuteKey turns an operator back into
    /// behaviour by comparing its name against the static names below.
    /// </summary>
    class SystemDict : PSDictionary
    {
        // Stack operators
        static readonly PSName COMMAND_STACK_POP = new PSName("pop", true);
        /// <summary>
        /// These names are shared static instances, and the same objects serve as dictionary keys
        /// and as the values ExecuteKey compares with ==. A new operator therefore needs three
        /// things that match: a name here, an entry in SetupHash, and a branch in ExecuteKey.
        /// </summary>
        static readonly PSName COMMAND_STACK_EXCH = new PSName("exch", true);
        static readonly PSName COMMAND_STACK_DUP = new PSName("dup", true);
        static readonly PSName COMMAND_STACK_INDEX = new PSName("index", true);
        static readonly PSName COMMAND_STACK_ROLL = new PSName("roll", true);
        static readonly PSName COMMAND_STACK_COUNT = new PSName("count", true);
        static readonly PSName COMMAND_STACK_MARK = new PSName("mark", true);
        static readonly PSName COMMAND_STACK_MARK_2 = new PSName("[", true);
        static readonly PSName COMMAND_STACK_ARRAY = new PSName("]", true);
        static readonly PSName COMMAND_STACK_CLEARTOMARK = new PSName("cleartomark", true);
        static readonly PSName COMMAND_STACK_COUNTTOMARK = new PSName("counttomark", true);

        //arithmetic operators
        static readonly PSName COMMAND_ARITHMETIC_ADD = new PSName("add", true);
        /// <summary>
        /// The arithmetic operators all read their operands as doubles. The top of the stack is the
        /// right-hand operand and the entry below it is the left-hand one.
        /// </summary>
        static readonly PSName COMMAND_ARITHMETIC_DIV = new PSName("div", true);
        static readonly PSName COMMAND_ARITHMETIC_MUL = new PSName("mul", true);
        static readonly PSName COMMAND_ARITHMETIC_SUB = new PSName("sub", true);
        static readonly PSName COMMAND_ARITHMETIC_EXP = new PSName("exp", true);
        static readonly PSName COMMAND_ARITHMETIC_ABS = new PSName("abs", true);
        static readonly PSName COMMAND_ARITHMETIC_NEG = new PSName("neg", true);
        static readonly PSName COMMAND_ARITHMETIC_SQRT = new PSName("sqrt", true);

        //array operators
        static readonly PSName COMMAND_ARRAY_ARRAY = new PSName("array", true);
        /// <summary>
        /// The name length is shared by arrays, dictionaries, strings and names, and copy and
        /// forall also accept more than one kind of operand. The dispatch branches on the runtime
        /// type of the popped object.
        /// </summary>
        static readonly PSName COMMAND_ARRAY_LENGTH = new PSName("length", true);
        static readonly PSName COMMAND_ARRAY_COPY = new PSName("copy", true);
        static readonly PSName COMMAND_ARRAY_FORALL = new PSName("forall", true);

        //dictionary operators
        static readonly PSName COMMAND_DICTIONARY_DICT = new PSName("dict", true);
        /// <summary>
        /// The names &lt;&lt; and &gt;&gt; are operators in their own right. The first pushes a
        /// dedicated marker, and the second gathers key/value pairs down to that marker.
        /// </summary>
        static readonly PSName COMMAND_DICTIONARY_MAXLENGTH = new PSName("maxlength", true);
        static readonly PSName COMMAND_DICTIONARY_BEGIN = new PSName("begin", true);
        static readonly PSName COMMAND_DICTIONARY_END = new PSName("end", true);
        static readonly PSName COMMAND_DICTIONARY_BEGIN_MARK = new PSName("<<", true);
        static readonly PSName COMMAND_DICTIONARY_END_MARK = new PSName(">>", true);
        static readonly PSName COMMAND_DICTIONARY_LOAD = new PSName("load", true);
        static readonly PSName COMMAND_DICTIONARY_GET = new PSName("get", true);
        static readonly PSName COMMAND_DICTIONARY_PUT = new PSName("put", true);
        static readonly PSName COMMAND_DICTIONARY_DEF = new PSName("def", true);
        static readonly PSName COMMAND_DICTIONARY_KNOWN = new PSName("known", true);
        static readonly PSName COMMAND_DICTIONARY_WHERE = new PSName("where", true);
        static readonly PSName COMMAND_DICTIONARY_CURRENTDICT = new PSName("currentdict", true);
        static readonly PSName COMMAND_DICTIONARY_SYSTEMDICT = new PSName("systemdict", true);
        static readonly PSName COMMAND_DICTIONARY_USERDICT = new PSName("userdict", true);

        //string operators
        static readonly PSName COMMAND_STRING_STRING = new PSName("string", true);
        /// <summary>
        /// The names getinterval and putinterval work on both strings and arrays, even though they
        /// are grouped here with the string operators.
        /// </summary>
        static readonly PSName COMMAND_STRING_GETINTERVAL = new PSName("getinterval", true);
        static readonly PSName COMMAND_STRING_PUTINTERVAL = new PSName("putinterval", true);
        static readonly PSName COMMAND_STRING_SEARCH = new PSName("search", true);

        //boolean operators
        static readonly PSName COMMAND_BOOLEAN_EQ = new PSName("eq", true);
        /// <summary>
        /// The names true and false are also registered as operators, so each use of them pushes a
        /// fresh PSBool.
        /// </summary>
        static readonly PSName COMMAND_BOOLEAN_LT = new PSName("lt", true);
        static readonly PSName COMMAND_BOOLEAN_LE = new PSName("le", true);
        static readonly PSName COMMAND_BOOLEAN_NE = new PSName("ne", true);
        static readonly PSName COMMAND_BOOLEAN_GT = new PSName("gt", true);
        static readonly PSName COMMAND_BOOLEAN_GE = new PSName("ge", true);
        static readonly PSName COMMAND_BOOLEAN_NOT = new PSName("not", true);
        static readonly PSName COMMAND_BOOLEAN_OR = new PSName("or", true);
        static readonly PSName COMMAND_BOOLEAN_AND = new PSName("and", true);
        static readonly PSName COMMAND_BOOLEAN_TRUE = new PSName("true", true);
        static readonly PSName COMMAND_BOOLEAN_FALSE = new PSName("false", true);

        //control operators
        static readonly PSName COMMAND_CONTROL_EXEC = new PSName("exec", true);
        /// <summary>
        /// The names exit and stop do no work themselves. They only set ExecuteKey's return value,
        /// which the enclosing for, repeat, loop, forall or stopped branch then inspects.
        /// </summary>
        static readonly PSName COMMAND_CONTROL_IF = new PSName("if", true);
        static readonly PSName COMMAND_CONTROL_IFELSE = new PSName("ifelse", true);
        static readonly PSName COMMAND_CONTROL_FOR = new PSName("for", true);
        static readonly PSName COMMAND_CONTROL_REPEAT = new PSName("repeat", true);
        static readonly PSName COMMAND_CONTROL_LOOP = new PSName("loop", true);
        static readonly PSName COMMAND_CONTROL_EXIT = new PSName("exit", true);
        static readonly PSName COMMAND_CONTROL_STOP = new PSName("stop", true);
        static readonly PSName COMMAND_CONTROL_STOPPED = new PSName("stopped", true);

        //type operators
        static readonly PSName COMMAND_TYPE_CVX = new PSName("cvx", true);
        /// <summary>
        /// Of these, cvx, executeonly, noaccess, readonly and cvn change flags or copy them onto
        /// new objects. The names type and xcheck only report on an object.
        /// </summary>
        static readonly PSName COMMAND_TYPE_TYPE = new PSName("type", true);
        static readonly PSName COMMAND_TYPE_XCHECK = new PSName("xcheck", true);
        static readonly PSName COMMAND_TYPE_EXECUTEONLY = new PSName("executeonly", true);
        static readonly PSName COMMAND_TYPE_NOACCESS = new PSName("noaccess", true);
        static readonly PSName COMMAND_TYPE_READONLY = new PSName("readonly", true);
        static readonly PSName COMMAND_TYPE_CVI = new PSName("cvi", true);
        static readonly PSName COMMAND_TYPE_CVN = new PSName("cvn", true);
        static readonly PSName COMMAND_TYPE_CVR = new PSName("cvr", true);
        static readonly PSName COMMAND_TYPE_CVS = new PSName("cvs", true);

        //file operators
        static readonly PSName COMMAND_FILE_CLOSEFILE = new PSName("closefile", true);
        /// <summary>
        /// The name closefile is paired with eexec further down. It undoes the dictionary stack and
        /// execution stack pushes that eexec makes.
        /// </summary>
        static readonly PSName COMMAND_FILE_READSTRING = new PSName("readstring", true);
        static readonly PSName COMMAND_FILE_STATUS = new PSName("status", true);
        static readonly PSName COMMAND_FILE_CURRENTFILE = new PSName("currentfile", true);

        //resource operators
        static readonly PSName COMMAND_RESOURCE_FINDRESOURCE = new PSName("findresource", true);
        static readonly PSName COMMAND_RESOURCE_DEFINERESOURCE = new PSName("defineresource", true);
        /// <summary>
        /// A second spelling, difineresource, is registered as its own operator. ExecuteKey handles
        /// it in the same branch as defineresource.
        /// </summary>
        static readonly PSName COMMAND_RESOURCE_DEFINERESOURCE_ALTERNATE = new PSName("difineresource", true);
        static readonly PSName COMMAND_BEGINCMAP = new PSName("begincmap", true);

        //misc
        static readonly PSName COMMAND_MISC_BIND = new PSName("bind", true);

        //matrix
        static readonly PSName COMMAND_MATRIX_MATRIX = new PSName("matrix", true);
        /// <summary>
        /// Matrices are six-element PSArrays laid out as a, b, c, d, tx, ty. That is the order
        /// dtransform reads them in.
        /// </summary>
        static readonly PSName COMMAND_MATRIX_DEFAULTMATRIX = new PSName("defaultmatrix", true);
        static readonly PSName COMMAND_MATRIX_DTRANSFORM = new PSName("dtransform", true);

        //font
        static readonly PSName COMMAND_FONT_DEFINEFONT = new PSName("definefont", true);
        /// <summary>
        /// The names FontDirectory and StandardEncoding are registered as operators, not as plain
        /// values. Executing either one pushes an object held by the interpreter or by the
        /// Encodings support class.
        /// </summary>
        static readonly PSName COMMAND_FONT_FINDFONT = new PSName("findfont", true);
        static readonly PSName COMMAND_FONT_DIRECTORY = new PSName("FontDirectory", true);
        static readonly PSName COMMAND_FONT_STANDARDENCODING = new PSName("StandardEncoding", true);
        static readonly PSName COMMAND_FONT_EEXEC = new PSName("eexec", true);

        private object m_oSyncRoot = new object();

        /// <summary>
        /// All operator entries exist as soon as the object is built, so lookups and ExecuteKey
        /// calls work on a new instance with no further setup.
        /// </summary>
        public SystemDict()
        {
            SetupHash();
        }

        /// <summary>
        /// Each entry maps a name to a new PSOperator that holds this dictionary and a name.
        /// ExecuteKey later reads that name to pick a branch, so the name passed here decides which
        /// branch runs.
        /// </summary>
        private void SetupHash()
        {
            // Stack Commands
            this[COMMAND_STACK_POP] = new PSOperator(this, COMMAND_STACK_POP);
            this[COMMAND_STACK_EXCH] = new PSOperator(this, COMMAND_STACK_EXCH);
            this[COMMAND_STACK_DUP] = new PSOperator(this, COMMAND_STACK_DUP);
            this[COMMAND_STACK_INDEX] = new PSOperator(this, COMMAND_STACK_INDEX);
            this[COMMAND_STACK_ROLL] = new PSOperator(this, COMMAND_STACK_ROLL);
            this[COMMAND_STACK_COUNT] = new PSOperator(this, COMMAND_STACK_COUNT);
            this[COMMAND_STACK_MARK] = new PSOperator(this, COMMAND_STACK_MARK);
            // The key [ is stored with an operator named mark, not [. Executing [ therefore
            // reaches the mark branch through the operator's name, and pushes the same MARK object
            // that ] later searches for.
            this[COMMAND_STACK_MARK_2] = new PSOperator(this, COMMAND_STACK_MARK);
            this[COMMAND_STACK_ARRAY] = new PSOperator(this, COMMAND_STACK_ARRAY);
            this[COMMAND_STACK_CLEARTOMARK] = new PSOperator(this, COMMAND_STACK_CLEARTOMARK);
            this[COMMAND_STACK_COUNTTOMARK] = new PSOperator(this, COMMAND_STACK_COUNTTOMARK);

            //arithmetic operators
            this[COMMAND_ARITHMETIC_ADD] = new PSOperator(this, COMMAND_ARITHMETIC_ADD);
            this[COMMAND_ARITHMETIC_DIV] = new PSOperator(this, COMMAND_ARITHMETIC_DIV);
            this[COMMAND_ARITHMETIC_MUL] = new PSOperator(this, COMMAND_ARITHMETIC_MUL);
            this[COMMAND_ARITHMETIC_SUB] = new PSOperator(this, COMMAND_ARITHMETIC_SUB);
            this[COMMAND_ARITHMETIC_EXP] = new PSOperator(this, COMMAND_ARITHMETIC_EXP);
            this[COMMAND_ARITHMETIC_ABS] = new PSOperator(this, COMMAND_ARITHMETIC_ABS);
            this[COMMAND_ARITHMETIC_NEG] = new PSOperator(this, COMMAND_ARITHMETIC_NEG);
            this[COMMAND_ARITHMETIC_SQRT] = new PSOperator(this, COMMAND_ARITHMETIC_SQRT);

            //array operators
            this[COMMAND_ARRAY_ARRAY] = new PSOperator(this, COMMAND_ARRAY_ARRAY);
            this[COMMAND_ARRAY_LENGTH] = new PSOperator(this, COMMAND_ARRAY_LENGTH);
            this[COMMAND_ARRAY_COPY] = new PSOperator(this, COMMAND_ARRAY_COPY);
            this[COMMAND_ARRAY_FORALL] = new PSOperator(this, COMMAND_ARRAY_FORALL);

            //dictionary operators
            this[COMMAND_DICTIONARY_DICT] = new PSOperator(this, COMMAND_DICTIONARY_DICT);
            this[COMMAND_DICTIONARY_MAXLENGTH] = new PSOperator(this, COMMAND_DICTIONARY_MAXLENGTH);
            this[COMMAND_DICTIONARY_BEGIN] = new PSOperator(this, COMMAND_DICTIONARY_BEGIN);
            this[COMMAND_DICTIONARY_END] = new PSOperator(this, COMMAND_DICTIONARY_END);
            this[COMMAND_DICTIONARY_BEGIN_MARK] = new PSOperator(this, COMMAND_DICTIONARY_BEGIN_MARK);
            this[COMMAND_DICTIONARY_END_MARK] = new PSOperator(this, COMMAND_DICTIONARY_END_MARK);
            this[COMMAND_DICTIONARY_LOAD] = new PSOperator(this, COMMAND_DICTIONARY_LOAD);
            this[COMMAND_DICTIONARY_GET] = new PSOperator(this, COMMAND_DICTIONARY_GET);
            this[COMMAND_DICTIONARY_PUT] = new PSOperator(this, COMMAND_DICTIONARY_PUT);
            this[COMMAND_DICTIONARY_DEF] = new PSOperator(this, COMMAND_DICTIONARY_DEF);
            this[COMMAND_DICTIONARY_KNOWN] = new PSOperator(this, COMMAND_DICTIONARY_KNOWN);
            this[COMMAND_DICTIONARY_WHERE] = new PSOperator(this, COMMAND_DICTIONARY_WHERE);
            this[COMMAND_DICTIONARY_CURRENTDICT] = new PSOperator(this, COMMAND_DICTIONARY_CURRENTDICT);
            this[COMMAND_DICTIONARY_SYSTEMDICT] = new PSOperator(this, COMMAND_DICTIONARY_SYSTEMDICT);
            this[COMMAND_DICTIONARY_USERDICT] = new PSOperator(this, COMMAND_DICTIONARY_USERDICT);

            //string operators
            this[COMMAND_STRING_STRING] = new PSOperator(this, COMMAND_STRING_STRING);
            this[COMMAND_STRING_GETINTERVAL] = new PSOperator(this, COMMAND_STRING_GETINTERVAL);
            this[COMMAND_STRING_PUTINTERVAL] = new PSOperator(this, COMMAND_STRING_PUTINTERVAL);
            this[COMMAND_STRING_SEARCH] = new PSOperator(this, COMMAND_STRING_SEARCH);

            //boolean operators
            this[COMMAND_BOOLEAN_EQ] = new PSOperator(this, COMMAND_BOOLEAN_EQ);
            this[COMMAND_BOOLEAN_LT] = new PSOperator(this, COMMAND_BOOLEAN_LT);
            this[COMMAND_BOOLEAN_LE] = new PSOperator(this, COMMAND_BOOLEAN_LE);
            this[COMMAND_BOOLEAN_NE] = new PSOperator(this, COMMAND_BOOLEAN_NE);
            this[COMMAND_BOOLEAN_GT] = new PSOperator(this, COMMAND_BOOLEAN_GT);
            this[COMMAND_BOOLEAN_GE] = new PSOperator(this, COMMAND_BOOLEAN_GE);
            this[COMMAND_BOOLEAN_NOT] = new PSOperator(this, COMMAND_BOOLEAN_NOT);
            this[COMMAND_BOOLEAN_OR] = new PSOperator(this, COMMAND_BOOLEAN_OR);
            this[COMMAND_BOOLEAN_AND] = new PSOperator(this, COMMAND_BOOLEAN_AND);
            this[COMMAND_BOOLEAN_TRUE] = new PSOperator(this, COMMAND_BOOLEAN_TRUE);
            this[COMMAND_BOOLEAN_FALSE] = new PSOperator(this, COMMAND_BOOLEAN_FALSE);

            //control operators
            this[COMMAND_CONTROL_EXEC] = new PSOperator(this, COMMAND_CONTROL_EXEC);
            this[COMMAND_CONTROL_IF] = new PSOperator(this, COMMAND_CONTROL_IF);
            this[COMMAND_CONTROL_IFELSE] = new PSOperator(this, COMMAND_CONTROL_IFELSE);
            this[COMMAND_CONTROL_FOR] = new PSOperator(this, COMMAND_CONTROL_FOR);
            this[COMMAND_CONTROL_REPEAT] = new PSOperator(this, COMMAND_CONTROL_REPEAT);
            this[COMMAND_CONTROL_LOOP] = new PSOperator(this, COMMAND_CONTROL_LOOP);
            this[COMMAND_CONTROL_EXIT] = new PSOperator(this, COMMAND_CONTROL_EXIT);
            this[COMMAND_CONTROL_STOP] = new PSOperator(this, COMMAND_CONTROL_STOP);
            this[COMMAND_CONTROL_STOPPED] = new PSOperator(this, COMMAND_CONTROL_STOPPED);

            //type operators
            this[COMMAND_TYPE_CVX] = new PSOperator(this, COMMAND_TYPE_CVX);
            this[COMMAND_TYPE_TYPE] = new PSOperator(this, COMMAND_TYPE_TYPE);
            this[COMMAND_TYPE_XCHECK] = new PSOperator(this, COMMAND_TYPE_XCHECK);
            this[COMMAND_TYPE_EXECUTEONLY] = new PSOperator(this, COMMAND_TYPE_EXECUTEONLY);
            this[COMMAND_TYPE_NOACCESS] = new PSOperator(this, COMMAND_TYPE_NOACCESS);
            this[COMMAND_TYPE_READONLY] = new PSOperator(this, COMMAND_TYPE_READONLY);
            this[COMMAND_TYPE_CVI] = new PSOperator(this, COMMAND_TYPE_CVI);
            this[COMMAND_TYPE_CVN] = new PSOperator(this, COMMAND_TYPE_CVN);
            this[COMMAND_TYPE_CVR] = new PSOperator(this, COMMAND_TYPE_CVR);
            this[COMMAND_TYPE_CVS] = new PSOperator(this, COMMAND_TYPE_CVS);

            //file operators
            this[COMMAND_FILE_CLOSEFILE] = new PSOperator(this, COMMAND_FILE_CLOSEFILE);
            this[COMMAND_FILE_READSTRING] = new PSOperator(this, COMMAND_FILE_READSTRING);
            this[COMMAND_FILE_STATUS] = new PSOperator(this, COMMAND_FILE_STATUS);
            this[COMMAND_FILE_CURRENTFILE] = new PSOperator(this, COMMAND_FILE_CURRENTFILE);

            //resource operators
            this[COMMAND_RESOURCE_FINDRESOURCE] = new PSOperator(this, COMMAND_RESOURCE_FINDRESOURCE);
            this[COMMAND_RESOURCE_DEFINERESOURCE] = new PSOperator(this, COMMAND_RESOURCE_DEFINERESOURCE);
            this[COMMAND_RESOURCE_DEFINERESOURCE_ALTERNATE] = new PSOperator(this, COMMAND_RESOURCE_DEFINERESOURCE_ALTERNATE);
            this[COMMAND_BEGINCMAP] = new PSOperator(this, COMMAND_BEGINCMAP);

            //misc
            this[COMMAND_MISC_BIND] = new PSOperator(this, COMMAND_MISC_BIND);

            //matrix operators
            this[COMMAND_MATRIX_MATRIX] = new PSOperator(this, COMMAND_MATRIX_MATRIX);
            this[COMMAND_MATRIX_DEFAULTMATRIX] = new PSOperator(this, COMMAND_MATRIX_DEFAULTMATRIX);
            this[COMMAND_MATRIX_DTRANSFORM] = new PSOperator(this, COMMAND_MATRIX_DTRANSFORM);

            //font operators
            this[COMMAND_FONT_DEFINEFONT] = new PSOperator(this, COMMAND_FONT_DEFINEFONT);
            this[COMMAND_FONT_FINDFONT] = new PSOperator(this, COMMAND_FONT_FINDFONT);
            this[COMMAND_FONT_DIRECTORY] = new PSOperator(this, COMMAND_FONT_DIRECTORY);
            this[COMMAND_FONT_STANDARDENCODING] = new PSOperator(this, COMMAND_FONT_STANDARDENCODING);
            this[COMMAND_FONT_EEXEC] = new PSOperator(this, COMMAND_FONT_EEXEC);
        }

        /// <summary>
        /// Runs the operator stored under pKey. If the key is missing or its value is not a
        /// PSOperator, nothing is executed and None is returned.
        /// </summary>
        public override PSObject.ExecuteReturnEnum ExecuteKey(PSInterpreter pInterpreter, PSName pKey)
        {
                // The as cast turns a missing entry or a non-operator value into null, so both
                // cases fall through to the None return instead of throwing.
                PSOperator oCommand = this[pKey] as PSOperator;
                if (oCommand != null)
                {
                    return ExecuteKey(pInterpreter, oCommand);
                }
            

            // None means normal completion. Callers cannot tell an unknown key apart from an
            // operator that ran and did not signal exit or stop.
            return PSObject.ExecuteReturnEnum.None;
        }

        /// <summary>
        /// Runs one operator against the interpreter's stacks and returns None, Exit or Stop. Only
        /// exit, stop, exec, if, ifelse and the looping branches can return anything other than
        /// None. Each branch pops its own arguments, so any stack underflow or wrong cast comes
        /// from the stack or cast calls inside that branch.
        /// </summary>
        public PSObject.ExecuteReturnEnum ExecuteKey(PSInterpreter pInterpreter, PSOperator pOperator)
        {
            PSName nmName = pOperator.Name;
            PSObject.ExecuteReturnEnum retVal = PSObject.ExecuteReturnEnum.None;
            // The operator's name must be a key of this dictionary. An operator whose name is not
            // registered here does nothing, and the method returns None.
            if (this.ContainsKey(nmName))
            {
                #region Operators
                #region Stack Operators

                // Branches are tested in order with reference or overloaded equality on the static
                // names. The first match wins, and exactly one branch runs for a given name.
                if (nmName == COMMAND_STACK_POP)
                {
                    pInterpreter.OperandStack.Pop();
                }
                else if (nmName == COMMAND_STACK_EXCH)
                {
                    // The top element is popped first, so pushing oFirst back before oSecond
                    // leaves the two in swapped order. For example, 1 2 exch gives 2 1.
                    PSObject oFirst = pInterpreter.OperandStack.Pop();
                    PSObject oSecond = pInterpreter.OperandStack.Pop();

                    pInterpreter.OperandStack.Push(oFirst);
                    pInterpreter.OperandStack.Push(oSecond);
                }
                else if (nmName == COMMAND_STACK_DUP)
                {
                    PSObject oFirst = pInterpreter.OperandStack.Pop();
                    pInterpreter.OperandStack.Push(oFirst);
                    pInterpreter.OperandStack.Push(oFirst);
                }
                else if (nmName == COMMAND_STACK_INDEX)
                {
                    // Copies the element nIndex places below the top. For example, with a b c d on
                    // the stack, 1 index pushes c, giving a b c d c. An index of 0 behaves like
                    // dup.
                    PSObject oIndex = pInterpreter.OperandStack.Pop();
                    if (oIndex is PSNumber)
                    {
                        int nIndex = (oIndex as PSNumber).ValueInt;
                        Stack<PSObject> stackTemp = new Stack<PSObject>();
                        PSObject oRead = null;
                        // Pops nIndex + 1 elements, so the last one popped, held in oRead, is the
                        // element being copied.
                        for (int i = 0; i < nIndex + 1; i++)
                        {
                            oRead = pInterpreter.OperandStack.Pop();
                            stackTemp.Push(oRead);
                        }

                        // Enumerating a Stack<T> yields its most recently pushed item first. That
                        // is the deepest element popped from the operand stack, so pushing in this
                        // order restores the original layout.
                        foreach (PSObject oObj in stackTemp)
                        {
                            pInterpreter.OperandStack.Push(oObj);
                        }

                        // After the operand stack has been restored, the copied element goes on
                        // top.
                        pInterpreter.OperandStack.Push(oRead);
                    }
                    else
                    {
                        throw new Exception("index Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_STACK_ROLL)
                {
                    // The shift amount sits on top and the count of elements to rotate sits
                    // beneath it. Both are cast with as and read through ValueInt.
                    PSNumber nmDirection = pInterpreter.OperandStack.Pop() as PSNumber;
                    PSNumber nmCount = pInterpreter.OperandStack.Pop() as PSNumber;

                    int nCount = nmCount.ValueInt;
                    int nDirection = nmDirection.ValueInt;

                    // Received count number of elements
                    PSObject[] rgoReceived = new PSObject[nCount];
                    // Fills the array from the end backwards, so index 0 holds the deepest of the
                    // rotated elements and index nCount - 1 holds the former top.
                    for (int i = nCount - 1; i >= 0; i--)
                    {
                        rgoReceived[i] = pInterpreter.OperandStack.Pop();
                    }

                    PSObject[] rgoProcessed = new PSObject[nCount];

                    // A shift of zero reuses the received array as it is, and the elements are
                    // pushed back in their original order.
                    if (nDirection == 0)
                    {
                        //Do nothing
                        rgoProcessed = rgoReceived;
                    }
                    else
                    {
                        // Should have been done with modulo operator, but doesn't seem to be working with minus values
                        for (int i = 0; i < nCount; i++)
                        {
                            // Element i moves to position (i + shift) mod count. For a b c with 3
                            // 1 roll: a goes to 1, b to 2 and c to 0, giving c a b. Negative
                            // shifts rotate the other way.
                            int n = i + nDirection;
                            while (n < 0)
                            {
                                n = n + nCount;
                            }

                            // Adding nCount until n is non-negative keeps the % operand positive.
                            // For example, with count 3 and shift -1, element 0 gives n = -1, then
                            // 2, so a b c becomes b c a.
                            rgoProcessed[n % nCount] = rgoReceived[i];
                        }
                    }

                    for (int i = 0; i < nCount; i++)
                    {
                        pInterpreter.OperandStack.Push(rgoProcessed[i]);
                    }
                }
                else if (nmName == COMMAND_STACK_COUNT)
                {
                    // Counts the stack before the result is pushed, so the new number does not
                    // include itself.
                    int nCount = pInterpreter.OperandStack.Count;
                    pInterpreter.OperandStack.Push(new PSNumber(nCount));
                }
                else if (nmName == COMMAND_STACK_MARK || nmName == COMMAND_STACK_MARK_2)
                {
                    pInterpreter.OperandStack.Push(PSObject.MARK);
                }
                else if (nmName == COMMAND_STACK_ARRAY)
                {
                    // Builds the array from everything above the nearest MARK. The starting size
                    // of 20 does not limit how many elements it can hold, since elements are added
                    // one at a time.
                    PSArray oPSArray = new PSArray(20);
                    PSObject oPop = null;
                    while (oPop != PSObject.MARK)
                    {
                        oPop = pInterpreter.OperandStack.Pop();
                        if (oPop != PSObject.MARK)
                        {
                            // Elements come off the stack top-first, so inserting each at the
                            // front keeps their original order. For example, [ 1 2 3 ] produces
                            // the array 1 2 3.
                            oPSArray.AddFront(oPop);
                        }
                    }
                    pInterpreter.OperandStack.Push(oPSArray);
                }
                else if (nmName == COMMAND_STACK_CLEARTOMARK)
                {
                    // Seeding oPop with null makes the first test pass. The loop then pops on each
                    // step until the popped object is MARK, so the mark itself is removed as well.
                    for (PSObject oPop = null; oPop != PSObject.MARK; oPop = pInterpreter.OperandStack.Pop())
                    {
                    }
                }
                else if (nmName == COMMAND_STACK_COUNTTOMARK)
                {
                    // Pops down to and including the MARK so the elements can be counted, then
                    // pushes them all back, the mark included.
                    List<PSObject> oList = new List<PSObject>();
                    PSObject oPop = null;
                    while (oPop != PSObject.MARK)
                    {
                        oPop = pInterpreter.OperandStack.Pop();
                        oList.Add(oPop);
                    }

                    for (int i = oList.Count - 1; i >= 0; i--)
                    {
                        pInterpreter.OperandStack.Push(oList[i]);
                    }

                    // The list includes the mark, so one is subtracted. For example, mark a b
                    // counttomark leaves mark a b 2.
                    pInterpreter.OperandStack.Push(new PSNumber(oList.Count - 1));
                }

                #endregion Stack Operators
                #region Arthimetic Operators

                else if (nmName == COMMAND_ARITHMETIC_ADD)
                {
                    // The top operand is nmFirst, the right-hand side, and the lower one is
                    // nmSecond. If either is not a PSNumber, both have already been popped when
                    // the exception is thrown.
                    PSNumber nmFirst = pInterpreter.OperandStack.Pop() as PSNumber;
                    PSNumber nmSecond = pInterpreter.OperandStack.Pop() as PSNumber;
                    if (nmFirst != null && nmSecond != null)
                    {
                        // The sum is computed as a double whether the operands are integers or
                        // reals. The result's integer flag is left to the PSNumber(double)
                        // constructor.
                        double dSum = nmSecond.ValueDouble + nmFirst.ValueDouble;
                        pInterpreter.OperandStack.Push(new PSNumber(dSum));
                    }
                    else
                    {
                        throw new Exception("add Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARITHMETIC_DIV)
                {
                    PSNumber nmFirst = pInterpreter.OperandStack.Pop() as PSNumber;
                    PSNumber nmSecond = pInterpreter.OperandStack.Pop() as PSNumber;
                    if (nmFirst != null && nmSecond != null)
                    {
                        // Divides the lower operand by the top one. For example, 7 2 div gives
                        // 3.5. A zero divisor does not throw in double arithmetic; it yields
                        // infinity or NaN.
                        double dSum = nmSecond.ValueDouble / nmFirst.ValueDouble;
                        pInterpreter.OperandStack.Push(new PSNumber(dSum));
                    }
                    else
                    {
                        throw new Exception("div Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARITHMETIC_MUL)
                {
                    PSNumber nmFirst = pInterpreter.OperandStack.Pop() as PSNumber;
                    PSNumber nmSecond = pInterpreter.OperandStack.Pop() as PSNumber;
                    if (nmFirst != null && nmSecond != null)
                    {
                        double dSum = nmSecond.ValueDouble * nmFirst.ValueDouble;
                        pInterpreter.OperandStack.Push(new PSNumber(dSum));
                    }
                    else
                    {
                        throw new Exception("mul Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARITHMETIC_SUB)
                {
                    PSNumber nmFirst = pInterpreter.OperandStack.Pop() as PSNumber;
                    PSNumber nmSecond = pInterpreter.OperandStack.Pop() as PSNumber;
                    if (nmFirst != null && nmSecond != null)
                    {
                        // Subtracts the top operand from the lower one. For example, 5 3 sub gives
                        // 2.
                        double dSum = nmSecond.ValueDouble - nmFirst.ValueDouble;
                        pInterpreter.OperandStack.Push(new PSNumber(dSum));
                    }
                    else
                    {
                        throw new Exception("sub Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARITHMETIC_EXP)
                {
                    PSNumber nmFirst = pInterpreter.OperandStack.Pop() as PSNumber;
                    PSNumber nmSecond = pInterpreter.OperandStack.Pop() as PSNumber;
                    if (nmFirst != null && nmSecond != null)
                    {
                        // The lower operand is the base and the top operand is the exponent. For
                        // example, 2 3 exp gives 8.
                        pInterpreter.OperandStack.Push(new PSNumber(Math.Pow(nmSecond.ValueDouble, nmFirst.ValueDouble)));
                    }
                    else
                    {
                        throw new Exception("exp Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARITHMETIC_ABS)
                {
                    PSNumber nmFirst = pInterpreter.OperandStack.Pop() as PSNumber;
                    if (nmFirst != null)
                    {
                        PSNumber psAbs = new PSNumber(Math.Abs(nmFirst.ValueDouble));
                        // The integer flag is copied from the input, so the absolute value of an
                        // integer stays an integer.
                        psAbs.IsInteger = nmFirst.IsInteger;
                        pInterpreter.OperandStack.Push(psAbs);
                    }
                    else
                    {
                        throw new Exception("sub Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARITHMETIC_NEG)
                {
                    PSNumber nmFirst = pInterpreter.OperandStack.Pop() as PSNumber;
                    if (nmFirst != null)
                    {
                        PSNumber psNeg = new PSNumber(-nmFirst.ValueDouble);
                        // Negating Int32.MinValue has no positive Int32 counterpart, so that one
                        // case is marked as a real. Every other input keeps its integer flag.
                        if (nmFirst.IsInteger && nmFirst.ValueInt == Int32.MinValue)
                        {
                            // -Int.MinValue cannot be represented by an Int32. So we represent it as a Real.
                            psNeg.IsInteger = false;
                        }
                        else
                        {
                            psNeg.IsInteger = nmFirst.IsInteger;
                        }
                        pInterpreter.OperandStack.Push(psNeg);
                    }
                    else
                    {
                        throw new Exception("neg Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARITHMETIC_SQRT)
                {
                    PSNumber nmFirst = pInterpreter.OperandStack.Pop() as PSNumber;
                    if (nmFirst != null)
                    {
                        // Math.Sqrt returns NaN for a negative input, so no exception is raised
                        // here for that case.
                        double dSqrt = System.Math.Sqrt(nmFirst.ValueDouble);
                        PSNumber psSqrt = new PSNumber(dSqrt);
                        pInterpreter.OperandStack.Push(psSqrt);
                    }
                    else
                    {
                        throw new Exception("sqrt Command Invalid Arguments");
                    }
                }

                #endregion Arthimetic Operators
                #region Array Operators

                else if (nmName == COMMAND_ARRAY_ARRAY)
                {
                    PSNumber nmFirst = pInterpreter.OperandStack.Pop() as PSNumber;
                    if (nmFirst != null)
                    {
                        // Creates an array of nCount PSNull entries, so indices 0 to nCount-1 can
                        // be read or put at once. A count of zero gives an empty array.
                        int nCount = nmFirst.ValueInt;
                        PSArray oPSArray = new PSArray(nCount);
                        for (int i = 0; i < nCount; i++)
                        {
                            oPSArray.Add(new PSNull());
                        }
                        pInterpreter.OperandStack.Push(oPSArray);
                    }
                    else
                    {
                        throw new Exception("array Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARRAY_LENGTH)
                {
                    // Uses the element count for arrays and dictionaries, the Length for strings,
                    // and the name's Length for names. Any other type throws after the operand has
                    // already been popped.
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    if (oTop is PSArray)
                    {
                        pInterpreter.OperandStack.Push(new PSNumber((oTop as PSArray).Count));
                    }
                    else if (oTop is PSDictionary)
                    {
                        pInterpreter.OperandStack.Push(new PSNumber((oTop as PSDictionary).Count));
                    }
                    else if (oTop is PSString)
                    {
                        pInterpreter.OperandStack.Push(new PSNumber((oTop as PSString).Length));
                    }
                    else if (oTop is PSName)
                    {
                        pInterpreter.OperandStack.Push(new PSNumber((oTop as PSName).Length));
                    }
                    else
                    {
                        throw new Exception("length Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARRAY_COPY)
                {
                    // The top object picks the form. A number duplicates the top n stack entries,
                    // an array copies between two arrays, and dictionaries and strings throw
                    // NotImplementedException.
                    PSObject oSourceSrc = pInterpreter.OperandStack.Pop();
                    if (oSourceSrc is PSNumber)
                    {
                        int nSrc = (oSourceSrc as PSNumber).ValueInt;
                        if (nSrc > -1)
                        {

                            #region [cn0 cn1 .... cnN dest]
                            List<PSObject> oList = new List<PSObject>();
                            // Pops n entries top-first, then pushes the list back twice in
                            // reverse. For example, a b c 2 copy gives a b c b c, and a count of
                            // zero changes nothing.
                            for (int i = 0; i < nSrc; i++)
                            {
                                oList.Add(pInterpreter.OperandStack.Pop());
                            }
                            for (int i = nSrc - 1; i >= 0; i--)
                            {
                                pInterpreter.OperandStack.Push(oList[i]);
                            }
                            // The second pass pushes the same object references again, so both
                            // copies on the stack refer to the same objects.
                            for (int i = nSrc - 1; i >= 0; i--)
                            {
                                pInterpreter.OperandStack.Push(oList[i]);
                            }
                            #endregion
                        }
                        else
                        {
                            throw new Exception("copy command negative count");
                        }

                    }
                    else if (oSourceSrc is PSArray)
                    {
                        // The top array is the one written to, and the array beneath it supplies
                        // the elements. The lower array must be an array, or an exception is
                        // thrown.
                        PSArray oPSSource = oSourceSrc as PSArray;
                        PSArray oPSDest = pInterpreter.OperandStack.Pop() as PSArray;
                        if (oPSDest == null)
                        {
                            throw new Exception("copy Command Invalid Arguments");
                        }

                        PSArray oPSResult = new PSArray(oPSDest.Count);

                        // Writes the first Count elements of the lower array into the same slots
                        // of the top array. It pushes a new array holding those same elements, not
                        // the top array itself.
                        for (int i = 0; i < oPSDest.Count; i++)
                        {
                            oPSSource[i] = oPSDest[i];
                            oPSResult.Add(oPSDest[i]);
                        }

                        pInterpreter.OperandStack.Push(oPSResult);
                    }
                    else if (oSourceSrc is PSDictionary)
                    {
                        throw new NotImplementedException("copy command dictionary argument");
                    }
                    else if (oSourceSrc is PSString)
                    {
                        throw new NotImplementedException("copy command string argument");
                    }
                    else
                    {
                        throw new Exception("copy Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_ARRAY_FORALL)
                {
                    // The procedure is on top and the container beneath it. Both are popped before
                    // any type check, so invalid arguments are consumed before the exception.
                    PSObject oProc = pInterpreter.OperandStack.Pop();
                    PSObject oArray = pInterpreter.OperandStack.Pop();

                    if (oProc is PSProcedure)
                    {
                        PSProcedure psProc = oProc as PSProcedure;

                        if (oArray is PSArray)
                        {
                            PSArray psArray = oArray as PSArray;
                            for (int i = 0; i < psArray.Count; i++)
                            {
                                pInterpreter.OperandStack.Push(psArray[i]);
                                // Each element is pushed before the procedure runs. Any result
                                // other than None ends the loop, and only Stop is passed up, so an
                                // exit inside the procedure just ends forall.
                                PSObject.ExecuteReturnEnum esResult = psProc.Execute(pInterpreter, false);
                                if (esResult != PSObject.ExecuteReturnEnum.None)
                                {
                                    if (esResult == PSObject.ExecuteReturnEnum.Stop)
                                    {
                                        retVal = esResult;
                                    }
                                    break;
                                }
                            }
                        }
                        else if (oArray is PSDictionary)
                        {
                            PSDictionary psDictionary = oArray as PSDictionary;
                            // The key list is taken once before the loop. The ContainsKey test
                            // skips any key that is no longer in the dictionary by the time its
                            // turn comes.
                            List<PSObject> rgoKeys = psDictionary.Keys;
                            foreach (PSObject psKey in rgoKeys)
                            {
                                // For each remaining key, the key and then its value are pushed,
                                // so the procedure finds the value on top. Stop and Exit are
                                // handled the same way as in the array branch.
                                if (psDictionary.ContainsKey(psKey))
                                {
                                    pInterpreter.OperandStack.Push(psKey);
                                    pInterpreter.OperandStack.Push(psDictionary[psKey]);
                                    PSObject.ExecuteReturnEnum esResult = psProc.Execute(pInterpreter, false);
                                    if (esResult != PSObject.ExecuteReturnEnum.None)
                                    {
                                        if (esResult == PSObject.ExecuteReturnEnum.Stop)
                                        {
                                            retVal = esResult;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new Exception("forall Command Invalid Arguments");
                        }
                    }
                    else
                    {
                        throw new Exception("forall Command Invalid Arguments");
                    }
                }

                #endregion Array Operators
                #region Dictionary Operators

                else if (nmName == COMMAND_DICTIONARY_DICT)
                {
                    // A literal name such as /10 is accepted as the size and converted through the
                    // PSNumber(string) constructor before the number check.
                    PSObject oSizeObject = pInterpreter.OperandStack.Pop();
                    if (oSizeObject is PSName)
                    {
                        // The size may arrive as a literal name.
                        oSizeObject = new PSNumber((oSizeObject as PSName).Name);
                    }
                    if (oSizeObject is PSNumber)
                    {
                        // The requested size is passed as the new dictionary's starting capacity.
                        // It is the value maxlength later reports through Capcity.
                        PSDictionary psResult = new PSDictionary((oSizeObject as PSNumber).ValueInt);
                        pInterpreter.OperandStack.Push(psResult);
                    }
                    else
                    {
                        throw new Exception("dict Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_DICTIONARY_MAXLENGTH)
                {
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    if (oTop is PSDictionary)
                    {
                        // Reports the capacity, not the number of entries, so it can differ from
                        // length for the same dictionary.
                        pInterpreter.OperandStack.Push(new PSNumber((oTop as PSDictionary).Capcity));
                    }
                    else
                    {
                        throw new Exception("begin Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_DICTIONARY_BEGIN)
                {
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    if (oTop is PSDictionary)
                    {
                        // The popped dictionary becomes the new top of the dictionary stack, so
                        // later def and name lookups see it first until end pops it.
                        pInterpreter.DictionaryStack.Push(oTop as PSDictionary);
                    }
                    else
                    {
                        throw new Exception("begin Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_DICTIONARY_END)
                {
                    // Pops whatever dictionary is on top, with no check that it was pushed by
                    // begin.
                    pInterpreter.DictionaryStack.Pop();
                }
                else if (nmName == COMMAND_DICTIONARY_BEGIN_MARK)
                {
                    // Uses a marker distinct from MARK, so a [ mark inside << >> is not taken as
                    // the end of the dictionary.
                    pInterpreter.OperandStack.Push(PSObject.MARK_DICTIONARY);
                }
                else if (nmName == COMMAND_DICTIONARY_END_MARK)
                {
                    PSDictionary psDictResult = new PSDictionary(20);
                    PSObject oValue = null;
                    PSObject oKey = null;
                    while (true)
                    {
                        // Pairs are read value first, then key, working down from the top. For
                        // example, << /a 1 /b 2 >> pops 2 and /b, then 1 and /a, then reaches the
                        // marker.
                        oValue = pInterpreter.OperandStack.Pop();
                        if (oValue == PSObject.MARK_DICTIONARY)
                        {
                            break;
                        }
                        oKey = pInterpreter.OperandStack.Pop();
                        if (oKey is PSName)
                        {
                            // Name keys are stored under their plain string Name. Keys of other
                            // types are stored as the objects themselves through the object
                            // indexer.
                            psDictResult[(oKey as PSName).Name] = oValue;
                        }
                        else
                        {
                            psDictResult[oKey] = oValue;
                        }
                    }
                    pInterpreter.OperandStack.Push(psDictResult);
                }
                else if (nmName == COMMAND_DICTIONARY_LOAD)
                {
                    PSName psName = pInterpreter.OperandStack.Pop() as PSName;
                    if (psName != null)
                    {
                        // Searches the dictionary stack for the name. A null result means no
                        // dictionary holds it, and an exception is thrown.
                        PSObject psReturn = pInterpreter.DictionaryStack.Load(psName);
                        if (psReturn != null)
                        {
                            pInterpreter.OperandStack.Push(psReturn);
                        }
                        else
                        {
                            throw new Exception("load Command Failed");
                        }
                    }
                    else
                    {
                        throw new Exception("load Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_DICTIONARY_GET)
                {
                    PSObject oKey = pInterpreter.OperandStack.Pop();
                    PSObject oTargetDict = pInterpreter.OperandStack.Pop();
                    // The key is on top and the container beneath it. A name key reads from a
                    // dictionary, and a number key reads from an array. A missing dictionary entry
                    // yields a new PSNull instead of an error.
                    if (oKey is PSName && oTargetDict is PSDictionary)
                    {
                        PSName psNameKey = oKey as PSName;
                        PSDictionary psDictTarget = oTargetDict as PSDictionary;

                        PSObject psResult = psDictTarget[psNameKey];
                        if (psResult == null)
                        {
                            psResult = new PSNull();
                        }

                        pInterpreter.OperandStack.Push(psResult);
                    }
                    else if (oKey is PSNumber && oTargetDict is PSArray)
                    {
                        int nIndex = (oKey as PSNumber).ValueInt;
                        PSArray psArray = oTargetDict as PSArray;
                        // This branch pushes through pInterpreter.Push, not OperandStack.Push as
                        // the dictionary branch does.
                        pInterpreter.Push(psArray[nIndex]);
                    }
                    else
                    {
                        throw new Exception("get Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_DICTIONARY_PUT)
                {
                    // Pops the value, the key and the container in that order, so the source order
                    // is container key value put. Nothing is pushed back afterwards.
                    PSObject oValue = pInterpreter.OperandStack.Pop();
                    PSObject oKey = pInterpreter.OperandStack.Pop();
                    PSObject oContainer = pInterpreter.OperandStack.Pop();
                    if (oKey is PSName && oContainer is PSDictionary)
                    {
                        PSDictionary psDict = oContainer as PSDictionary;
                        PSName psKey = oKey as PSName;
                        psDict[psKey] = oValue;
                    }
                    else if (oKey is PSNumber && oContainer is PSArray)
                    {
                        PSArray psArray = oContainer as PSArray;
                        PSNumber psIndex = oKey as PSNumber;
                        psArray[psIndex.ValueInt] = oValue;
                    }
                    else if (oKey is PSNumber && oContainer is PSProcedure)
                    {
                        PSProcedure psArray = oContainer as PSProcedure;
                        PSNumber psIndex = oKey as PSNumber;

                        psArray[psIndex.ValueInt] = oValue;
                    }
                    else if (oKey is PSNumber && oContainer is PSString && oValue is PSNumber)
                    {
                        PSString psString = oContainer as PSString;
                        PSNumber psIndex = oKey as PSNumber;
                        int nValue = (oValue as PSNumber).ValueInt;
                        // For strings the value is an integer character code, stored as a char.
                        // For example, a string, 0 and 65 put stores A at index 0.
                        psString[psIndex.ValueInt] = (char)nValue;
                    }
                    else
                    {
                        throw new Exception("put Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_DICTIONARY_DEF)
                {
                    // Runs unless the interpreter is in CMap mode and the operand stack is empty.
                    // In that case def does nothing, and no pop is attempted.
                    if (pInterpreter.OperandStack.Count > 0 || !pInterpreter.CMap)
                    {
                        PSObject oValue = pInterpreter.OperandStack.Pop();
                        PSObject oKey = pInterpreter.OperandStack.Pop();

                        if (oKey is PSName)
                        {
                            // The value is stored through the dictionary stack's indexer, not into
                            // a dictionary popped from the operand stack. Only name keys are
                            // accepted.
                            pInterpreter.DictionaryStack[(oKey as PSName)] = oValue;
                        }
                        else
                        {
                            throw new Exception("def Command Invalid Arguments");
                        }
                    }
                }
                else if (nmName == COMMAND_DICTIONARY_KNOWN)
                {
                    PSObject oKey = pInterpreter.OperandStack.Pop();
                    PSObject oDict = pInterpreter.OperandStack.Pop();
                    if (oKey is PSName && oDict is PSDictionary)
                    {
                        // Only name keys are accepted. The result is pushed as a new PSBool, and
                        // the dictionary and key operands are consumed.
                        PSBool psBool = new PSBool((oDict as PSDictionary).ContainsKey(oKey as PSName));
                        pInterpreter.OperandStack.Push(psBool);
                    }
                    else
                    {
                        throw new Exception("known Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_DICTIONARY_WHERE)
                {
                    PSObject oKey = pInterpreter.OperandStack.Pop();
                    if (oKey is PSName)
                    {
                        // On success the dictionary is pushed before true, so the boolean is on
                        // top. On failure only false is pushed, so callers see either one or two
                        // results.
                        PSDictionary oResultDict = pInterpreter.DictionaryStack.Where(oKey as PSName);
                        if (oResultDict != null)
                        {
                            pInterpreter.OperandStack.Push(oResultDict);
                            pInterpreter.OperandStack.Push(new PSBool(true));
                        }
                        else
                        {
                            pInterpreter.OperandStack.Push(new PSBool(false));
                        }
                    }
                    else
                    {
                        throw new Exception("where Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_DICTIONARY_CURRENTDICT)
                {
                    // Pushes the current top of the dictionary stack without removing it. This is
                    // the same dictionary that def writes into.
                    pInterpreter.OperandStack.Push(pInterpreter.DictionaryStack.CurrentDict);
                }
                else if (nmName == COMMAND_DICTIONARY_SYSTEMDICT)
                {
                    pInterpreter.OperandStack.Push(pInterpreter.DictionaryStack.SystemDict);
                }
                else if (nmName == COMMAND_DICTIONARY_USERDICT)
                {
                    pInterpreter.OperandStack.Push(pInterpreter.DictionaryStack.UserDict);
                }

                #endregion Dictionary Operators
                #region String Operators

                else if (nmName == COMMAND_STRING_STRING)
                {
                    PSObject oSize = pInterpreter.OperandStack.Pop();
                    if (oSize is PSNumber)
                    {
                        int nCount = (oSize as PSNumber).ValueInt;
                        // The requested length is passed straight to the PSString constructor. Its
                        // initial contents are decided by that constructor.
                        PSString psResult = new PSString(nCount);
                        pInterpreter.OperandStack.Push(psResult);
                    }
                    else
                    {
                        throw new Exception("string Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_STRING_GETINTERVAL)
                {
                    // Pops the count, then the start index, then the container, so the source
                    // order is container index count getinterval.
                    PSNumber nmCount = pInterpreter.OperandStack.Pop() as PSNumber;
                    PSNumber nmIndex = pInterpreter.OperandStack.Pop() as PSNumber;
                    PSObject psString = pInterpreter.OperandStack.Pop() as PSObject;
                    if (nmCount != null && nmIndex != null && psString != null)
                    {
                        int nCount = nmCount.ValueInt;
                        int nIndex = nmIndex.ValueInt;
                        if (psString is PSString)
                        {
                            PSString psOriginal = psString as PSString;
                            PSString psResult = new PSString(nCount);
                            // Copies positions index to index+count-1 into a new object. For
                            // example, (hello) 1 3 getinterval gives (ell). The original string or
                            // array is left unchanged.
                            for (int i = nIndex; i < nCount + nIndex; i++)
                            {
                                psResult[i - nIndex] = psOriginal[i];
                            }
                            pInterpreter.OperandStack.Push(psResult);
                        }
                        else if (psString is PSArray)
                        {
                            PSArray psOriginal = psString as PSArray;
                            PSArray psResult = new PSArray(nCount);
                            for (int i = nIndex; i < nCount + nIndex; i++)
                            {
                                psResult.Add(psOriginal[i]);
                            }
                            pInterpreter.OperandStack.Push(psResult);
                        }
                        else
                        {
                            throw new Exception("getinterval Command Invalid Arguments");
                        }
                    }
                    else
                    {
                        throw new Exception("getinterval Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_STRING_PUTINTERVAL)
                {
                    // Pops the source, the index and the destination. It writes the source into
                    // the destination starting at the index, changes the destination in place, and
                    // pushes nothing.
                    PSObject psSource = pInterpreter.OperandStack.Pop();
                    PSNumber nmIndex = pInterpreter.OperandStack.Pop() as PSNumber;
                    PSObject psDest = pInterpreter.OperandStack.Pop();
                    if (psSource != null && nmIndex != null && psDest != null)
                    {
                        int nIndex = nmIndex.ValueInt;
                        if (psDest is PSString && psSource is PSString)
                        {
                            PSString sOriginal = psDest as PSString;
                            PSString psSrc = psSource as PSString;
                            // Source character i goes to destination position index + i. For
                            // example, putting (ab) at 2 into (xxxxx) gives (xxabx).
                            for (int i = 0; i < psSrc.Length; i++)
                            {
                                sOriginal[i + nIndex] = psSrc[i];
                            }
                        }
                        else if (psDest is PSArray && psSource is PSArray)
                        {
                            PSArray sOriginal = psDest as PSArray;
                            PSArray psSrc = psSource as PSArray;
                            for (int i = 0; i < psSrc.Count; i++)
                            {
                                sOriginal[i + nIndex] = psSrc[i];
                            }
                        }
                        else
                        {
                            throw new Exception("putinterval Command Invalid Arguments");
                        }
                    }
                    else
                    {
                        throw new Exception("putinterval Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_STRING_SEARCH)
                {
                    // The search string is on top and the target string beneath it. Both are
                    // compared through their Decoded text, not their raw contents.
                    PSObject psSearchStr = pInterpreter.OperandStack.Pop();
                    PSObject psTargetStr = pInterpreter.OperandStack.Pop();
                    if (psSearchStr is PSString && psTargetStr is PSString)
                    {
                        PSString psSearchObjString = psSearchStr as PSString;
                        PSString psTargetObjString = psTargetStr as PSString;

                        // The match found is the first occurrence. A zero-length search string
                        // matches at index 0, which gives an empty prefix and the whole target as
                        // the suffix.
                        int nIndex = psTargetObjString.Decoded.IndexOf(psSearchObjString.Decoded);
                        if (nIndex >= 0)
                        {
                            string sPre = psTargetObjString.Decoded.Substring(0, nIndex);
                            string sPost = psTargetObjString.Decoded.Substring(nIndex + psSearchObjString.Decoded.Length);
                            // Pushes the part after the match, then the match, then the part
                            // before it, then true. The boolean ends on top, followed by the
                            // prefix. For example, (abcde) (cd) search leaves (e) (cd) (ab) true.
                            pInterpreter.OperandStack.Push(new PSString(sPost));
                            pInterpreter.OperandStack.Push(new PSString(psSearchObjString.Decoded));
                            pInterpreter.OperandStack.Push(new PSString(sPre));
                            pInterpreter.OperandStack.Push(new PSBool(true));
                        }
                        else
                        {
                            // When nothing is found, a new string with the target's text is
                            // pushed, followed by false.
                            pInterpreter.OperandStack.Push(new PSString(psTargetObjString.Decoded));
                            pInterpreter.OperandStack.Push(new PSBool(false));
                        }
                    }
                    else
                    {
                        throw new Exception("search Command Invalid Arguments");
                    }
                }

                #endregion String Operators
                #region Booleans Operators

                else if (nmName == COMMAND_BOOLEAN_EQ)
                {
                    // Equality is decided by the objects' Equals method, so what counts as equal
                    // depends on how each PSObject type defines Equals.
                    PSObject psObjFirst = pInterpreter.OperandStack.Pop();
                    PSObject psObjSecond = pInterpreter.OperandStack.Pop();
                    if (psObjFirst.Equals(psObjSecond))
                    {
                        pInterpreter.OperandStack.Push(new PSBool(true));
                    }
                    else
                    {
                        pInterpreter.OperandStack.Push(new PSBool(false));
                    }
                }
                else if (nmName == COMMAND_BOOLEAN_LT)
                {
                    // Compares the lower operand with the top one as doubles. For example, 3 5 lt
                    // gives true. Only numbers are accepted.
                    PSObject psObjFirst = pInterpreter.OperandStack.Pop();
                    PSObject psObjSecond = pInterpreter.OperandStack.Pop();
                    if (psObjSecond is PSNumber && psObjFirst is PSNumber)
                    {
                        pInterpreter.OperandStack.Push(new PSBool((psObjSecond as PSNumber).ValueDouble < (psObjFirst as PSNumber).ValueDouble));
                    }
                    else
                    {
                        throw new Exception("lt Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_BOOLEAN_LE)
                {
                    PSObject psObjFirst = pInterpreter.OperandStack.Pop();
                    PSObject psObjSecond = pInterpreter.OperandStack.Pop();
                    if (psObjSecond is PSNumber && psObjFirst is PSNumber)
                    {
                        pInterpreter.OperandStack.Push(new PSBool((psObjSecond as PSNumber).ValueDouble <= (psObjFirst as PSNumber).ValueDouble));
                    }
                    else
                    {
                        throw new Exception("le Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_BOOLEAN_NE)
                {
                    PSObject psObjFirst = pInterpreter.OperandStack.Pop();
                    PSObject psObjSecond = pInterpreter.OperandStack.Pop();
                    if (!psObjFirst.Equals(psObjSecond))
                    {
                        pInterpreter.OperandStack.Push(new PSBool(true));
                    }
                    else
                    {
                        pInterpreter.OperandStack.Push(new PSBool(false));
                    }
                }
                else if (nmName == COMMAND_BOOLEAN_NOT)
                {
                    PSObject psObjTop = pInterpreter.OperandStack.Pop();
                    if (psObjTop is PSBool)
                    {
                        pInterpreter.OperandStack.Push(new PSBool(!(psObjTop as PSBool).Value));
                    }
                    else if (psObjTop is PSNumber)
                    {
                        // For numbers, not is a bitwise complement of the integer value. For
                        // example, 0 not gives -1, and 5 not gives -6.
                        pInterpreter.OperandStack.Push(new PSNumber(~(psObjTop as PSNumber).ValueInt));
                    }
                    else
                    {
                        throw new Exception("not Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_BOOLEAN_OR)
                {
                    PSObject psObjFirst = pInterpreter.OperandStack.Pop();
                    PSObject psObjSecond = pInterpreter.OperandStack.Pop();
                    if (psObjFirst is PSBool && psObjSecond is PSBool)
                    {
                        // Both operands are already values, so the logical or just combines two
                        // booleans. Integer operands are not accepted here.
                        bool isTrue = (psObjFirst as PSBool).Value || (psObjSecond as PSBool).Value;
                        pInterpreter.OperandStack.Push(new PSBool(isTrue));
                    }
                    else
                    {
                        throw new Exception("or Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_BOOLEAN_GT)
                {
                    PSObject psObjFirst = pInterpreter.OperandStack.Pop();
                    PSObject psObjSecond = pInterpreter.OperandStack.Pop();
                    if (psObjSecond is PSNumber && psObjFirst is PSNumber)
                    {
                        // psFirst is the lower operand and psSecond the top one, so 5 3 gt gives
                        // true and 3 5 gt gives false.
                        PSNumber psFirst = psObjSecond as PSNumber;
                        PSNumber psSecond = psObjFirst as PSNumber;
                        pInterpreter.OperandStack.Push(new PSBool(psFirst.ValueDouble > psSecond.ValueDouble));
                    }
                    else
                    {
                        throw new Exception("gt command not support string");
                    }
                }
                else if (nmName == COMMAND_BOOLEAN_GE)
                {
                    PSObject psObjFirst = pInterpreter.OperandStack.Pop();
                    PSObject psObjSecond = pInterpreter.OperandStack.Pop();
                    if (psObjSecond is PSNumber && psObjFirst is PSNumber)
                    {
                        pInterpreter.OperandStack.Push(new PSBool((psObjSecond as PSNumber).ValueDouble >= (psObjFirst as PSNumber).ValueDouble));
                    }
                    else
                    {
                        throw new Exception("ge Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_BOOLEAN_AND)
                {
                    PSObject psObjFirst = pInterpreter.OperandStack.Pop();
                    PSObject psObjSecond = pInterpreter.OperandStack.Pop();
                    if (psObjFirst is PSBool && psObjSecond is PSBool)
                    {
                        bool isTrue = (psObjFirst as PSBool).Value && (psObjSecond as PSBool).Value;
                        pInterpreter.OperandStack.Push(new PSBool(isTrue));
                    }
                    else
                    {
                        throw new Exception("and Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_BOOLEAN_TRUE)
                {
                    pInterpreter.OperandStack.Push(new PSBool(true));
                }
                else if (nmName == COMMAND_BOOLEAN_FALSE)
                {
                    pInterpreter.OperandStack.Push(new PSBool(false));
                }

                #endregion Booleans Operators
                #region Control Operators

                else if (nmName == COMMAND_CONTROL_EXEC)
                {
                    // The return value is passed up, so an exit or stop inside the executed object
                    // reaches whatever loop or stopped branch encloses this exec.
                    PSObject psArgument = pInterpreter.OperandStack.Pop();
                    retVal = psArgument.Execute(pInterpreter, false);
                }
                else if (nmName == COMMAND_CONTROL_IF)
                {
                    PSObject psProc = pInterpreter.OperandStack.Pop();
                    PSObject psBool = pInterpreter.OperandStack.Pop();
                    // If the arguments are not a boolean and a procedure, both are consumed
                    // silently with no error. The procedure runs only when the boolean is true.
                    if (psProc is PSProcedure && psBool is PSBool && (psBool as PSBool).Value)
                    {
                        retVal = (psProc as PSProcedure).Execute(pInterpreter, false);
                    }
                }
                else if (nmName == COMMAND_CONTROL_IFELSE)
                {
                    PSObject psProcElse = pInterpreter.OperandStack.Pop();
                    PSObject psProcIf = pInterpreter.OperandStack.Pop();
                    PSObject psBool = pInterpreter.OperandStack.Pop();
                    // Checks all three operand types before running anything. The chosen
                    // procedure's result is passed up so exit and stop keep working.
                    if (psProcElse is PSProcedure && psProcIf is PSProcedure && psBool is PSBool)
                    {
                        if ((psBool as PSBool).Value)
                        {
                            retVal = (psProcIf as PSProcedure).Execute(pInterpreter, false);
                        }
                        else
                        {
                            retVal = (psProcElse as PSProcedure).Execute(pInterpreter, false);
                        }
                    }
                    else
                    {
                        throw new Exception("ifelse Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_CONTROL_FOR)
                {
                    PSObject psProc = pInterpreter.OperandStack.Pop();
                    PSObject psLimit = pInterpreter.OperandStack.Pop();
                    PSObject psIncrement = pInterpreter.OperandStack.Pop();
                    PSObject psInitial = pInterpreter.OperandStack.Pop();
                    if (psInitial is PSNumber && psIncrement is PSNumber && psLimit is PSNumber
                        && psProc is PSProcedure)
                    {
                        // The loop control values are converted to float. Each value passed to the
                        // procedure is a PSNumber built from the float counter. For example, 1 1 3
                        // pushes 1, 2 and 3 in turn.
                        float nInitial = (psInitial as PSNumber).ValueFloat;
                        float nInc = (psIncrement as PSNumber).ValueFloat;
                        float nLimit = (psLimit as PSNumber).ValueFloat;

                        // The sign of the increment picks the test. A positive increment counts up
                        // while the counter is at most the limit, and zero or negative counts down
                        // while it is at least the limit.
                        if (nInc > 0)
                        {
                            for (float i = nInitial; i <= nLimit; i += nInc)
                            {
                                pInterpreter.OperandStack.Push(new PSNumber(i));
                                PSObject.ExecuteReturnEnum esResult = psProc.Execute(pInterpreter, false);
                                if (esResult != PSObject.ExecuteReturnEnum.None)
                                {
                                    if (esResult == PSObject.ExecuteReturnEnum.Stop)
                                    {
                                        retVal = esResult;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A zero increment also takes this branch. The loop then ends only
                            // through the procedure's result or when the initial value is below
                            // the limit.
                            for (float i = nInitial; i >= nLimit; i += nInc)
                            {
                                pInterpreter.OperandStack.Push(new PSNumber(i));
                                PSObject.ExecuteReturnEnum esResult = psProc.Execute(pInterpreter, false);
                                if (esResult != PSObject.ExecuteReturnEnum.None)
                                {
                                    if (esResult == PSObject.ExecuteReturnEnum.Stop)
                                    {
                                        retVal = esResult;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("for Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_CONTROL_REPEAT)
                {
                    PSObject psProc = pInterpreter.OperandStack.Pop();
                    PSObject psCount = pInterpreter.OperandStack.Pop();
                    if (psProc is PSProcedure && psCount is PSNumber)
                    {
                        // A count of zero or less runs the procedure no times. Nothing is pushed
                        // between runs, unlike for and forall.
                        int nCount = (psCount as PSNumber).ValueInt;
                        PSProcedure psTargetProc = psProc as PSProcedure;
                        for (int c = 0; c < nCount; c++)
                        {
                            PSObject.ExecuteReturnEnum esResult = psTargetProc.Execute(pInterpreter, false);
                            if (esResult != PSObject.ExecuteReturnEnum.None)
                            {
                                if (esResult == PSObject.ExecuteReturnEnum.Stop)
                                {
                                    retVal = esResult;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("repeat Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_CONTROL_LOOP)
                {
                    PSObject psProc = pInterpreter.OperandStack.Pop();
                    if (psProc is PSProcedure)
                    {
                        PSProcedure psTargetProc = psProc as PSProcedure;
                        PSObject.ExecuteReturnEnum psResult = PSObject.ExecuteReturnEnum.None;
                        // Repeats until the procedure returns anything other than None. Only an
                        // exit or stop inside the procedure ends this loop.
                        while (psResult == PSObject.ExecuteReturnEnum.None)
                        {
                            psResult = psTargetProc.Execute(pInterpreter, false);
                        }
                        // Exit is consumed here, so only Stop travels further up to an enclosing
                        // stopped.
                        if (psResult == PSObject.ExecuteReturnEnum.Stop)
                        {
                            retVal = psResult;
                        }
                    }
                    else
                    {
                        throw new Exception("loop Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_CONTROL_EXIT)
                {
                    // Sets the signal and nothing else. The enclosing loop branch sees Exit as its
                    // procedure's result and ends.
                    retVal = PSObject.ExecuteReturnEnum.Exit;
                }
                else if (nmName == COMMAND_CONTROL_STOP)
                {
                    retVal = PSObject.ExecuteReturnEnum.Stop;
                }
                else if (nmName == COMMAND_CONTROL_STOPPED)
                {
                    // Runs the object and pushes true only if it returned Stop. retVal stays None,
                    // so the stop does not travel past this operator.
                    PSObject psArgument = pInterpreter.OperandStack.Pop();
                    PSObject.ExecuteReturnEnum tmpVal = psArgument.Execute(pInterpreter, false);
                    pInterpreter.Push(new PSBool(tmpVal == PSObject.ExecuteReturnEnum.Stop));
                }

                #endregion Control Operators
                #region Type Operators

                else if (nmName == COMMAND_TYPE_CVX)
                {
                    PSObject oObj = pInterpreter.OperandStack.Pop();
                    PSArray psArray = oObj as PSArray;
                    PSProcedure psProc = oObj as PSProcedure;
                    // A plain array is turned into a new PSProcedure with the same elements. An
                    // object that is already a procedure goes to the other branch and only has its
                    // Executable flag set.
                    if (psArray != null && psProc == null)
                    {
                        psProc = new PSProcedure(psArray.Count);
                        for (int i = 0; i < psArray.Count; i++)
                        {
                            psProc.Add(psArray[i]);
                        }
                        pInterpreter.OperandStack.Push(psProc);
                    }
                    else 
                    {
                        // All other objects are flagged executable in place and pushed back, so
                        // every reference to that object sees the change.
                        oObj.Executable = true;
                        pInterpreter.OperandStack.Push(oObj);
                    }
                }
                else if (nmName == COMMAND_TYPE_TYPE)
                {
                    PSObject oArgument = pInterpreter.OperandStack.Pop();
                    string sType = null;
                    // The checks run in order and the first match decides the type name. The
                    // result is pushed as a new PSName, for example integertype or realtype
                    // depending on the number's IsInteger flag.
                    if (oArgument is PSArray)
                    {
                        sType = "arraytype";
                    }
                    else if (oArgument is PSBool)
                    {
                        sType = "booleantype";
                    }
                    else if (oArgument is PSDictionary)
                    {
                        sType = "dicttype";
                    }
                    else if (oArgument is PSFile)
                    {
                        sType = "filetype";
                    }
                    else if (oArgument is PSNumber)
                    {
                        PSNumber psNum = oArgument as PSNumber;
                        if (psNum.IsInteger)
                        {
                            sType = "integertype";
                        }
                        else
                        {
                            sType = "realtype";
                        }
                    }
                    else if (oArgument == PSObject.MARK)
                    {
                        // The mark is recognised by comparing against the shared MARK object, not
                        // by type. The dictionary marker from << does not match it and falls
                        // through to the other checks.
                        sType = "marktype";
                    }
                    else if (oArgument is PSName)
                    {
                        sType = "nametype";
                    }
                    else if (oArgument is PSNull)
                    {
                        sType = "nulltype";
                    }
                    else if (oArgument is PSOperator)
                    {
                        sType = "operatortype";
                    }
                    else if (oArgument is PSString)
                    {
                        sType = "stringtype";
                    }
                    if (sType == null)
                    {
                        throw new Exception("type Command Invalid Arguments");
                    }

                    // Objects matching none of the checks, such as procedures, throw. The operand
                    // has already been popped when that happens.
                    pInterpreter.OperandStack.Push(new PSName(sType));
                }
                else if (nmName == COMMAND_TYPE_XCHECK)
                {
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    pInterpreter.OperandStack.Push(new PSBool(oTop.Executable));
                }
                else if (nmName == COMMAND_TYPE_EXECUTEONLY)
                {
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    // Sets the access flag on the same object and pushes it back. This branch does
                    // not enforce the flag.
                    oTop.ExecuteOnly = true;
                    pInterpreter.OperandStack.Push(oTop);
                }
                else if (nmName == COMMAND_TYPE_NOACCESS)
                {
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    oTop.NoAccess = true;
                    pInterpreter.OperandStack.Push(oTop);
                }
                else if (nmName == COMMAND_TYPE_READONLY)
                {
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    oTop.ReadOnly = true;
                    pInterpreter.OperandStack.Push(oTop);
                }
                else if (nmName == COMMAND_TYPE_CVI)
                {
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    if (oTop is PSNumber)
                    {
                        // The number is rebuilt from its double and flagged as an integer. How the
                        // fraction is dropped is left to the PSNumber members that read the value.
                        PSNumber oNumber = new PSNumber((oTop as PSNumber).ValueDouble);
                        oNumber.IsInteger = true;
                        pInterpreter.OperandStack.Push(oNumber);
                    }
                    else if (oTop is PSString)
                    {
                        // A string is parsed by the PSNumber(string) constructor from its Decoded
                        // text and then flagged as an integer.
                        PSNumber oNumber = new PSNumber((oTop as PSString).Decoded);
                        oNumber.IsInteger = true;
                        pInterpreter.OperandStack.Push(oNumber);
                    }
                    else
                    {
                        throw new Exception("cvr Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_TYPE_CVN)
                {
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    if (oTop is PSString)
                    {
                        PSString oString = oTop as PSString;
                        // The new name gets its text from the string's Decoded form and copies the
                        // string's Executable flag.
                        PSName oResult = new PSName(oString.Decoded);
                        oResult.Executable = oString.Executable;
                        pInterpreter.OperandStack.Push(oResult);
                    }
                    else
                    {
                        throw new Exception("cvn Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_TYPE_CVR)
                {
                    PSObject oTop = pInterpreter.OperandStack.Pop();
                    if (oTop is PSNumber)
                    {
                        PSNumber oNumber = new PSNumber((oTop as PSNumber).ValueDouble);
                        oNumber.IsInteger = false;
                        pInterpreter.OperandStack.Push(oNumber);
                    }
                    else if (oTop is PSString)
                    {
                        PSNumber oNumber = new PSNumber((oTop as PSString).Decoded);
                        oNumber.IsInteger = false;
                        pInterpreter.OperandStack.Push(oNumber);
                    }
                    else
                    {
                        throw new Exception("cvr Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_TYPE_CVS)
                {
                    PSObject oArg1 = pInterpreter.OperandStack.Pop();
                    PSObject oArg2 = pInterpreter.OperandStack.Pop();
                    // The target string is on top and the value to convert is beneath it. Only a
                    // string target is accepted.
                    if (oArg1 is PSString)
                    {
                        PSString oTargetString = oArg1 as PSString;
                        string sValue = null;
                        if (oArg2 is PSNumber)
                        {
                            sValue = (oArg2 as PSNumber).ToString();
                        }
                        else if (oArg2 is PSBool)
                        {
                            sValue = (oArg2 as PSBool).ToString();
                        }
                        else if (oArg2 is PSString)
                        {
                            sValue = (oArg2 as PSString).Decoded;
                        }
                        else if (oArg2 is PSName)
                        {
                            sValue = (oArg2 as PSName).Name;
                        }
                        else if (oArg2 is PSOperator)
                        {
                            sValue = (oArg2 as PSOperator).Name.Name;
                        }
                        else
                        {
                            // Types with no text form are written as the fixed text
                            // --nostringval--.
                            sValue = "--nostringval--";
                        }

                        // Writes the text into the target string from index 0 onward. The text
                        // must fit within the target's indexer range.
                        for (int i = 0; i < sValue.Length; i++)
                        {
                            oTargetString[i] = sValue[i];
                        }

                        // Pushes a new string holding just the text, not the target string itself.
                        pInterpreter.OperandStack.Push(new PSString(sValue));
                    }
                    else
                    {
                        throw new Exception("cvs Command Invalid Arguments");
                    }
                }

                #endregion Type Operators
                #region File Operators

                else if (nmName == COMMAND_FILE_CLOSEFILE)
                {
                    PSObject psFile = pInterpreter.OperandStack.Pop();
                    // Only encrypted files get special handling. Any other file object is just
                    // popped, and nothing else happens.
                    if (psFile is PSEncryptedFile)
                    {
                        PSEncryptedFile psEncrypt = (PSEncryptedFile)psFile;
                        // Undoes the systemdict push made by eexec, so closefile on an encrypted
                        // file must follow an eexec for the dictionary stack to stay balanced.
                        pInterpreter.DictionaryStack.Pop();

                        // The execution stack is popped only when this file is the one currently
                        // being read, so closing a different encrypted file leaves it alone.
                        if (psEncrypt == pInterpreter.ExecutionStack.CurrentFile)
                        {
                            pInterpreter.ExecutionStack.Pop();
                        }

                        // When the interpreter uses a 6-byte header, six bytes are read from the
                        // execution stack and discarded after the encrypted section is closed.
                        if (pInterpreter.Uses6ByteHeader)
                        {
                            for (int i = 0; i < 6; i++)
                            {
                                pInterpreter.ExecutionStack.ReadByte();
                            }
                        }
                    }
                }
                else if (nmName == COMMAND_FILE_READSTRING)
                {
                    PSObject psObjString = pInterpreter.OperandStack.Pop();
                    PSObject psObjFile = pInterpreter.OperandStack.Pop();
                    if (psObjString is PSString && psObjFile is PSFile)
                    {
                        PSString psTargetStr = (PSString)psObjString;
                        PSFile psFile = (PSFile)psObjFile;
                        PSBool psResult = new PSBool(true);

                        StringBuilder sbCollect = new StringBuilder();

                        // Reads at most as many bytes as the target string is long. A return of -1
                        // ends the read early and sets the result to false.
                        for (int i = 0; i < psTargetStr.Length; i++)
                        {
                            int chNextChar = psFile.ReadByteNoEOLCheck();
                            if (chNextChar == -1)
                            {
                                psResult = new PSBool(false);
                                break;
                            }
                            else
                            {
                                // Each byte value becomes one char, so the result has one
                                // character per byte read. The target string is not written.
                                sbCollect.Append((char)(chNextChar));
                            }
                        }

                        // Pushes a new string holding the bytes read, then the boolean. For
                        // example, a 4-byte target with only 2 bytes left gives a 2-character
                        // string and false.
                        PSString psReadString = new PSString(sbCollect.ToString());
                        pInterpreter.OperandStack.Push(psReadString);
                        pInterpreter.OperandStack.Push(psResult);
                    }
                    else
                    {
                        throw new Exception("ifelse Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_FILE_STATUS)
                {
                    PSObject psFile = pInterpreter.OperandStack.Pop();
                    // The file operand is consumed before the exception is thrown.
                    throw new Exception("status command not implemented");
                }
                else if (nmName == COMMAND_FILE_CURRENTFILE)
                {
                    // Pushes the file now at the top of the execution stack. After eexec, that is
                    // the PSEncryptedFile it pushed.
                    pInterpreter.OperandStack.Push(pInterpreter.ExecutionStack.CurrentFile);
                }
                #endregion File Operators
                #region Resource Operators

                else if (nmName == COMMAND_RESOURCE_FINDRESOURCE)
                {
                    PSObject oResourceKey = pInterpreter.OperandStack.Pop();
                    PSObject oCategory = pInterpreter.OperandStack.Pop();
                    // The top name and the name beneath it must both be names. Only one resource
                    // is known: the top name must be Procset or ProcSet and the name beneath must
                    // be CIDInit.
                    if (oResourceKey is PSName && oCategory is PSName)
                    {
                        string sKey = (oResourceKey as PSName).Name;
                        string sCategory = (oCategory as PSName).Name;

                        // The CIDInit object pushed here is the same one that begincmap later
                        // pushes onto the dictionary stack.
                        if ((sKey == "Procset" || sKey == "ProcSet") && sCategory == "CIDInit")
                        {
                            pInterpreter.OperandStack.Push(pInterpreter.CIDInit);
                        }
                        else
                        {
                            throw new Exception("findresource Command resource not found");
                        }
                    }
                    else
                    {
                        throw new Exception("findresource Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_RESOURCE_DEFINERESOURCE || nmName == COMMAND_RESOURCE_DEFINERESOURCE_ALTERNATE)
                {
                    // Pops the category, the instance dictionary and the key, in that order. All
                    // three are cast with as, so wrong types become null instead of throwing at
                    // this point.
                    PSName psCategory = pInterpreter.OperandStack.Pop() as PSName;
                    PSDictionary psResourceInstance = pInterpreter.OperandStack.Pop() as PSDictionary;
                    PSName psResouceKey = pInterpreter.OperandStack.Pop() as PSName;
                    PSDictionary psDict;

                    string sCategory = psCategory.Name;
                    // Only the CMap category is stored, into the interpreter's CMap dictionary.
                    // The first definition under a key is kept, and later ones with the same key
                    // are ignored.
                    if (sCategory == "CMap")
                    {
                        psDict = pInterpreter.CMapDictionary;
                        if (!psDict.ContainsKey(psResouceKey))
                        {
                            psDict[psResouceKey] = psResourceInstance;
                        }
                    }
                    // The instance is pushed back whatever the category, so a following pop or def
                    // sees it as in defineresource.
                    pInterpreter.OperandStack.Push(psResourceInstance);
                }
                else if (nmName == COMMAND_BEGINCMAP)
                {
                    // Pushes CIDInit and then a new dictionary with starting capacity 12.
                    // Definitions made while the CMap is read go into the new dictionary, and
                    // lookups fall back to CIDInit.
                    pInterpreter.DictionaryStack.Push(pInterpreter.CIDInit);
                    pInterpreter.DictionaryStack.Push(new PSDictionary(12));
                    // Passes the same operator name on to CIDInit's ExecuteKey, so any handling it
                    // defines for begincmap runs with the new dictionary on top. Its return value
                    // is discarded.
                    pInterpreter.CIDInit.ExecuteKey(pInterpreter, nmName);
                }

                #endregion Resource Operators
                #region Misc Operators

                else if (nmName == COMMAND_MISC_BIND)
                {
                    // Binds the procedure in place and pushes the same object back, so existing
                    // references to it see the bound version.
                    PSProcedure psProc = pInterpreter.OperandStack.Pop() as PSProcedure;
                    BindProcedure(pInterpreter, psProc);
                    pInterpreter.OperandStack.Push(psProc);
                }

                #endregion Misc Operators
                #region Matrix Operators
                else if (nmName == COMMAND_MATRIX_MATRIX)
                {
                    // Pushes a new identity matrix, 1 0 0 1 0 0. Each call makes a separate array
                    // that callers may change.
                    PSArray psResult = new PSArray(6);
                    psResult.Add(new PSNumber(1.0));
                    psResult.Add(new PSNumber(0.0));
                    psResult.Add(new PSNumber(0.0));
                    psResult.Add(new PSNumber(1.0));

                    psResult.Add(new PSNumber(0.0));
                    psResult.Add(new PSNumber(0.0));

                    pInterpreter.OperandStack.Push(psResult);
                }
                else if (nmName == COMMAND_MATRIX_DEFAULTMATRIX)
                {
                    // Pushes the popped array back unchanged, so the matrix it holds, such as the
                    // identity from matrix, counts as the default.
                    PSArray oMatrix = pInterpreter.OperandStack.Pop() as PSArray;
                    pInterpreter.OperandStack.Push(oMatrix);
                }
                else if (nmName == COMMAND_MATRIX_DTRANSFORM)
                {
                    PSObject psFirst = pInterpreter.OperandStack.Pop();
                    PSObject psSecond = pInterpreter.OperandStack.Pop();
                    PSArray psMatrix = null;
                    PSNumber psX = null;
                    PSNumber psY = null;
                    // Only the form with an explicit matrix on top is handled. Beneath it are the
                    // y and then the x distance, and any other top object throws.
                    if (psFirst is PSArray)
                    {
                        psMatrix = psFirst as PSArray;
                        psY = psSecond as PSNumber;
                        psX = pInterpreter.OperandStack.Pop() as PSNumber;
                    }
                    else
                    {
                        throw new Exception("dtransform ctm not supported");
                    }

                    if (psMatrix != null && psX != null && psY != null)
                    {
                        float a = (psMatrix[0] as PSNumber).ValueFloat;
                        float b = (psMatrix[1] as PSNumber).ValueFloat;
                        float c = (psMatrix[2] as PSNumber).ValueFloat;
                        float d = (psMatrix[3] as PSNumber).ValueFloat;
                        float tx = (psMatrix[4] as PSNumber).ValueFloat;
                        float ty = (psMatrix[5] as PSNumber).ValueFloat;

                        // Transforms a distance, so tx and ty are read but left out. For example,
                        // the matrix 2 0 0 3 5 7 turns 1 1 into 2 3, with no translation applied.
                        float resultX = a * psX.ValueFloat + c * psY.ValueFloat;
                        float resultY = b * psX.ValueFloat + d * psY.ValueFloat;

                        pInterpreter.OperandStack.Push(new PSNumber(resultX));
                        pInterpreter.OperandStack.Push(new PSNumber(resultY));
                    }
                }
                #endregion Matrix Operators
                #region Font Operators
                else if (nmName == COMMAND_FONT_DEFINEFONT)
                {
                    PSObject psPSFont = pInterpreter.OperandStack.Pop();
                    PSObject psFontName = pInterpreter.OperandStack.Pop();

                    // Stores the font dictionary under its name, remembers it as the interpreter's
                    // last decoded font, and pushes it back. With wrong operand types both are
                    // dropped silently.
                    if (psPSFont is PSDictionary && psFontName is PSName)
                    {
                        pInterpreter.FontDictionary[psFontName as PSName] = psPSFont;
                        pInterpreter.LastDecodedFont = psPSFont as PSDictionary;
                        pInterpreter.OperandStack.Push(psPSFont);
                    }
                } 
                else if (nmName == COMMAND_FONT_FINDFONT)
                {
                    PSObject psPSName = pInterpreter.OperandStack.Pop();
                    if (psPSName is PSName)
                    {
                        // Looks the font up in the same dictionary that definefont writes to. The
                        // cast to PSDictionary means the stored value must be a dictionary or the
                        // cast throws.
                        PSDictionary psValue = (PSDictionary)pInterpreter.FontDictionary[psPSName as PSName];
                        pInterpreter.OperandStack.Push(psValue);
                    }
                    else 
                    {
                        throw new Exception("findfont Command Invalid Arguments");
                    }
                }
                else if (nmName == COMMAND_FONT_DIRECTORY)
                {
                    pInterpreter.OperandStack.Push(pInterpreter.FontDictionary);
                }
                else if (nmName == COMMAND_FONT_STANDARDENCODING)
                {
                    // Pushes what Clone returns, not the StandardEncoding field itself.
                    pInterpreter.OperandStack.Push(StandardEncoding.Clone());
                }
                else if (nmName == COMMAND_FONT_EEXEC)
                {
                    PSObject psPSFileString = pInterpreter.OperandStack.Pop();
                    PSEncryptedFile psPSEncryptedFile = null;
                    if(psPSFileString is PSFile || psPSFileString is PSString)
                    {
                        // Pushes systemdict so the encrypted section runs with systemdict on top
                        // of the dictionary stack. closefile pops it again.
                        pInterpreter.DictionaryStack.Push(pInterpreter.DictionaryStack.SystemDict);
						if (psPSFileString is PSFile)
						{
							// A file operand is wrapped through its ReadStream together with the
							// interpreter, and a string operand is wrapped directly as the
							// encrypted source.
							psPSEncryptedFile = new PSEncryptedFile(pInterpreter, (psPSFileString as PSFile).ReadStream);
						}
						else
						{
							psPSEncryptedFile = new PSEncryptedFile((PSString)psPSFileString);
						}
						// Pushing the encrypted file onto the execution stack makes it the current
						// file, so reading continues from it until closefile pops it.
						pInterpreter.ExecutionStack.Push(psPSEncryptedFile);
                    }
                    else
                    {
                        throw new Exception("eexec Command Invalid Arguments");
                    }
                }
                #endregion Font Operators
                #endregion Operators
            }
            return retVal;
        }

        #region Misc Operators Implementation
        
        /// <summary>
        /// Bind Procedures
        /// </summary>
        /// <param name="pInterpreter"></param>
        /// <param name="pProcedure"></param>
        private void BindProcedure(PSInterpreter pInterpreter, PSProcedure pProcedure)
        {
            // Walks the procedure's elements in order and changes it in place. Only executable
            // names and nested procedures are looked at; everything else is left as it is.
            for (int i = 0; i < pProcedure.Count; i++)
            {
                PSObject oIter = pProcedure[i] as PSObject;
                if (oIter is PSName)
                {
                    PSName nmIter = oIter as PSName;
                    // Literal names are skipped. An executable name is replaced only if it
                    // currently resolves through the dictionary stack to a PSOperator, so names
                    // bound to procedures or values stay as names.
                    if (nmIter.Executable)
                    {
                        PSObject oResult = pInterpreter.DictionaryStack.Load(nmIter);
                        // Storing the operator object itself means later runs of the procedure
                        // skip the name lookup, and later redefinitions of that name no longer
                        // affect it.
                        if (oResult is PSOperator)
                        {
                            //replace with
                            pProcedure[i] = oResult;
                        }
                    }
                }
                else if (oIter is PSProcedure)
                {
                    PSProcedure psIterProc = oIter as PSProcedure;
                    // Nested procedures are bound recursively unless they are marked ReadOnly, in
                    // which case they and everything inside them are left unbound.
                    if (!psIterProc.ReadOnly)
                    {
                        BindProcedure(pInterpreter, psIterProc);
                    }
                }
            }
        }
        #endregion Misc Operators Implementation
    }
}
