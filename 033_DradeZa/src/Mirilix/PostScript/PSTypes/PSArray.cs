/*
 * Holds a PostScript array as a list of objects, filled either by adding items or by parsing. The
 * constructor that takes an interpreter calls ParseObject repeatedly until it meets the Delimeter
 * sentinel or the end of the stream. The virtual IsExcecutablePrivate, TypeName and Delimeter let
 * PSProcedure reuse this parsing and storage with different settings. Executing an array pushes it
 * onto the operand stack.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Mirilix.PostScript.PSTypes
{
	internal class PSArray : PSObject
	{
		private List<PSObject> m_oPSObjects;

		internal PSArray(PSInterpreter pInterpreter)
		{
            
			m_oPSObjects = new List<PSObject>();
			// This virtual read inside a constructor reaches the subclass override, so a
			// PSProcedure is executable from construction.
			m_bExecutable = IsExcecutablePrivate;
			m_Parse(pInterpreter);
		}
        internal PSArray(int pCapacity)
        {
            m_oPSObjects = new List<PSObject>(pCapacity);
            m_bExecutable = IsExcecutablePrivate;
        }
        internal PSArray()
        {
            m_oPSObjects = new List<PSObject>();
            m_bExecutable = IsExcecutablePrivate;
        }
		protected PSArray(PSArray pArray)
		{
            // Copies the list but shares the element objects, so replacing a slot in a clone
            // leaves the original alone, while changes inside an element show in both.
            m_oPSObjects = new List<PSObject>(pArray.m_oPSObjects);
			m_bExecutable = IsExcecutablePrivate;
		}

		protected virtual bool IsExcecutablePrivate
		{
			get { return false; }
		}

		protected virtual string TypeName
		{
			get { return "Array"; }
		}

		protected virtual PSObject Delimeter
		{
			get { return PSObject.EndArray;  }
		}

		private void m_Parse(PSInterpreter oInterpreter)
		{
			while(true)
			{
				PSObject oObj = oInterpreter.ParseObject();
				if (oObj == Delimeter)
					break;
				if (oObj == PSObject.EndOfStream)
					break;
				m_oPSObjects.Add(oObj);
			}
		}

        public void Add(PSObject pVal)
        {
            m_oPSObjects.Add(pVal);
        }

        public void AddFront(PSObject pVal)
        {
            // Inserting at index 0 shifts every existing element, so the cost grows with Count.
            m_oPSObjects.Insert(0, pVal);
        }

		public PSObject this[int pIndex] 
		{ 
			get { return m_oPSObjects[pIndex];}
			set { m_oPSObjects[pIndex] = value;}
		}

		public int Count { get { return m_oPSObjects.Count; } }

		public override PSObject Clone()
		{
			return new PSArray(this);
		}

		/// <summary>
		/// Adds it self along with the classes contained in the object to the tree node for debugging
		/// </summary>
		/// <param name="pTreeNode"></param>
		public override void AddTreeNodes(TreeNode pTreeNode)
		{
			// Each element gets a child node labeled with TypeName and its index, such as
			// Procedure: 2, and the element adds its own nodes under it.
			for (int i=0; i<m_oPSObjects.Count; i++)
			{
				TreeNode node = new TreeNode(TypeName + ": " + i.ToString());
				PSObject obj = m_oPSObjects[i];
				obj.AddTreeNodes(node);
				pTreeNode.Nodes.Add(node);
			}
		}


		public override ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
		{
            //Raw Arrays.
            pInterpreter.OperandStack.Push(this);
            return base.Execute(pInterpreter, pDirect);
		}
	}
}
