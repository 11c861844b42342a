/*
 * Holds an ordered list of PostScript objects, filled either by parsing tokens from the
 * interpreter or by adding objects in code. Every constructor takes its executable flag from a
 * virtual property. The closing delimiter and the tree label are also virtual, so a subclass such
 * as PSProcedure reuses the same parsing, storage and copying. Executing an array only pushes it
 * onto the operand stack.
 */
using System.Collections.Generic;

using Mirilix.PostScript;
using Mirilix.PostScript.Dictionaries;
using Mirilix.Fonts;

namespace Mirilix.PostScript.PSTypes
{
	public class PSArray : PSObject
	{
		private List<PSObject> m_oObjects;

		internal PSArray(PSInterpreter pInterpreter)
		{
			m_oObjects = new List<PSObject>();
            // The virtual property is read inside the constructor, so a subclass override such as
            // PSProcedure's already applies here and the object starts executable.
            m_bExecutable = IsExcecutablePrivate;

            Parse(pInterpreter);
		}

		public PSArray(int pCapacity)
        {
            m_oObjects = new List<PSObject>(pCapacity);
            m_bExecutable = IsExcecutablePrivate;
        }

        internal PSArray()
        {
            m_oObjects = new List<PSObject>();
            m_bExecutable = IsExcecutablePrivate;
        }

        protected PSArray(PSArray pArray)
        {
            // The element references are copied into a new list, so the clone can grow or shrink
            // on its own while its elements stay shared with the source.
            m_oObjects = new List<PSObject>(pArray.m_oObjects);
            m_bExecutable = IsExcecutablePrivate;
        }

        protected virtual bool IsExcecutablePrivate
        {
            get
            {
                return false;
            }
        }

        protected virtual string TypeName
        {
            get
            {
                return "Array";
            }
        }

        protected virtual PSObject Delimeter
        {
            get
            {
                return END_ARRAY_DELIMETER;
            }
        }

		/// <summary>
		/// Pulls objects until this type's closing delimiter or the end of input. Neither sentinel
		/// is stored, and both are matched by reference, so an array with no closing bracket ends
		/// at the end of input with what was read so far.
		/// </summary>
		private void Parse(PSInterpreter pInterpreter)
		{
			PSObject oObj = null;

			while (true)
			{
				oObj = pInterpreter.NextObject();

				if ((oObj == Delimeter) || (oObj == EOF_OBJ))
				{
					break;
				}

				m_oObjects.Add(oObj);
			}
		}

		public void Add(PSObject pVal)
		{
			m_oObjects.Add(pVal);
		}

        public void AddFront(PSObject pVal)
        {
            m_oObjects.Insert(0, pVal);
        }

		public PSObject this[int pIndex]
		{
			get
			{
				return m_oObjects[pIndex];
			}

			set
			{
				m_oObjects[pIndex] = value;
			}
		}

		public int Count
		{
			get
			{
				return m_oObjects.Count;
			}
		}

		public override PSObject Clone()
		{
			return new PSArray(this);
		}

        public override void AddTreeNodes(ITreeNodeFactory pFactory, ITreeNode pTreeNode)
        {
            for (int iIter = 0; iIter < m_oObjects.Count; iIter++)
            {
                // Labels are the type name and the zero-based index, e.g. "Procedure: 2" for the
                // third element of a procedure.
                ITreeNode oTreeNode = pFactory.Create(TypeName + ": " + iIter);
                PSObject pObject = m_oObjects[iIter];
                pObject.AddTreeNodes(pFactory, oTreeNode);
                pTreeNode.AddChild(oTreeNode);
            }
        }

        public override ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            pInterpreter.OperandStack.Push(this);

            return base.Execute(pInterpreter, pDirect);
        }
	}
}
