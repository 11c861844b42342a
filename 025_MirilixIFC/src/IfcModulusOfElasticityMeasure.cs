/*
 * Parses four double-valued measures from tokens, using the same three-way input handling in each
 * class, and formats their value as text. Each generator accepts a type-name token followed by a
 * token list, a reference token that becomes a placeholder with only an index, or a bare number
 * parsed in place. It advances the caller's position past whatever it used. GetValueString formats
 * Value with XmlConvert, so the text does not depend on the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Xml;

namespace Mirilix.IFC
{
    /// <summary>
    /// Stores a single double with no unit or range check; whatever Convert2Double returns is kept
    /// as is.
    /// </summary>
    public class IfcModulusOfElasticityMeasure : IFCBasicObject
    {
        public Double Value { get; set; }

        public IfcModulusOfElasticityMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcModulusOfElasticityMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Convert2Double is handed the tokens and the position by reference after the base
            // call, so the number is read from where the base left off.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        /// <summary>
        /// Returns null for a null list, a position past the end, or a type-name token not followed
        /// by a list. An optional token is skipped and also gives null, so an omitted attribute
        /// leaves the caller's property null.
        /// </summary>
        public static IFCBasicObject GenerateIfcModulusOfElasticityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcModulusOfElasticityMeasure ifcModulusOfElasticityMeasure = new IfcModulusOfElasticityMeasure(index);

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            // In the typed form, position moves past the name here and past the list below, two
            // tokens in all, while the number inside the list is read with the local counter j
            // starting at 0.
            if (sType == "IFCMODULUSOFELASTICITYMEASURE")
            {
                ++position;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }

                int j = 0;
                ifcModulusOfElasticityMeasure.GenerateMembersFromEntityTokens(entityTokenList.Children, ref j);
                ++position;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                // Any other token with a non-negative reference index yields a placeholder holding
                // only that index, with Value left at its default of 0.
                if (iRefIndex >= 0)
                {
                    ++position;
                    return new IfcModulusOfElasticityMeasure(new Mirilix.IFC.Data.IFCObjectReference(iRefIndex));
                }
                // When the token is neither the typed form nor a reference, the token at the
                // current position is read directly as the number.
                ifcModulusOfElasticityMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcModulusOfElasticityMeasure;
        }
        /// <summary>
        /// XmlConvert.ToString uses invariant formatting, so 1.5 gives "1.5" even where the culture
        /// uses a decimal comma, and positive infinity gives "INF".
        /// </summary>
        public override string GetValueString()
        {
            return XmlConvert.ToString(Value);
        }
    }
    /// <summary>
    /// Parses and formats the same way as IfcModulusOfElasticityMeasure; only the matched type name
    /// differs.
    /// </summary>
    public class IfcModulusOfLinearSubgradeReactionMeasure : IFCBasicObject
    {
        public Double Value { get; set; }

        public IfcModulusOfLinearSubgradeReactionMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcModulusOfLinearSubgradeReactionMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        /// <summary>
        /// A typed token with no list after it returns null, but position has already moved past
        /// the name token.
        /// </summary>
        public static IFCBasicObject GenerateIfcModulusOfLinearSubgradeReactionMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcModulusOfLinearSubgradeReactionMeasure ifcModulusOfLinearSubgradeReactionMeasure = new IfcModulusOfLinearSubgradeReactionMeasure(index);

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            if (sType == "IFCMODULUSOFLINEARSUBGRADEREACTIONMEASURE")
            {
                ++position;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }

                int j = 0;
                ifcModulusOfLinearSubgradeReactionMeasure.GenerateMembersFromEntityTokens(entityTokenList.Children, ref j);
                ++position;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    ++position;
                    return new IfcModulusOfLinearSubgradeReactionMeasure(new Mirilix.IFC.Data.IFCObjectReference(iRefIndex));
                }
                ifcModulusOfLinearSubgradeReactionMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcModulusOfLinearSubgradeReactionMeasure;
        }
        /// <summary>
        /// A placeholder that was never resolved still formats, giving "0" from the default Value.
        /// </summary>
        public override string GetValueString()
        {
            return XmlConvert.ToString(Value);
        }
    }
    /// <summary>
    /// Same pattern again, matching IFCMODULUSOFROTATIONALSUBGRADEREACTIONMEASURE as the type name.
    /// </summary>
    public class IfcModulusOfRotationalSubgradeReactionMeasure : IFCBasicObject
    {
        public Double Value { get; set; }

        public IfcModulusOfRotationalSubgradeReactionMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcModulusOfRotationalSubgradeReactionMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcModulusOfRotationalSubgradeReactionMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcModulusOfRotationalSubgradeReactionMeasure ifcModulusOfRotationalSubgradeReactionMeasure = new IfcModulusOfRotationalSubgradeReactionMeasure(index);

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            // The comparison is exact and case-sensitive, so a token naming another measure falls
            // through to the reference check and then to direct parsing.
            if (sType == "IFCMODULUSOFROTATIONALSUBGRADEREACTIONMEASURE")
            {
                ++position;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }

                int j = 0;
                ifcModulusOfRotationalSubgradeReactionMeasure.GenerateMembersFromEntityTokens(entityTokenList.Children, ref j);
                ++position;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    ++position;
                    return new IfcModulusOfRotationalSubgradeReactionMeasure(new Mirilix.IFC.Data.IFCObjectReference(iRefIndex));
                }
                // Direct parsing uses the caller's list and position, unlike the typed form, which
                // reads from the child list.
                ifcModulusOfRotationalSubgradeReactionMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcModulusOfRotationalSubgradeReactionMeasure;
        }
        public override string GetValueString()
        {
            return XmlConvert.ToString(Value);
        }
    }
    /// <summary>
    /// Same pattern, matching IFCMODULUSOFSUBGRADEREACTIONMEASURE.
    /// </summary>
    public class IfcModulusOfSubgradeReactionMeasure : IFCBasicObject
    {
        public Double Value { get; set; }

        public IfcModulusOfSubgradeReactionMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcModulusOfSubgradeReactionMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcModulusOfSubgradeReactionMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcModulusOfSubgradeReactionMeasure ifcModulusOfSubgradeReactionMeasure = new IfcModulusOfSubgradeReactionMeasure(index);

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            if (sType == "IFCMODULUSOFSUBGRADEREACTIONMEASURE")
            {
                ++position;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }

                // j starts at 0 because the children form their own list; the outer position is
                // advanced separately on the next line.
                int j = 0;
                ifcModulusOfSubgradeReactionMeasure.GenerateMembersFromEntityTokens(entityTokenList.Children, ref j);
                ++position;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    ++position;
                    return new IfcModulusOfSubgradeReactionMeasure(new Mirilix.IFC.Data.IFCObjectReference(iRefIndex));
                }
                ifcModulusOfSubgradeReactionMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcModulusOfSubgradeReactionMeasure;
        }
        /// <summary>
        /// XmlConvert round-trips the double, so NaN comes out as "NaN" and a value such as 1e20 is
        /// written in exponent form as "1E+20".
        /// </summary>
        public override string GetValueString()
        {
            return XmlConvert.ToString(Value);
        }
    }
}
