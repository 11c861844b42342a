/*
 * Defines an executable array whose parsing ends at the closing-brace sentinel and which runs its
 * items when executed indirectly.
 */
namespace Mirilix.PostScript.PSTypes
{
	internal class PSProcedure : PSArray
	{
		internal PSProcedure(PSInterpreter pInterpreter) : base(pInterpreter) { }
		internal PSProcedure(int pCapacity) : base(pCapacity) { }
		internal PSProcedure() : base() { }
		protected PSProcedure(PSProcedure pPSProcedure) : base(pPSProcedure) { }

		protected override bool IsExcecutablePrivate 
		{
			get { return true; }
		}

		protected override string TypeName
		{
			get { return "Procedure"; }
		}

		protected override PSObject Delimeter
		{
			get { return PSObject.EndProcedure; }
		}

		public override PSObject.ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
		{
            // Direct execution, as when Run meets a procedure in the input, only pushes it, so it
            // waits on the operand stack as data.
            if (pDirect)
            {
                pInterpreter.OperandStack.Push(this);
            }
            else
            {
                // execute all procedures
                int nCount = this.Count;
                // An empty procedure does nothing and returns None.
                if (nCount > 0)
                {
                    // The procedure stays on the execution stack while its items run, and is popped
                    // before the last item.
                    pInterpreter.ExecutionStack.Push(this);
                    for (int i = 0; i < nCount; i++)
                    {

                        PSObject obj = this[i];
                        if (i == nCount - 1)
                        {
                            // Last item must be executed directly to allow tail recursion.
                            pInterpreter.ExecutionStack.Pop();
                        }

                        // Items run with pDirect true, so a nested procedure is pushed, not run,
                        // while names and operators execute.
                        PSObject.ExecuteReturnEnum ret = obj.Execute(pInterpreter, true);

                        // Any result other than None stops the loop and is passed up; the
                        // procedure is popped here only if the last-item step has not already
                        // popped it.
                        if (ret != PSObject.ExecuteReturnEnum.None)
                        {
                            if (i != nCount - 1)
                                pInterpreter.ExecutionStack.Pop();
                            return ret;
                        }
                    }
                }
            }
            return PSObject.ExecuteReturnEnum.None;
		}

		public override PSObject Clone()
		{
			return new PSProcedure(this);
		}
	}
}
