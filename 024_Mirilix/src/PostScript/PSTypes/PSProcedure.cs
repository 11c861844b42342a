/*
 * Represents an executable array, a PostScript procedure: it reuses PSArray's parsing and storage,
 * but parsing ends at the procedure delimiter, the object starts executable and tree nodes are
 * labelled Procedure. Executing it either pushes it as data or runs its elements in order, keeping
 * itself on the execution stack while they run.
 */
using Mirilix.PostScript;
using Mirilix.PostScript.Dictionaries;
using Mirilix.Fonts;

namespace Mirilix.PostScript.PSTypes
{
	public class PSProcedure : PSArray
	{
		internal PSProcedure(PSInterpreter pInterpreter)
			: base(pInterpreter)
		{
			
		}

        public PSProcedure(int pCapacity)
            : base(pCapacity)
        {

        }

        public PSProcedure()
        {

        }

        protected PSProcedure(PSProcedure pPSProcedure) : base(pPSProcedure)
        {
            
        }

        protected override bool IsExcecutablePrivate
        {
            get
            {
                return true;
            }
        }

        protected override string TypeName
        {
            get
            {
                return "Procedure";
            }
        }

        protected override PSObject Delimeter
        {
            get
            {
                return PSObject.END_PROCEDURE_DELIMETER;
            }
        }
        
        public override ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            // Direct execution, which is how a procedure inside another procedure's body is
            // reached, only pushes it as an operand.
            if (pDirect == true)
            {
                pInterpreter.OperandStack.Push(this);
            }
            else
            {
                int iObjs = base.Count;

                if (iObjs > 0)
                {
                    pInterpreter.ExecutionStack.Push(this);

                    for (int iObjIndex = 0; iObjIndex < iObjs; iObjIndex++)
                    {
                        PSObject oObj = this[iObjIndex];

                        // The procedure leaves the execution stack before its last element runs:
                        // with three elements it is pushed, elements 0 and 1 run, then it is
                        // popped and element 2 runs.
                        if (iObjIndex == (iObjs - 1))
                        {
							pInterpreter.ExecutionStack.Pop();
                        }

                        ExecuteReturnEnum eReturn = oObj.Execute(pInterpreter, true);

                        if (eReturn != ExecuteReturnEnum.None)
                        {
							// On an early Exit or Stop the pending pop is done here; after the
							// last element the pop has already happened.
							if (iObjIndex != (iObjs - 1))
							{
								pInterpreter.ExecutionStack.Pop();
							}

                            return eReturn;
                        }
                    }
                }
            }

            return ExecuteReturnEnum.None;
        }

        public override PSObject Clone()
        {
            return new PSProcedure(this);
        }
	}
}
