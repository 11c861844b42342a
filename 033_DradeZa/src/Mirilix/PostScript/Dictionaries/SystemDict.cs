/*
 * Implements the built-in operators of a PostScript-style interpreter as a dictionary that maps
 * each operator name to a PSOperator bound back to this dictionary. The constructor registers the
 * names; when the interpreter executes a key, ExecuteKey finds the operator and dispatches on its
 * name through one long if/else chain. Each branch pops operands from the interpreter's operand
 * stack, works on them and pushes results. Control operators run procedures recursively and pass
 * back an ExecuteReturnEnum, with Exit and Stop used to unwind loops and stopped contexts.
 * Dictionary, file, font and resource state all live on the interpreter and are reached through
 * its getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using Mirilix.PostScript.PSTypes;
using DradeZa.Util;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.PostScript.Support;

namespace Mirilix.PostScript.Dictionaries
{
  /// <summary>
  /// Dictionary of built-in operators: each entry's value is a PSOperator whose Name is one of the
  /// static names below, and ExecuteKey runs it by comparing that Name against the same static
  /// instances.
  /// </summary>
  class SystemDict:PSDictionary
  {
    /// <summary>
    /// Shared name instances, each built with true as the second argument. The same objects serve
    /// as dictionary keys in RegisterOperators and as the values compared in ExecuteKey, so a new
    /// operator needs a name here, an entry there and a branch in the dispatch chain.
    /// </summary>
    private static readonly PSName PopName = new PSName("pop", true);
    private static readonly PSName ExchName = new PSName("exch", true);
    private static readonly PSName DupName = new PSName("dup", true);
    private static readonly PSName IndexName = new PSName("index", true);
    private static readonly PSName RollName = new PSName("roll", true);
    private static readonly PSName CountName = new PSName("count", true);
    private static readonly PSName MarkName = new PSName("mark", true);
    private static readonly PSName LeftBracketName = new PSName("[", true);
    private static readonly PSName RightBracketName = new PSName("]", true);
    private static readonly PSName ClearToMarkName = new PSName("cleartomark", true);
    private static readonly PSName CountToMarkName = new PSName("counttomark", true);
    private static readonly PSName AddName = new PSName("add", true);
    private static readonly PSName DivName = new PSName("div", true);
    private static readonly PSName MulName = new PSName("mul", true);
    private static readonly PSName SubName = new PSName("sub", true);
    private static readonly PSName AbsName = new PSName("abs", true);
    private static readonly PSName NegName = new PSName("neg", true);
    private static readonly PSName SqrtName = new PSName("sqrt", true);
    private static readonly PSName ArrayName = new PSName("array", true);
    private static readonly PSName LengthName = new PSName("length", true);
    private static readonly PSName CopyName = new PSName("copy", true);
    private static readonly PSName ForAllName = new PSName("forall", true);
    private static readonly PSName DictName = new PSName("dict", true);
    private static readonly PSName MaxLengthName = new PSName("maxlength", true);
    private static readonly PSName BeginName = new PSName("begin", true);
    private static readonly PSName EndName = new PSName("end", true);
    private static readonly PSName DictBeginName = new PSName("<<", true);
    private static readonly PSName DictEndName = new PSName(">>", true);
    private static readonly PSName LoadName = new PSName("load", true);
    private static readonly PSName GetName = new PSName("get", true);
    private static readonly PSName PutName = new PSName("put", true);
    private static readonly PSName DefName = new PSName("def", true);
    private static readonly PSName KnownName = new PSName("known", true);
    private static readonly PSName WhereName = new PSName("where", true);
    private static readonly PSName CurrentDictName = new PSName("currentdict", true);
    private static readonly PSName SystemDictName = new PSName("systemdict", true);
    private static readonly PSName UserDictName = new PSName("userdict", true);
    private static readonly PSName StringName = new PSName("string", true);
    private static readonly PSName GetIntervalName = new PSName("getinterval", true);
    private static readonly PSName PutIntervalName = new PSName("putinterval", true);
    private static readonly PSName SearchName = new PSName("search", true);
    private static readonly PSName EqName = new PSName("eq", true);
    private static readonly PSName LeName = new PSName("le", true);
    private static readonly PSName NeName = new PSName("ne", true);
    private static readonly PSName GtName = new PSName("gt", true);
    private static readonly PSName NotName = new PSName("not", true);
    private static readonly PSName OrName = new PSName("or", true);
    private static readonly PSName AndName = new PSName("and", true);
    private static readonly PSName TrueName = new PSName("true", true);
    private static readonly PSName FalseName = new PSName("false", true);
    private static readonly PSName ExecName = new PSName("exec", true);
    private static readonly PSName IfName = new PSName("if", true);
    private static readonly PSName IfElseName = new PSName("ifelse", true);
    private static readonly PSName ForName = new PSName("for", true);
    private static readonly PSName RepeatName = new PSName("repeat", true);
    private static readonly PSName LoopName = new PSName("loop", true);
    private static readonly PSName ExitName = new PSName("exit", true);
    private static readonly PSName StopName = new PSName("stop", true);
    private static readonly PSName StoppedName = new PSName("stopped", true);
    private static readonly PSName CvxName = new PSName("cvx", true);
    private static readonly PSName TypeName = new PSName("type", true);
    private static readonly PSName XCheckName = new PSName("xcheck", true);
    private static readonly PSName ExecuteOnlyName = new PSName("executeonly", true);
    private static readonly PSName NoAccessName = new PSName("noaccess", true);
    private static readonly PSName ReadOnlyName = new PSName("readonly", true);
    private static readonly PSName CviName = new PSName("cvi", true);
    private static readonly PSName CvnName = new PSName("cvn", true);
    private static readonly PSName CvrName = new PSName("cvr", true);
    private static readonly PSName CvsName = new PSName("cvs", true);
    private static readonly PSName CloseFileName = new PSName("closefile", true);
    private static readonly PSName ReadStringName = new PSName("readstring", true);
    private static readonly PSName StatusName = new PSName("status", true);
    private static readonly PSName CurrentFileName = new PSName("currentfile", true);
    private static readonly PSName FindResourceName = new PSName("findresource", true);
    private static readonly PSName DefineResourceName = new PSName("defineresource", true);
    /// <summary>
    /// Registered under its own spelling and handled by the same branch as DefineResourceName, so
    /// either name defines a resource.
    /// </summary>
    private static readonly PSName DifineResourceName = new PSName("difineresource", true);
    private static readonly PSName BeginCMapName = new PSName("begincmap", true);
    private static readonly PSName BindName = new PSName("bind", true);
    private static readonly PSName MatrixName = new PSName("matrix", true);
    private static readonly PSName DefaultMatrixName = new PSName("defaultmatrix", true);
    private static readonly PSName DTransformName = new PSName("dtransform", true);
    private static readonly PSName DefineFontName = new PSName("definefont", true);
    private static readonly PSName FindFontName = new PSName("findfont", true);
    private static readonly PSName FontDirectoryName = new PSName("FontDirectory", true);
    private static readonly PSName StandardEncodingName = new PSName("StandardEncoding", true);
    private static readonly PSName EExecName = new PSName("eexec", true);

    private object lockObject = new object();

    /// <summary>
    /// Filling the dictionary in the constructor means every operator is present before the
    /// interpreter can look any name up.
    /// </summary>
    public SystemDict()
      : base()
    {
      RegisterOperators();
    }
    /// <summary>
    /// Adds one PSOperator per name, each pointing back at this dictionary so executing it calls
    /// back into ExecuteKey. Assigning through the indexer means a repeated name would keep only
    /// the last operator.
    /// </summary>
    private void RegisterOperators()
    {
      this[PopName] = new PSOperator(this, PopName);
      this[ExchName] = new PSOperator(this, ExchName);
      this[DupName] = new PSOperator(this, DupName);
      this[IndexName] = new PSOperator(this, IndexName);
      this[RollName] = new PSOperator(this, RollName);
      this[CountName] = new PSOperator(this, CountName);
      this[MarkName] = new PSOperator(this, MarkName);
      // The "[" key gets an operator named MarkName, so dispatch sends it to the mark branch and
      // it pushes the same mark object that "]" later searches for.
      this[LeftBracketName] = new PSOperator(this, MarkName); //[
      this[RightBracketName] = new PSOperator(this, RightBracketName);
      this[ClearToMarkName] = new PSOperator(this, ClearToMarkName);
      this[CountToMarkName] = new PSOperator(this, CountToMarkName);
      this[AddName] = new PSOperator(this, AddName);
      this[DivName] = new PSOperator(this, DivName);
      this[MulName] = new PSOperator(this, MulName);
      this[SubName] = new PSOperator(this, SubName);
      this[AbsName] = new PSOperator(this, AbsName);
      this[NegName] = new PSOperator(this, NegName);
      this[SqrtName] = new PSOperator(this, SqrtName);
      this[ArrayName] = new PSOperator(this, ArrayName);
      this[LengthName] = new PSOperator(this, LengthName);
      this[CopyName] = new PSOperator(this, CopyName);
      this[ForAllName] = new PSOperator(this, ForAllName);
      this[DictName] = new PSOperator(this, DictName);
      this[MaxLengthName] = new PSOperator(this, MaxLengthName);
      this[BeginName] = new PSOperator(this, BeginName);
      this[EndName] = new PSOperator(this, EndName);
      this[DictBeginName] = new PSOperator(this, DictBeginName);
      this[DictEndName] = new PSOperator(this, DictEndName);
      this[LoadName] = new PSOperator(this, LoadName);
      this[GetName] = new PSOperator(this, GetName);
      this[PutName] = new PSOperator(this, PutName);
      this[DefName] = new PSOperator(this, DefName);
      this[KnownName] = new PSOperator(this, KnownName);
      this[WhereName] = new PSOperator(this, WhereName);
      this[CurrentDictName] = new PSOperator(this, CurrentDictName);
      this[SystemDictName] = new PSOperator(this, SystemDictName);
      this[UserDictName] = new PSOperator(this, UserDictName);
      this[StringName] = new PSOperator(this, StringName);
      this[GetIntervalName] = new PSOperator(this, GetIntervalName);
      this[PutIntervalName] = new PSOperator(this, PutIntervalName);
      this[SearchName] = new PSOperator(this, SearchName);
      this[EqName] = new PSOperator(this, EqName);
      this[LeName] = new PSOperator(this, LeName);
      this[NeName] = new PSOperator(this, NeName);
      this[GtName] = new PSOperator(this, GtName);
      this[NotName] = new PSOperator(this, NotName);
      this[OrName] = new PSOperator(this, OrName);
      this[AndName] = new PSOperator(this, AndName);
      this[TrueName] = new PSOperator(this, TrueName);
      this[FalseName] = new PSOperator(this, FalseName);
      this[ExecName] = new PSOperator(this, ExecName);
      this[IfName] = new PSOperator(this, IfName);
      this[IfElseName] = new PSOperator(this, IfElseName);
      this[ForName] = new PSOperator(this, ForName);
      this[RepeatName] = new PSOperator(this, RepeatName);
      this[LoopName] = new PSOperator(this, LoopName);
      this[ExitName] = new PSOperator(this, ExitName);
      this[StopName] = new PSOperator(this, StopName);
      this[StoppedName] = new PSOperator(this, StoppedName);
      this[CvxName] = new PSOperator(this, CvxName);
      this[TypeName] = new PSOperator(this, TypeName);
      this[XCheckName] = new PSOperator(this, XCheckName);
      this[ExecuteOnlyName] = new PSOperator(this, ExecuteOnlyName);
      this[NoAccessName] = new PSOperator(this, NoAccessName);
      this[ReadOnlyName] = new PSOperator(this, ReadOnlyName);
      this[CviName] = new PSOperator(this, CviName);
      this[CvnName] = new PSOperator(this, CvnName);
      this[CvrName] = new PSOperator(this, CvrName);
      this[CvsName] = new PSOperator(this, CvsName);
      this[CloseFileName] = new PSOperator(this, CloseFileName);
      this[ReadStringName] = new PSOperator(this, ReadStringName);
      this[StatusName] = new PSOperator(this, StatusName);
      this[CurrentFileName] = new PSOperator(this, CurrentFileName);
      this[FindResourceName] = new PSOperator(this, FindResourceName);
      this[DefineResourceName] = new PSOperator(this, DefineResourceName);
      this[DifineResourceName] = new PSOperator(this, DifineResourceName);
      this[BeginCMapName] = new PSOperator(this, BeginCMapName);
      this[BindName] = new PSOperator(this, BindName);
      this[MatrixName] = new PSOperator(this, MatrixName);
      this[DefaultMatrixName] = new PSOperator(this, DefaultMatrixName);
      this[DTransformName] = new PSOperator(this, DTransformName);
      this[DefineFontName] = new PSOperator(this, DefineFontName);
      this[FindFontName] = new PSOperator(this, FindFontName);
      this[FontDirectoryName] = new PSOperator(this, FontDirectoryName);
      this[StandardEncodingName] = new PSOperator(this, StandardEncodingName);
      this[EExecName] = new PSOperator(this, EExecName);
    }
    /// <summary>
    /// Entry point used when the interpreter executes a key in this dictionary. Only values that
    /// are PSOperator are run; any other value, or a key not found, returns None without touching
    /// the stacks.
    /// </summary>
    public override PSObject.ExecuteReturnEnum ExecuteKey(PSInterpreter pInterpreter, PSName pKey)
    {
      PSOperator pOperator = this[pKey] as PSOperator;
      if (pOperator != null)
      {
        return ExecuteKey(pInterpreter, pOperator);
      }
      return PSObject.ExecuteReturnEnum.None;
    }
    /// <summary>
    /// Runs one operator and returns how execution should continue: None for normal completion, or
    /// Exit or Stop when a branch raised or passed one up. Operands are popped top first, so for a
    /// binary operator the first variable popped is the right-hand operand. Wrong operand types
    /// usually throw InvalidProgramException after the operands are already popped, so a failed
    /// call leaves the stack shorter.
    /// </summary>
    public PSObject.ExecuteReturnEnum ExecuteKey(PSInterpreter pInterpreter, PSOperator pOperator)
    {
      PSName psname = pOperator.Name;
      PSObject.ExecuteReturnEnum executeReturnEnum = PSObject.ExecuteReturnEnum.None;
      // Names not registered here fall straight through and return None.
      if (ContainsKey(psname))
      {
        if (psname == PopName)
        {
          // Discards the top operand.
          pInterpreter.GetOperandStack().Pop();	//pop
        }
        else if (psname == ExchName)
        {
          // Pops the top two and pushes them back in the popped order, which swaps them: a b
          // becomes b a.
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//exch
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();	//exch
          pInterpreter.GetOperandStack().Push(pso1);	//exch
          pInterpreter.GetOperandStack().Push(pso2);	//exch

        }
        else if (psname == DupName)//dup
        {
          // Pushing the same reference twice duplicates the object itself rather than a copy of
          // it.
          PSObject psoTop = pInterpreter.GetOperandStack().Pop();	//dup
          pInterpreter.GetOperandStack().Push(psoTop);//dup
          pInterpreter.GetOperandStack().Push(psoTop);//dup
        }
        else if (psname == IndexName)//index
        {
          // The top operand is the depth n; the result is a copy of the item n places below the
          // new top, with 0 meaning the top itself.
          PSObject top = pInterpreter.GetOperandStack().Pop();//index
          if (top is PSNumber)//index
          {
            int index = ((PSNumber)top).ValueInt;	//index
            Stack<PSObject> stack = new Stack<PSObject>();	//index
            PSObject psob=null;
            // Pops n+1 items so psob ends up as the deepest one taken, which is the item being
            // indexed. Example: a b c with 1 index pops c then b, so psob is b.
            for (int i = 0; i < index+1; i++)
            {
              psob=pInterpreter.GetOperandStack().Pop();
              stack.Push(psob);	//index
            }
            // Enumerating the local Stack yields the last popped item first, so pushing in this
            // order restores the original order: the example pushes b then c, giving back a b c.
            foreach (PSObject po in stack)	//index
            {
              pInterpreter.GetOperandStack().Push(po);	//index
            }
            // Pushes the selected item on top, so a b c 1 index leaves a b c b.
            pInterpreter.GetOperandStack().Push(psob);	//index
          }
          else
          {
            throw new System.InvalidProgramException(
              "index Command Invalid Arguments");		//index
          }
        }
        else if (psname == RollName)//roll
        {
          // Operands are n and j with j on top; the top n items are rotated j places, positive
          // toward the top.
          PSNumber dis = pInterpreter.GetOperandStack().Pop() as PSNumber; //roll
          PSNumber n = pInterpreter.GetOperandStack().Pop() as PSNumber; //roll
          int N = n.ValueInt;	//roll
          int dist = dis.ValueInt;	//roll
          PSObject[] ps = new PSObject[N];
          // Fills ps from the end so ps[0] is the deepest of the n items and ps[N-1] was the top.
          for (int i = N - 1; i >= 0; i--)
          {
            ps[i] = pInterpreter.GetOperandStack().Pop();
          }
          PSObject[] de = new PSObject[N];
          if (dist == 0)
          {
            de = ps;
          }
          else
          {
            // Each item moves from position i to (i + dist) mod N. Example: a b c 3 1 roll puts a
            // at 1, b at 2 and c at 0, giving c a b; with dist -1, i=0 gives -1, raised to 2, so
            // the result is b c a.
            for (int i = 0; i < N; i++)
            {
              int de_index = i + dist;
              // Adds N until the index is non-negative, because C#'s % keeps the sign of a
              // negative left operand and would give a negative array index.
              while (de_index < 0)
              {
                de_index += N;
              }
              de[de_index % N] = ps[i];
            }
          }
          // Pushing from index 0 upward leaves de[N-1] on top.
          for (int i = 0; i < N; i++)
          {
            pInterpreter.GetOperandStack().Push(de[i]);
          }
        }
        else if (psname == CountName)//count
        {
          // The count is taken before pushing, so the pushed number does not count itself.
          int count = pInterpreter.GetOperandStack().Count;
          pInterpreter.GetOperandStack().Push(new PSNumber(count));
        }
        else if (psname == MarkName || psname == LeftBracketName)
        {
          // Pushes the shared PSObject.Mark instance; "]", cleartomark, counttomark and type
          // recognise a mark by comparing against this same reference.
          pInterpreter.GetOperandStack().Push(PSObject.Mark);
        }
        else if (psname == RightBracketName)//]
        {
          // Builds an array from everything above the nearest mark. Items pop top first, and
          // AddFront puts each before the ones already added, so mark 1 2 3 ] gives the array 1 2
          // 3 in stack order. The mark itself is consumed but not stored.
          PSArray array = new PSArray(20);
          PSObject obj = null;
          while (obj != PSObject.Mark)
          {
            obj = pInterpreter.GetOperandStack().Pop();

            if (obj != PSObject.Mark)
            {
              array.AddFront(obj);
            }
          }
          pInterpreter.GetOperandStack().Push(array);
        }
        else if (psname == ClearToMarkName)//cleartomark
        {
          // Pops items up to and including the nearest mark, so mark a b cleartomark removes all
          // three.
          PSObject obj = null;
          while (obj != PSObject.Mark)
          {
            obj = pInterpreter.GetOperandStack().Pop();
          }
        }
        else if (psname == CountToMarkName)//counttomark
        {
          // Pops down to and including the mark, so the list holds the items top first and ends
          // with the mark.
          List<PSObject> list = new List<PSObject>();
          PSObject pso = null;
          while (pso != PSObject.Mark)
          {
            pso = pInterpreter.GetOperandStack().Pop();
            list.Add(pso);
          }
          // Pushing the list back from its end restores the mark and every item in their original
          // order.
          for (int i = list.Count - 1; i >= 0; i--)
          {
            pInterpreter.GetOperandStack().Push(list[i]);
          }
          // The mark is in the list, hence Count - 1. Example: mark a b pops b, a, mark; list
          // count 3 pushes back mark a b and then 2.
          pInterpreter.GetOperandStack().Push(new PSNumber(list.Count - 1));
        }
        else if (psname == AddName)//add
        {
          PSNumber pso1 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          PSNumber pso2 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          if (pso1 != null && pso2 != null)
          {
            // pso2 is the lower operand, so 3 4 add computes 3 + 4; every arithmetic branch here
            // works in double precision.
            double ret = pso2.ValueDouble + pso1.ValueDouble;
            pInterpreter.GetOperandStack().Push(new PSNumber(ret));
          }
          else
          {
            throw new System.InvalidProgramException(
              "add Command Invalid Arguments");
          }
        }
        else if (psname == DivName)//div
        {
          PSNumber pso1 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          PSNumber pso2 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          if (pso1 != null && pso2 != null)
          {
            // Computes lower / upper, so 10 4 div gives 2.5; the operation is on doubles, so a
            // zero divisor yields an infinity or NaN from double division rather than an
            // exception.
            double ret = pso2.ValueDouble / pso1.ValueDouble;
            pInterpreter.GetOperandStack().Push(new PSNumber(ret));
          }
          else
          {
            throw new System.InvalidProgramException(
              "div Command Invalid Arguments");
          }
        }
        else if (psname == MulName)//mul
        {
          PSNumber pso1 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          PSNumber pso2 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          if (pso1 != null && pso2 != null)
          {
            // Computes lower * upper on the double values of both operands.
            double ret = pso2.ValueDouble * pso1.ValueDouble;
            pInterpreter.GetOperandStack().Push(new PSNumber(ret));
          }
          else
          {
            throw new System.InvalidProgramException(
              "mul Command Invalid Arguments");
          }
        }
        else if (psname == SubName)//sub
        {
          PSNumber pso1 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          PSNumber pso2 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          if (pso1 != null && pso2 != null)
          {
            // Computes lower - upper, so 10 4 sub gives 6.
            double ret = pso2.ValueDouble - pso1.ValueDouble;
            pInterpreter.GetOperandStack().Push(new PSNumber(ret));
          }
          else
          {
            throw new System.InvalidProgramException(
              "sub Command Invalid Arguments");
          }
        }
        else if (psname == AbsName)//abs
        {
          PSNumber pso1 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          if (pso1 != null)
          {
            // Keeps the operand's integer flag, so an integer stays an integer and a real stays a
            // real.
            PSNumber ret = new PSNumber(Math.Abs(pso1.ValueDouble));
            ret.SetInteger(pso1.IsInteger());
            pInterpreter.GetOperandStack().Push(ret);
          }
          else
          {
            throw new System.InvalidProgramException(
              "sub Command Invalid Arguments");
          }
        }
        else if (psname == NegName)//neg
        {
          PSNumber pso1 = pInterpreter.GetOperandStack().Pop() as PSNumber;
          if (pso1 != null)
          {
            PSNumber ret = new PSNumber(-pso1.ValueDouble);
            // Negating int.MinValue gives 2147483648, which is one more than int.MaxValue, so that
            // single case is flagged as a real instead of an integer.
            if (pso1.IsInteger() && pso1.ValueInt == int.MinValue)
            {
              ret.SetInteger(false);
            }
            else
            {
              ret.SetInteger(pso1.IsInteger());
            }
            pInterpreter.GetOperandStack().Push(ret);
          }
          else
          {
            throw new System.InvalidProgramException(
              "neg Command Invalid Arguments");
          }
        }
        else if (psname == SqrtName)//sqrt
        {
          PSNumber pso = pInterpreter.GetOperandStack().Pop() as PSNumber;
          if (pso != null)
          {
            // Math.Sqrt of a negative value gives NaN rather than throwing, so a negative operand
            // pushes NaN.
            double ret = Math.Sqrt(pso.ValueDouble);
            PSNumber psnumber = new PSNumber(ret);
            pInterpreter.GetOperandStack().Push(psnumber);
          }
          else
          {
            throw new System.InvalidProgramException(
              "sqrt Command Invalid Arguments");
          }
        }
        else if (psname == ArrayName)//array
        {
          PSNumber pso = pInterpreter.GetOperandStack().Pop() as PSNumber;
          if (pso != null)
          {
            // The size becomes the array's capacity and the loop fills every slot with PSNull, so
            // the new array's length equals the requested size and each element is null.
            int size = pso.ValueInt;
            PSArray array = new PSArray(size);
            for (int i = 0; i < size; i++)
            {
              array.Add(new PSNull());
            }
            pInterpreter.GetOperandStack().Push(array);
          }
          else
          {
            throw new System.InvalidProgramException(
              "array Command Invalid Arguments");
          }
        }
        else if (psname == LengthName)//length
        {
          // Reports the element count of an array, the entry count of a dictionary, or the
          // character length of a string or name; any other type throws.
          PSObject pso = pInterpreter.GetOperandStack().Pop();
          if (pso is PSArray)
          {
            pInterpreter.GetOperandStack().Push(new PSNumber((pso as PSArray).Count));
          }
          else if (pso is PSDictionary)
          {
            pInterpreter.GetOperandStack().Push(new PSNumber((pso as PSDictionary).Count));
          }
          else if (pso is PSString)
          {
            pInterpreter.GetOperandStack().Push(new PSNumber((pso as PSString).Length));
          }
          else if (pso is PSName)
          {
            pInterpreter.GetOperandStack().Push(new PSNumber((pso as PSName).Length));
          }
          else
          {
            throw new System.InvalidProgramException(
              "length Command Invalid Arguments");
          }
        }
        else if (psname == CopyName)//copy
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();
          if (pso is PSNumber)
          {
            // With a number on top, duplicates the n items beneath it. Example: a b c 2 copy pops
            // c then b into sources and pushes b c twice, leaving a b c b c. A count of 0 pushes
            // nothing.
            int count = (pso as PSNumber).ValueInt;
            if (count > -1)
            {
              List<PSObject> sources = new List<PSObject>(); //copy 前n后n
              for (int i = 0; i < count; i++)
              {
                sources.Add(pInterpreter.GetOperandStack().Pop());
              }
              // Both loops walk sources from its end, because sources holds the items top first
              // and pushing in reverse restores their order.
              for (int i = count - 1; i >= 0; i--)
              {
                pInterpreter.GetOperandStack().Push(sources[i]); //copy 前n
              }
              for (int i = count - 1; i >= 0; i--)
              {
                pInterpreter.GetOperandStack().Push(sources[i]);	//copy 后n
              }
            }
            else
            {
              throw new System.InvalidProgramException(
                "copy command negative count");
            }
          }
          else if (pso is PSArray)
          {
            // With two arrays the top one is the destination; each element of the lower source
            // array is written into the destination at the same index, so the destination must
            // hold at least src.Count elements.
            PSArray dest = pso as PSArray;
            PSArray src = pInterpreter.GetOperandStack().Pop() as PSArray;
            if (src == null)
            {
              throw new System.InvalidProgramException(
                "copy Command Invalid Arguments");
            }
            // The value pushed is a new array holding the source's elements, built alongside the
            // writes into the destination.
            PSArray ns = new PSArray(src.Count);
            for (int i = 0; i < src.Count; i++)
            {
              dest[i] = src[i];
              ns.Add(src[i]);
            }
            pInterpreter.GetOperandStack().Push(ns);	//copy
          }
          else if (pso is PSDictionary)
          {
            throw new NotImplementedException(
              "copy command dictionary argument");
          }
          else if (pso is PSString)
          {
            throw new NotImplementedException(
              "copy command string argument");
          }
          else
          {
            throw new System.InvalidProgramException(
              "copy Command Invalid Arguments");
          }
        }
        else if (psname == ForAllName)//forall
        {
          // The procedure is on top and the array or dictionary is beneath it.
          PSObject proc = pInterpreter.GetOperandStack().Pop();
          PSObject dd = pInterpreter.GetOperandStack().Pop();
          if (proc is PSProcedure)
          {
            PSProcedure ps = proc as PSProcedure;
            if (dd is PSArray)
            {
              PSArray array = dd as PSArray;
              // For each element, pushes the element and runs the procedure. Any non-None result
              // ends the iteration; only Stop is handed up, so an exit inside the procedure just
              // ends forall.
              for (int i = 0; i < array.Count; i++)
              {
                pInterpreter.GetOperandStack().Push(array[i]);//forall
                PSObject.ExecuteReturnEnum r = ps.Execute(pInterpreter, false);//forall
                if (r != PSObject.ExecuteReturnEnum.None)
                {
                  if (r == PSObject.ExecuteReturnEnum.Stop)
                  {
                    executeReturnEnum = r;
                  }
                  break;
                }
              }
            }
            else if (dd is PSDictionary)
            {
              PSDictionary dict = dd as PSDictionary;
              // For a dictionary, each remaining pair is pushed as key then value before the
              // procedure runs, and a key no longer contained when its turn comes is skipped.
              List<PSObject> keys = dict.Keys;
              foreach (PSObject key in keys)
              {
                if (dict.ContainsKey(key))
                {
                  pInterpreter.GetOperandStack().Push(key);//forall
                  pInterpreter.GetOperandStack().Push(dict[key]);//forall
                  PSObject.ExecuteReturnEnum r = ps.Execute(pInterpreter, false);//forall
                  if (r != PSObject.ExecuteReturnEnum.None)
                  {
                    if (r == PSObject.ExecuteReturnEnum.Stop)
                    {
                      executeReturnEnum = r;
                    }
                    break;
                  }
                }
              }
            }
            else
            {
              throw new System.InvalidProgramException(
                "forall Command Invalid Arguments");
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "forall Command Invalid Arguments");
          }
        }
        else if (psname == DictName)//dict
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop(); //dict
          if (pso is PSNumber)
          {
            // The popped number becomes the new dictionary's capacity argument; the dictionary
            // starts with no entries.
            PSDictionary ret = new PSDictionary((pso as PSNumber).ValueInt);
            pInterpreter.GetOperandStack().Push(ret);	//dict
          }
          else
          {
            throw new System.InvalidProgramException(
              "dict Command Invalid Arguments");
          }
        }
        else if (psname == MaxLengthName)//maxlength
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//maxlength
          if (pso is PSDictionary)
          {
            // Reports the dictionary's Capcity value, the capacity it was created with or has
            // grown to, rather than its entry count.
            pInterpreter.GetOperandStack().Push(new PSNumber((pso as PSDictionary).Capcity));
          }
          else
          {
            throw new System.InvalidProgramException(
              "begin Command Invalid Arguments");
          }
        }
        else if (psname == BeginName)//begin
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//begin
          if (pso is PSDictionary)
          {
            // Makes the dictionary the newest on the interpreter's dictionary stack, so later
            // lookups and def see it first until end pops it.
            pInterpreter.GetDictStack().Push(pso as PSDictionary);
          }
          else
          {
            throw new System.InvalidProgramException(
              "begin Command Invalid Arguments");
          }
        }
        else if (psname == EndName)//end
        {
          // Pops whatever dictionary is newest, with no check that it came from begin.
          pInterpreter.GetDictStack().Pop();
        }
        else if (psname == DictBeginName)//<<
        {
          // Pushes the shared DictMark, which ">>" searches for; it is a separate object from the
          // "[" mark, so the two kinds of mark do not match each other.
          pInterpreter.GetOperandStack().Push(PSObject.DictMark);
        }
        else if (psname == DictEndName)//>>
        {
          // Pops value then key pairs until DictMark, so << /a 1 /b 2 >> first takes 2 and /b,
          // then 1 and /a. Name keys are stored by their string Name and other keys by the object
          // itself; a repeated key keeps the value nearest the mark because it is assigned last.
          PSDictionary dict = new PSDictionary(20);
          PSObject value = null;
          PSObject key = null;
          while (true)
          {
            value = pInterpreter.GetOperandStack().Pop();
            if (value == PSObject.DictMark)
            {
              break;
            }
            key = pInterpreter.GetOperandStack().Pop();
            if (key is PSName)
            {
              dict[(key as PSName).Name] = value;
            }
            else
            {
              dict[key] = value;
            }
          }
          pInterpreter.GetOperandStack().Push(dict);
        }
        else if (psname == LoadName)//load
        {
          PSName pso = pInterpreter.GetOperandStack().Pop() as PSName; //load
          if (pso != null)
          {
            // Looks the name up through the dictionary stack; a null result means no dictionary
            // defines it and the branch throws.
            PSObject value = pInterpreter.GetDictStack().Load(pso);
            if (value != null)
            {
              pInterpreter.GetOperandStack().Push(value);
            }
            else
            {
              throw new System.InvalidProgramException(
                "load Command Failed");
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "load Command Invalid Arguments");
          }
        }
        else if (psname == GetName)//get
        {
          PSObject indexOrname = pInterpreter.GetOperandStack().Pop(); //get
          PSObject obj = pInterpreter.GetOperandStack().Pop();//get

          // Dictionary lookup takes a name key; a missing entry comes back as null from the
          // indexer and is replaced by PSNull so the stack never receives a null.
          if (indexOrname is PSName && obj is PSDictionary)//get
          {
            PSDictionary dict = obj as PSDictionary;//get
            PSName key = indexOrname as PSName;//get
            PSObject value = dict[key];//get
            if (value == null) value = new PSNull();
            pInterpreter.GetOperandStack().Push(value);//get
          }
          else if (indexOrname is PSNumber && obj is PSArray)//get
          {
            // Array lookup takes an integer index; the element is pushed through the interpreter's
            // own Push rather than directly on the operand stack.
            int index = (indexOrname as PSNumber).ValueInt;//get
            PSArray array = obj as PSArray;//get
            pInterpreter.Push(array[index]);//get
          }
          else
          {
            throw new System.InvalidProgramException(
              "get Command Invalid Arguments");
          }
        }
        else if (psname == PutName)//put
        {
          // Operands are container, key or index, value, with the value on top.
          PSObject any = pInterpreter.GetOperandStack().Pop();//put
          PSObject indexOrname = pInterpreter.GetOperandStack().Pop();//put
          PSObject array = pInterpreter.GetOperandStack().Pop();//put
          if (indexOrname is PSName && array is PSDictionary)//put
          {
            PSDictionary dict = array as PSDictionary;//put
            PSName key = indexOrname as PSName;//put
            // Stores into the dictionary by name; an existing entry is replaced.
            dict[key] = any;//put
          }
          else if (indexOrname is PSNumber && array is PSArray)//put
          {
            PSArray arraynew = array as PSArray;//put
            PSNumber inum = indexOrname as PSNumber;//put
            arraynew[inum.ValueInt] = any;//put
          }
          else if (indexOrname is PSNumber && array is PSProcedure)
          {
            PSProcedure proc = array as PSProcedure;
            PSNumber index = indexOrname as PSNumber;
            // A procedure is indexed the same way as an array, so code can patch a procedure's
            // elements in place.
            proc[index.ValueInt] = any;
          }
          else if (indexOrname is PSNumber && array is PSString && any is PSNumber)
          {
            PSString str = array as PSString;
            PSNumber index = indexOrname as PSNumber;
            // For a string the value must be a number, and it is stored as the character with that
            // integer code; 65 stores 'A'.
            int t = (any as PSNumber).ValueInt;
            str[index.ValueInt] = (char)t;
          }
          else
          {
            throw new System.InvalidProgramException(
              "put Command Invalid Arguments");
          }
        }
        else if (psname == DefName)//def
        {
          // When the operand stack is empty and the interpreter is set to ignore underflow, def
          // does nothing at all instead of popping.
          if (pInterpreter.GetOperandStack().Count > 0 || (!pInterpreter.IgnoreStackUnderflow()))	//def
          {
            PSObject obj = pInterpreter.GetOperandStack().Pop();	//def
            PSObject name = pInterpreter.GetOperandStack().Pop();	//def
            if (name is PSName)	//def
            {
              // Stores the value under the name through the dictionary stack's indexer; a value is
              // popped before the key, so the key is the lower of the two operands.
              pInterpreter.GetDictStack()[name as PSName] = obj;	//def
            }
            else
            {
              throw new System.InvalidProgramException(
                "def Command Invalid Arguments");
            }
          }
        }
        else if (psname == KnownName)//known
        {
          PSObject ps1 = pInterpreter.GetOperandStack().Pop();
          PSObject ps2 = pInterpreter.GetOperandStack().Pop();
          if (ps1 is PSName && ps2 is PSDictionary)
          {
            // Only a name key in a dictionary is accepted; the result is a fresh boolean from the
            // dictionary's ContainsKey.
            PSBool ret = new PSBool((ps2 as PSDictionary).ContainsKey(ps1 as PSName));
            pInterpreter.GetOperandStack().Push(ret);
          }
          else
          {
            throw new System.InvalidProgramException(
              "known Command Invalid Arguments");
          }
        }
        else if (psname == WhereName)//where
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//where
          if (pso is PSName)	//where
          {
            // Asks the dictionary stack which dictionary defines the name. On success both the
            // dictionary and true are pushed, true on top; on failure only false is pushed.
            PSDictionary dict = pInterpreter.GetDictStack().Where(pso as PSName);//where
            if (dict != null)	//where
            {
              pInterpreter.GetOperandStack().Push(dict);	//where
              pInterpreter.GetOperandStack().Push(new PSBool(true));//where
            }
            else
            {
              pInterpreter.GetOperandStack().Push(new PSBool(false));//where
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "where Command Invalid Arguments");
          }
        }
        else if (psname == CurrentDictName)//currentdict
        {
          // Pushes the dictionary stack's current, systemdict or userdict dictionary itself, not a
          // copy, so changes made through it are visible to later lookups.
          pInterpreter.GetOperandStack().Push(pInterpreter.GetDictStack().CurrentDict);
        }
        else if (psname == SystemDictName)//systemdict
        {
          pInterpreter.GetOperandStack().Push(pInterpreter.GetDictStack().SystemDict);
        }
        else if (psname == UserDictName)//userdict
        {
          pInterpreter.GetOperandStack().Push(pInterpreter.GetDictStack().UserDict);
        }
        else if (psname == StringName)// string
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//string
          if (pso is PSNumber)	//string
          {
            // The popped number is passed to PSString as the new string's size.
            int size = (pso as PSNumber).ValueInt;	//string
            PSString pps = new PSString(size);	//string
            pInterpreter.GetOperandStack().Push(pps);	//string
          }
          else
          {
            throw new System.InvalidProgramException(
              "string Command Invalid Arguments");
          }
        }
        else if (psname == GetIntervalName)//getinterval
        {
          // Operands are container, index, count, with count on top. Example: (abcdef) 1 3
          // getinterval copies positions 1 to 3 and pushes (bcd).
          PSNumber count = pInterpreter.GetOperandStack().Pop() as PSNumber;	//getinterval
          PSNumber index = pInterpreter.GetOperandStack().Pop() as PSNumber;	//getinterval
          PSObject obj = pInterpreter.GetOperandStack().Pop();	//getinterval
          // count and index are null when the popped values were not numbers, so this check
          // rejects those as well as a missing container.
          if (count != null && index != null && obj != null)	//getinterval
          {
            int cnum = count.ValueInt;	//getinterval
            int inum = index.ValueInt;	//getinterval
            if (obj is PSString)	//getinterval
            {
              PSString s = obj as PSString;	//getinterval
              // The result is a new string or array; characters or elements are copied, so later
              // writes to the result do not change the source.
              PSString news = new PSString(cnum);	//getinterval
              for (int i = inum; i < cnum + inum; i++)	//getinterval
              {
                news[i - inum] = s[i];	//getinterval
              }
              pInterpreter.GetOperandStack().Push(news);	//getinterval
            }
            else if (obj is PSArray)	//getinterval
            {
              PSArray s = obj as PSArray;	//getinterval
              PSArray news = new PSArray(cnum);	//getinterval
              for (int i = inum; i < cnum + inum; i++)	//getinterval
              {
                news.Add(s[i]);	//getinterval
              }
              pInterpreter.GetOperandStack().Push(news);	//getinterval
            }
            else
            {
              throw new System.InvalidProgramException(
              "getinterval Command Invalid Arguments");
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "getinterval Command Invalid Arguments");
          }
        }
        else if (psname == PutIntervalName)//putinterval
        {
          // Operands are destination, index, source, with the source on top. Each source item is
          // written into the destination starting at the index, and nothing is pushed back.
          PSObject r = pInterpreter.GetOperandStack().Pop();//putinterval
          PSNumber index = pInterpreter.GetOperandStack().Pop() as PSNumber;//putinterval
          PSObject s = pInterpreter.GetOperandStack().Pop();//putinterval
          if (r != null && index != null && s != null)//putinterval
          {
            int inum = index.ValueInt;//putinterval
            if (s is PSString && r is PSString)//putinterval
            {
              PSString ss = s as PSString;//putinterval
              PSString rr = r as PSString;//putinterval
              // Example: destination (abcdef), index 2 and source (XY) write positions 2 and 3, so
              // the destination becomes (abXYef).
              for (int i = 0; i < rr.Length; i++)//putinterval
              {
                ss[i + inum] = rr[i]; //putinterval
              }
            }
            else if (s is PSArray && r is PSArray)//putinterval
            {
              PSArray ss = s as PSArray;//putinterval
              PSArray rr = r as PSArray;//putinterval
              for (int i = 0; i < rr.Count; i++)//putinterval
              {
                ss[i + inum] = rr[i]; //putinterval
              }

            }
            else
            {
              throw new System.InvalidProgramException(
              "putinterval Command Invalid Arguments");
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "putinterval Command Invalid Arguments");
          }
        }
        else if (psname == SearchName)//search
        {
          // The string to look for is on top and the string to search is beneath it; both are
          // compared by their Decoded text, taking the first occurrence.
          PSObject searchstring = pInterpreter.GetOperandStack().Pop();//search
          PSObject string1 = pInterpreter.GetOperandStack().Pop();//search
          if (searchstring is PSString && string1 is PSString)//search
          {
            PSString ss1 = searchstring as PSString;	//search
            PSString ss2 = string1 as PSString;	//search
            int index = ss2.Decoded.IndexOf(ss1.Decoded);	//search
            if (index >= 0)	//search
            {
              // pre holds the text before the match, and the variable named match holds the text
              // after it.
              string pre = ss2.Decoded.Substring(0, index);	//search
              string match = ss2.Decoded.Substring(index + ss1.Decoded.Length);	//search
              // Pushes the text after the match, then the matched text, then the text before it,
              // then true on top. Example: (abcdef) (cd) search leaves (ef) (cd) (ab) true.
              pInterpreter.GetOperandStack().Push(new PSString(match));	//search
              pInterpreter.GetOperandStack().Push(new PSString(ss1.Decoded));	//search
              pInterpreter.GetOperandStack().Push(new PSString(pre));	//search
              pInterpreter.GetOperandStack().Push(new PSBool(true));	//search
            }
            else
            {
              // With no match only a new string with the searched text and false are pushed.
              pInterpreter.GetOperandStack().Push(new PSString(ss2.Decoded));	//search
              pInterpreter.GetOperandStack().Push(new PSBool(false));	//search
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "search Command Invalid Arguments");
          }
        }
        else if (psname == EqName)//eq
        {
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//eq
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();	//eq
          // Equality is decided by the popped object's Equals override, so the meaning of equal
          // depends on each PS type.
          if (pso1.Equals(pso2))	//eq
          {
            pInterpreter.GetOperandStack().Push(new PSBool(true));	//eq
          }
          else
          {
            pInterpreter.GetOperandStack().Push(new PSBool(false));	//eq
          }
        }
        else if (psname == LeName)//le
        {
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//le
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();	//le
          // Both operands must be numbers; lower <= upper is compared as doubles, so 2 3 le pushes
          // true.
          if (pso2 is PSNumber && pso1 is PSNumber)	//le
          {
            pInterpreter.GetOperandStack().Push(new PSBool(
              ((pso2 as PSNumber).ValueDouble <= (pso1 as PSNumber).ValueDouble)));	//le
          }
          else
          {
            throw new System.InvalidProgramException(
              "le Command Invalid Arguments");
          }
        }
        else if (psname == NeName)//ne
        {
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//ne
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();	//ne
          // The exact negation of the eq test, using the same Equals call.
          if (!(pso1.Equals(pso2)))	//ne
          {
            pInterpreter.GetOperandStack().Push(new PSBool(true));	//ne
          }
          else
          {
            pInterpreter.GetOperandStack().Push(new PSBool(false));	//ne
          }
        }
        else if (psname == NotName)//not
        {
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//not
          if (pso1 is PSBool)	//not
          {
            // A boolean is negated logically; a number is negated bitwise on its integer value, so
            // 0 not gives -1 and 5 not gives -6.
            pInterpreter.GetOperandStack().Push(new PSBool(!((pso1 as PSBool).Value)));	//not
          }
          else if (pso1 is PSNumber)//not
          {
            pInterpreter.GetOperandStack().Push(new PSNumber(~((pso1 as PSNumber).ValueInt)));	//not
          }
          else
          {
            throw new System.InvalidProgramException(
              "not Command Invalid Arguments");
          }
        }
        else if (psname == OrName)//or
        {
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//or
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();	//or
          if (pso1 is PSBool && pso2 is PSBool)	//or
          {
            // Only booleans are accepted here, and the result is a logical or.
            bool ret = ((pso1 as PSBool).Value || (pso2 as PSBool).Value);	//or
            pInterpreter.GetOperandStack().Push(new PSBool(ret));	//or
          }
          else
          {
            throw new System.InvalidProgramException(
              "or Command Invalid Arguments");
          }
        }
        else if (psname == GtName)//gt
        {
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//gt
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();	//gt

          if (pso2 is PSNumber && pso1 is PSNumber)	//gt
          {
            PSNumber p1 = pso2 as PSNumber;	//gt
            PSNumber p2 = pso1 as PSNumber;	//gt
            // p1 is the lower operand, so 5 3 gt pushes true; only numbers are accepted.
            pInterpreter.GetOperandStack().Push(new PSBool((p1.ValueDouble > p2.ValueDouble)));	//gt
          }
          else
          {
            throw new System.InvalidProgramException(
              "gt command not support string");
          }
        }
        else if (psname == AndName)//and
        {
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//and
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();	//and
          if (pso1 is PSBool && pso2 is PSBool)	//and
          {
            // Only booleans are accepted here, and the result is a logical and.
            bool ret = ((pso1 as PSBool).Value && (pso2 as PSBool).Value);	//and
            pInterpreter.GetOperandStack().Push(new PSBool(ret));	//and
          }
          else
          {
            throw new System.InvalidProgramException(
              "and Command Invalid Arguments");
          }
        }
        else if (psname == TrueName)//true
        {
          // Each execution pushes a new boolean object rather than a shared constant.
          pInterpreter.GetOperandStack().Push(new PSBool(true));
        }
        else if (psname == FalseName)//false
        {
          pInterpreter.GetOperandStack().Push(new PSBool(false));
        }
        else if (psname == ExecName)//exec
        {
          PSObject obj = pInterpreter.GetOperandStack().Pop();	//exec
          // Returns the executed object's result, so an exit or stop raised inside it travels on
          // to the caller of exec.
          executeReturnEnum = obj.Execute(pInterpreter, false);	//exec
        }
        else if (psname == IfName)//if
        {
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//if
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();	//if
          // Operands are condition then procedure, procedure on top. If either has the wrong type
          // or the condition is false, both are simply dropped and nothing runs.
          if (pso1 is PSProcedure && pso2 is PSBool && (pso2 as PSBool).Value)	//if
          {
            executeReturnEnum = (pso1 as PSProcedure).Execute(pInterpreter, false);	//if
          }
        }
        else if (psname == IfElseName)//ifelse
        {
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();	//ifelse
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();	//ifelse
          PSObject pso3 = pInterpreter.GetOperandStack().Pop();	//ifelse
          // Operands are condition, true procedure, false procedure, with the false procedure on
          // top, so pso2 runs when pso3 is true and pso1 when it is false.
          if (pso1 is PSProcedure && pso2 is PSProcedure && pso3 is PSBool)	//ifelse
          {
            if ((pso3 as PSBool).Value)	//ifelse
            {
              executeReturnEnum = (pso2 as PSProcedure).Execute(pInterpreter, false);	//ifelse
            }
            else
            {
              executeReturnEnum = (pso1 as PSProcedure).Execute(pInterpreter, false);	//ifelse
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "ifelse Command Invalid Arguments");
          }
        }
        else if (psname == ForName)//for
        {
          // Operands are initial, increment, limit and procedure, with the procedure on top; all
          // numbers are taken as floats.
          PSObject proc = pInterpreter.GetOperandStack().Pop();	//for
          PSObject end = pInterpreter.GetOperandStack().Pop();	//for
          PSObject inc = pInterpreter.GetOperandStack().Pop();	//for
          PSObject initial = pInterpreter.GetOperandStack().Pop();	//for
          if (initial is PSNumber && inc is PSNumber && end is PSNumber && proc is PSProcedure)	//for
          {
            float start_f = (initial as PSNumber).ValueFloat;	//for
            float inc_f = (inc as PSNumber).ValueFloat;	//for
            float end_f = (end as PSNumber).ValueFloat;	//for
            // A positive increment counts up while the control value is at most the limit; zero or
            // negative counts down while it is at least the limit. Example: 1 2 6 pushes 1, 3 and
            // 5 before each run, and 6 is never reached.
            if (inc_f > 0)	//for
            {
              for (float num = start_f; num <= end_f; num += inc_f)	//for
              {
                // Each control value is pushed before the procedure runs, and the procedure is
                // expected to consume it.
                pInterpreter.GetOperandStack().Push(new PSNumber(num));	//for
                PSObject.ExecuteReturnEnum ret = (proc as PSProcedure).Execute(pInterpreter, false);	//for
                // Any non-None result ends the loop; Exit is absorbed here while Stop is handed up
                // to the caller.
                if (ret != PSObject.ExecuteReturnEnum.None)	//for
                {
                  if (ret == PSObject.ExecuteReturnEnum.Stop)
                  {
                    executeReturnEnum = ret;
                  }
                  break;
                }
              }
            }
            else
            {
              for (float num = start_f; num >= end_f; num += inc_f)	//for
              {
                pInterpreter.GetOperandStack().Push(new PSNumber(num));	//for
                PSObject.ExecuteReturnEnum ret = (proc as PSProcedure).Execute(pInterpreter, false);	//for
                if (ret != PSObject.ExecuteReturnEnum.None)	//for
                {
                  if (ret == PSObject.ExecuteReturnEnum.Stop)
                  {
                    executeReturnEnum = ret;
                  }
                  break;
                }
              }
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "for Command Invalid Arguments");
          }
        }
        else if (psname == RepeatName)//repeat
        {
          PSObject proc = pInterpreter.GetOperandStack().Pop();	//repeat
          PSObject num = pInterpreter.GetOperandStack().Pop();	//repeat
          if (proc is PSProcedure && num is PSNumber)	//repeat
          {
            // A count of zero or less runs the procedure no times; each run can still end early
            // through exit or stop.
            int count = (num as PSNumber).ValueInt;	//repeat
            PSProcedure ps = proc as PSProcedure;	//repeat
            for (int i = 0; i < count; i++)	//repeat
            {
              PSObject.ExecuteReturnEnum ret = ps.Execute(pInterpreter, false);	//repeat
              if (ret != PSObject.ExecuteReturnEnum.None)	//repeat
              {
                if (ret == PSObject.ExecuteReturnEnum.Stop)
                {
                  executeReturnEnum = ret;
                }
                break;
              }
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "repeat Command Invalid Arguments");
          }
        }
        else if (psname == LoopName)//loop
        {
          PSObject proc = pInterpreter.GetOperandStack().Pop();	//loop
          if (proc is PSProcedure)	//loop
          {
            PSProcedure ps = proc as PSProcedure;	//loop
            PSObject.ExecuteReturnEnum ret = PSObject.ExecuteReturnEnum.None;	//loop
            // Repeats until the procedure returns anything but None, so only an exit or stop ends
            // it; only Stop is returned upward.
            while (ret == PSObject.ExecuteReturnEnum.None)	//loop
            {
              ret = ps.Execute(pInterpreter, false);	//loop
            }
            if (ret == PSObject.ExecuteReturnEnum.Stop)
            {
              executeReturnEnum = ret;
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "loop Command Invalid Arguments");
          }
        }
        else if (psname == ExitName)//exit
        {
          // Exit and stop do no work of their own; they only set the return value, and the
          // enclosing loop or stopped branch decides what it means.
          executeReturnEnum = PSObject.ExecuteReturnEnum.Exit;
        }
        else if (psname == StopName)//stop
        {
          executeReturnEnum = PSObject.ExecuteReturnEnum.Stop;
        }
        else if (psname == StoppedName)//stopped
        {
          // Runs the popped object and pushes true only if it ended with Stop. The Stop is
          // consumed here, because this branch still returns None.
          PSObject obj = pInterpreter.GetOperandStack().Pop();	//stopped
          PSObject.ExecuteReturnEnum ret =
            obj.Execute(pInterpreter, false);	//stopped
          pInterpreter.Push(new PSBool(ret == PSObject.ExecuteReturnEnum.Stop));	//stopped
        }
        else if (psname == CvxName)//cvx
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();
          PSArray pa = pso as PSArray;	//cvx
          PSProcedure pproc = pso as PSProcedure;	//cvx
          // An array that is not already a procedure is copied element by element into a new
          // procedure, and the copy is pushed in its place.
          if (pa != null && pproc == null)	//cvx
          {
            pproc = new PSProcedure(pa.Count);	//cvx 把数组转化为过程
            for (int i = 0; i < pa.Count; i++)	//cvx
            {
              pproc.Add(pa[i]);	//cvx
            }
            pInterpreter.GetOperandStack().Push(pproc);	//cvx
          }
          else
          {
            (pso as PSObject).Executable = true;
            // Any other object, a procedure included, is flagged executable in place and the same
            // object is pushed back.
            pInterpreter.GetOperandStack().Push(pso);	//cvx
          }
        }
        else if (psname == TypeName)//type
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//type
          string type = null;	//type
          // The tests run in this order, so an object matching more than one check gets the first
          // name; the mark test compares against the shared mark object, and an object matching no
          // test throws.
          if (pso is PSArray)	//type
          {
            type = "arraytype";	//type
          }
          else if (pso is PSBool)	//type
          {
            type = "booleantype";	//type
          }
          else if (pso is PSDictionary)	//type
          {
            type = "dicttype";	//type
          }
          else if (pso is PSFile)	//type
          {
            type = "filetype";	//type
          }
          else if (pso is PSNumber)	//type
          {
            PSNumber psn = pso as PSNumber;	//type
            if (psn.IsInteger())	//type
            {
              type = "integertype";	//type
            }
            else
            {
              type = "realtype";	//type
            }
          }
          else if (pso == PSObject.Mark)	//type
          {
            type = "marktype";	//type
          }
          else if (pso is PSName)	//type
          {
            type = "nametype";	//type
          }
          else if (pso is PSNull)	//type
          {
            type = "nulltype";	//type
          }
          else if (pso is PSOperator)	//type
          {
            type = "operatortype";	//type
          }
          else if (pso is PSString)	//type
          {
            type = "stringtype";	//type
          }
          if (type == null)	//type
          {
            throw new System.InvalidProgramException(
              "type Command Invalid Arguments");	//type
          }
          // The type is pushed as a newly built name such as integertype.
          pInterpreter.GetOperandStack().Push(new PSName(type));	//type
        }
        else if (psname == XCheckName)//xcheck
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//xcheck
          // Reports the object's own Executable flag, which cvx and cvn set.
          pInterpreter.GetOperandStack().Push(new PSBool(pso.Executable));	//xcheck
        }
        else if (psname == ExecuteOnlyName)//executeonly
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//executeonly
          // executeonly, noaccess and readonly set a flag on the object itself and push it back,
          // so every reference to that object sees the change.
          pso.ExecuteOnly = true;	//executeonly
          pInterpreter.GetOperandStack().Push(pso);	//executeonly
        }
        else if (psname == NoAccessName)//noaccess
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//noaccess
          pso.NoAccess = true;	//noaccess
          pInterpreter.GetOperandStack().Push(pso);	//noaccess
        }
        else if (psname == ReadOnlyName)//readonly
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//readonly
          pso.ReadOnly = true;	//readonly
          pInterpreter.GetOperandStack().Push(pso);	//readonly
        }
        else if (psname == CviName)//cvi
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();
          if (pso is PSNumber)
          {
            // A number keeps its value but is flagged integer; a string is parsed from its Decoded
            // text by the PSNumber string constructor.
            PSNumber psnum = new PSNumber((pso as PSNumber).ValueDouble);
            psnum.SetInteger(true);
            pInterpreter.GetOperandStack().Push(psnum);
          }
          else if (pso is PSString)
          {
            PSNumber psnum = new PSNumber((pso as PSString).Decoded);
            psnum.SetInteger(true);
            pInterpreter.GetOperandStack().Push(psnum);
          }
          else
          {
            throw new System.InvalidProgramException(
              "cvr Command Invalid Arguments");
          }
        }
        else if (psname == CvnName)//cvn
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();	//cvn
          if (pso is PSString)
          {
            PSString pss = pso as PSString;
            // The new name takes its text from the string's Decoded value and copies the string's
            // executable flag.
            PSName psname1 = new PSName(pss.Decoded);
            psname1.Executable = pss.Executable;
            pInterpreter.GetOperandStack().Push(psname1);
          }
          else
          {
            throw new System.InvalidProgramException(
              "cvn Command Invalid Arguments");
          }
        }
        else if (psname == CvrName)//cvr
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();
          if (pso is PSNumber)
          {
            // Like cvi but clears the integer flag, so the same value is treated as a real.
            PSNumber psnum = new PSNumber((pso as PSNumber).ValueDouble);
            psnum.SetInteger(false);
            pInterpreter.GetOperandStack().Push(psnum);
          }
          else if (pso is PSString)
          {
            PSNumber psnum = new PSNumber((pso as PSString).Decoded);
            psnum.SetInteger(false);
            pInterpreter.GetOperandStack().Push(psnum);
          }
          else
          {
            throw new System.InvalidProgramException(
              "cvr Command Invalid Arguments");
          }
        }
        else if (psname == CvsName)//cvs
        {
          // The buffer string is on top and the value to convert is beneath it.
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();
          PSObject pso2 = pInterpreter.GetOperandStack().Pop();
          if (pso1 is PSString)
          {
            PSString pss = pso1 as PSString;
            string value = null;
            if (pso2 is PSNumber)
            {
              value = (pso2 as PSNumber).ToString();
            }
            else if (pso2 is PSBool)
            {
              value = (pso2 as PSBool).ToString();
            }
            else if (pso2 is PSString)
            {
              value = (pso2 as PSString).Decoded;
            }
            else if (pso2 is PSName)
            {
              value = (pso2 as PSName).Name;
            }
            else if (pso2 is PSOperator)
            {
              value = (pso2 as PSOperator).Name.Name;
            }
            else
            {
              // Types with no text form produce the fixed placeholder text.
              value = "--nostringval--";
            }
            // Copies the text into the buffer character by character, so the buffer must be at
            // least as long as the text; the value pushed afterwards is a new string holding just
            // the text.
            for (int i = 0; i < value.Length; i++)
            {
              pss[i] = value[i];
            }
            pInterpreter.GetOperandStack().Push(new PSString(value));
          }
          else
          {
            throw new System.InvalidProgramException(
              "cvs Command Invalid Arguments");
          }
        }
        else if (psname == CloseFileName)//closefile
        {
          PSObject pso = pInterpreter.GetOperandStack().Pop();
          // Only an encrypted file is acted on; closing any other object just pops it.
          if (pso is PSEncryptedFile)
          {
            PSEncryptedFile file = (PSEncryptedFile)pso;
            // Pops the dictionary stack entry pushed by eexec when the encrypted file was opened,
            // so eexec and closefile must stay paired.
            pInterpreter.GetDictStack().Pop();
            // The file stack is popped only when this file is its current file.
            if (file == pInterpreter.GetFileStack().CurrentFile)
            {
              pInterpreter.GetFileStack().Pop();
            }
            if (pInterpreter.IsBinaryFont())
            {
              // For a binary font, six more bytes are read and discarded from the interpreter's
              // input file after the encrypted section.
              for (int i = 0; i < 6; i++)
              {
                pInterpreter.GetInputFile().ReadByte();
              }
            }
          }
        }
        else if (psname == ReadStringName)//readstring
        {
          // The buffer string is on top and the file beneath it.
          PSObject pso = pInterpreter.GetOperandStack().Pop();
          PSObject pso1 = pInterpreter.GetOperandStack().Pop();
          if (pso is PSString && pso1 is PSFile)
          {
            PSString vps = (PSString)pso;
            PSFile file = (PSFile)pso1;
            PSBool fbl = new PSBool(true);
            StringBuilder sb = new StringBuilder();
            // Reads up to the buffer's length in bytes, each byte becoming one character. If the
            // file ends first, reading stops and the flag becomes false.
            for (int i = 0; i < vps.Length; i++)
            {
              int ret = file.ReadByteNoEOLCheck();
              if (ret == -1)
              {
                fbl = new PSBool(false);
                break;
              }
              sb.Append((char)ret);
            }
            // Pushes a new string with only the bytes actually read, followed by the flag on top;
            // the buffer itself is not written.
            PSString vps1 = new PSString(sb.ToString());
            pInterpreter.GetOperandStack().Push(vps1);
            pInterpreter.GetOperandStack().Push(fbl);
          }
          else
          {
            throw new System.InvalidProgramException(
              "ifelse Command Invalid Arguments");
          }
        }
        else if (psname == StatusName)//status
        {
          // The operand is popped before the exception, so the stack is one shorter when it is
          // thrown.
          pInterpreter.GetOperandStack().Pop();
          throw new System.InvalidProgramException("status command not implemented");
        }
        else if (psname == CurrentFileName)//currentfile
        {
          // Pushes whatever file is current on the interpreter's file stack, which is the
          // encrypted file after eexec.
          pInterpreter.GetOperandStack().Push(pInterpreter.GetFileStack().CurrentFile);
        }
        else if (psname == FindResourceName)//findresourse
        {
          // Operands are key then category, category on top.
          PSObject op2 = pInterpreter.GetOperandStack().Pop();
          PSObject op1 = pInterpreter.GetOperandStack().Pop();
          if (op2 is PSName && op1 is PSName)
          {
            string str1 = (op2 as PSName).Name;
            string str2 = (op1 as PSName).Name;
            // Both spellings of the ProcSet category are accepted, but the only key found is
            // CIDInit, which pushes the interpreter's CIDInit dictionary; anything else throws.
            switch (str1)
            {
              case "Procset":
              case "ProcSet":
                switch (str2)
                {
                  case "CIDInit":
                    pInterpreter.GetOperandStack().Push(pInterpreter.GetCIDInitDict());
                    break;
                  default:
                    throw new System.InvalidProgramException(
                      "findresource Command resource not found");
                }
                break;
              default:
                throw new System.InvalidProgramException(
                  "findresource Command resource not found");
            }
          }
          else
          {
            throw new System.InvalidProgramException(
              "findresource Command Invalid Arguments");
          }
        }
        else if (psname == DefineResourceName || psname == DifineResourceName)//defineresourse or difineresource
        {
          // Operands are key, instance dictionary and category, with the category on top.
          PSName s = pInterpreter.GetOperandStack().Pop() as PSName;
          PSDictionary d = pInterpreter.GetOperandStack().Pop() as PSDictionary;
          PSName c = pInterpreter.GetOperandStack().Pop() as PSName;
          // Only the CMap category stores anything: the dictionary is added to the interpreter's
          // CMap resources under its key if that key is not already there, so the first definition
          // of a key is kept.
          switch (s.Name)
          {
            case "CMap":
              PSDictionary ff = pInterpreter.GetCMapResources();
              if (!ff.ContainsKey(c))
              {
                ff[c] = d;
              }
              break;
          }
          // The instance dictionary is pushed back whichever category was given.
          pInterpreter.GetOperandStack().Push(d);
        }
        else if (psname == BeginCMapName)//begincmap
        {
          // Pushes the CIDInit dictionary and then a new dictionary of capacity 12, so the new one
          // is the newest when the CIDInit dictionary's own begincmap handling runs.
          pInterpreter.GetDictStack().Push(pInterpreter.GetCIDInitDict());
          pInterpreter.GetDictStack().Push(new PSDictionary(12));
          pInterpreter.GetCIDInitDict().ExecuteKey(pInterpreter, psname);
        }
        else if (psname == BindName)//bind
        {
          PSProcedure p = pInterpreter.GetOperandStack().Pop() as PSProcedure;
          // The procedure is bound in place and the same procedure object is pushed back.
          BindProcedure(pInterpreter, p);
          pInterpreter.GetOperandStack().Push(p);
        }
        else if (psname == MatrixName)//matrix
        {
          // Pushes a new identity matrix [1 0 0 1 0 0] on each call.
          PSArray a = new PSArray(6);
          a.Add(new PSNumber(1d));
          a.Add(new PSNumber(0d));
          a.Add(new PSNumber(0d));
          a.Add(new PSNumber(1d));
          a.Add(new PSNumber(0d));
          a.Add(new PSNumber(0d));
          pInterpreter.GetOperandStack().Push(a);
        }
        else if (psname == DefaultMatrixName)//defaultmatrix
        {
          // Pops the given array and pushes the same array back unchanged.
          PSArray ctm = pInterpreter.GetOperandStack().Pop() as PSArray;
          pInterpreter.GetOperandStack().Push(ctm);
        } 
        else if (psname == DTransformName)//dtransform
        {
          // Operands are dx, dy and a matrix, with the matrix on top; any other top operand
          // throws.
          PSObject t1 = pInterpreter.GetOperandStack().Pop();
          PSObject t2 = pInterpreter.GetOperandStack().Pop();
          PSArray ctm = null;
          PSNumber x = null;
          PSNumber y = null;
          if (t1 is PSArray)
          {
            ctm = t1 as PSArray;
            y = t2 as PSNumber;
            x = pInterpreter.GetOperandStack().Pop() as PSNumber;
          }
          else
          {
            throw new System.InvalidProgramException("dtransform ctm not supported");
          }

          // If dx or dy are not numbers, all three operands stay popped and nothing is pushed.
          if (ctm != null && x != null && y != null)
          {
            float a = (ctm[0] as PSNumber).ValueFloat;
            float b = (ctm[1] as PSNumber).ValueFloat;
            float c = (ctm[2] as PSNumber).ValueFloat;
            float d = (ctm[3] as PSNumber).ValueFloat;
            float tx = (ctm[4] as PSNumber).ValueFloat;
            float ty = (ctm[5] as PSNumber).ValueFloat;
            // The matrix is built with zero offsets, so only a, b, c and d act on the pair and the
            // distance is transformed without translation.
            Matrix m = new Matrix(a,b,c,d,0,0);//ctm
            PointF[] pfs = new PointF[] { new PointF(x.ValueFloat,y.ValueFloat) };//dtransform the point
            GraphicUtil.TransformPoints(m, pfs);//dtransform transform the point
            x = new PSNumber(pfs[0].X);
            y = new PSNumber(pfs[0].Y);
            // Pushes the transformed x and then y, so dy ends on top as it came in.
            pInterpreter.GetOperandStack().Push(x);
            pInterpreter.GetOperandStack().Push(y);
          }
        }
        else if (psname == DefineFontName)//definefont
        {
          // The font dictionary is on top and its name beneath it.
          PSObject dict = pInterpreter.GetOperandStack().Pop();
          PSObject name = pInterpreter.GetOperandStack().Pop();
          if (dict is PSDictionary && name is PSName)
          {
            // Records the font in the interpreter's font directory under its name, makes it the
            // current font and pushes the dictionary back. With wrong operand types both are
            // dropped and nothing is pushed.
            pInterpreter.GetFontDirectory()[name as PSName] = dict;
            pInterpreter.SetCurrentFont(dict as PSDictionary);
            pInterpreter.GetOperandStack().Push(dict);
          }
        }
        else if (psname == FindFontName)//findfont
        {
          PSObject obj = pInterpreter.GetOperandStack().Pop();
          if (obj is PSName)
          {
            // Looks the name up in the font directory and casts the value to a dictionary before
            // pushing it.
            PSDictionary dict = (PSDictionary)pInterpreter.GetFontDirectory()[obj as PSName];
            pInterpreter.GetOperandStack().Push(dict);
          }
          else
          {
            throw new System.InvalidProgramException(
              "findfont Command Invalid Arguments");
          }
        }
        else if (psname == FontDirectoryName)//FontDirectory
        {
          // Pushes the interpreter's font directory itself, so entries added through it are seen
          // by findfont.
          pInterpreter.GetOperandStack().Push(pInterpreter.GetFontDirectory());
        }
        else if (psname == StandardEncodingName)//StandardEncoding
        {
          // Pushes the result of Clone on the shared StandardEncoding rather than the shared
          // object itself.
          pInterpreter.GetOperandStack().Push(Encodings.StandardEncoding.Clone());
        }
        else if (psname == EExecName)//eexec
        {
          // Accepts a file or a string as the source of the encrypted section.
          PSObject ob = pInterpreter.GetOperandStack().Pop();
          PSEncryptedFile file = null;
          if (!((ob is PSFile) || (ob is PSString)))
          {
            throw new System.InvalidProgramException(
              "eexec Command Invalid Arguments");
          }
          else
          {
            // Pushes systemdict onto the dictionary stack for the span of the encrypted section;
            // closefile pops it again.
            pInterpreter.GetDictStack().Push(pInterpreter.GetDictStack().SystemDict);
            if (ob is PSFile)
            {
              // A file source is wrapped through its stream together with the interpreter, a
              // string source through the string alone.
              file = new PSEncryptedFile(pInterpreter, ((PSFile)ob).GetStream());
            }
            else
            {
              file = new PSEncryptedFile((PSString)ob);
            }
          }
          // Making the encrypted file current means currentfile and the interpreter read from it
          // until closefile pops it.
          pInterpreter.GetFileStack().Push(file);
        }
      }
      // None unless a control branch stored Exit or Stop or passed up a result from a procedure it
      // ran.
      return executeReturnEnum;
    }
    /// <summary>
    /// Replaces each executable name in the procedure that resolves to an operator with that
    /// operator object, so later runs skip the name lookup. Names that resolve to anything else, or
    /// to nothing, stay as names.
    /// </summary>
    private void BindProcedure(PSInterpreter interpreter, PSProcedure procedure)
    {
      for (int i = 0; i < procedure.Count; i++)
      {
        PSObject psob = procedure[i];
        if (psob is PSName)
        {
          PSName psname = psob as PSName;
          if (psname.Executable)
          {
            // Resolution goes through the dictionary stack as it stands when bind runs, so the
            // operator recorded is the one visible at that moment.
            PSObject value = interpreter.GetDictStack().Load(psname);
            if (value is PSOperator)
            {
              procedure[i] = value;
            }
          }
        }
        else if (psob is PSProcedure)
        {
          PSProcedure ps = psob as PSProcedure;
          // Nested procedures are bound recursively unless flagged read-only, which leaves them
          // unchanged.
          if (!ps.ReadOnly)
          {
            BindProcedure(interpreter, ps);
          }
        }
      }
    }
  }
}
