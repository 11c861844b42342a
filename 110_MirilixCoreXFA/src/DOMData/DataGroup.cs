using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMFormCreation;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.PictureClause;

namespace Mirilix.Core.XFA.DOMData
{
    /// <summary>
    /// Group node of the data model; its children are only dataGroup and dataValue nodes.
    /// </summary>
    internal class DataGroup : XFAData
    {
        private bool isRecord;
        private static IReadOnlyDictionary<String, Type> _childrenClassKeys = new Dictionary<String, Type>() {
            { "dataGroup", typeof(DataGroup) },
            { "dataValue", typeof(DataValue) }
        };
        public override String className
        {
            get
            {
                return "dataGroup";
            }
        }
        public override IReadOnlyDictionary<String, Type> ChildrenClassTypes
        {
            get
            {
                return _childrenClassKeys;
            }
        }
        public Boolean IsRecord
        {
            get
            {
                return this.isRecord;
            }
            set
            {
                this.isRecord = value;
            }
        }
        public override Boolean IsAttribute
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Sets or creates the data value at pSOM; pAction 0 always writes, 1 throws if the node
        /// exists, 2 writes only a newly created node.
        /// </summary>
        protected override XFANode assignNode(SOMExpression pSOM, String pValue = "", Int32 pAction = 0)
        {
            DataValue newNode = this[pSOM] as DataValue;

            /*  if pAction = 0 (set) then a data node is set to a specified value
             *                        if it doesn’t exist it is created.
             *  if pAction = 1 (create) then a data node is created by the specified
             *                          value, fails if it already exists.
             *  if pAction = 2 (createNonExistent) then a data node is created by the
             *                                     specified value only if it doesn’t
             *                                     exist. Never fails - either returning
             *                                     the existing node or creating a new
             */
            switch (pAction)
            {
                case 0://set
                    if (newNode == null)
                    {
                        // Assumes the binding creates a DataValue; a null cast result fails on the
                        // next line.
                        newNode = DataBinder.CreateBinding(pSOM, XFARoot, true) as DataValue;
                    }
                    newNode.SetFlatTextValue(pValue);
                    break;
                case 1://create
                    if (newNode == null)
                    {
                        newNode = DataBinder.CreateBinding(pSOM, XFARoot, true) as DataValue;
                    }
                    else { throw new InvalidOperationException(); }
                    newNode.SetFlatTextValue(pValue);
                    break;
                case 2://createNonExist
                    if (newNode == null)
                    {
                        newNode = DataBinder.CreateBinding(pSOM, XFARoot, true) as DataValue;
                        newNode.SetFlatTextValue(pValue);
                    }
                    break;
            }
            return newNode;
        }
        public override void ConvertToCanonical(PictureClauseParser pParser)
        {
        }
        public DataGroup() : base(string.Empty)
        { }
        public DataGroup(String pName) : base(pName)
        { }
        public DataGroup(XElement xmlData) : base(xmlData) { }
    }
} //EOF
