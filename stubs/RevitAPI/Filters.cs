// Stand-in for the Revit API (RevitAPI.dll, namespace Autodesk.Revit.DB): the element filters and
// parameter filter rules that the add-ins pass to FilteredElementCollector.WherePasses, and the
// datum and geometry visibility enums. Only the members the project's Revit add-ins call.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum Visibility { Invisible = 0, Visible = 1 }

    public enum DatumExtentType { Model = 0, ViewSpecific = 1 }

    public class GraphicsStyle : Element
    {
        public Category GraphicsStyleCategory { get; set; }
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public class ElementClassFilter : ElementFilter
    {
        readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        public override bool PassesFilter(Element element) => type.IsInstanceOfType(element);
    }

    public class ElementLevelFilter : ElementFilter
    {
        readonly ElementId levelId;
        public ElementLevelFilter(ElementId levelId) { this.levelId = levelId; }
        public override bool PassesFilter(Element element) => element.LevelId != null && element.LevelId.IntegerValue == levelId.IntegerValue;
    }

    public class ParameterValueProvider
    {
        public ParameterValueProvider(ElementId parameter) { Parameter = parameter; }
        public ElementId Parameter { get; }
    }

    public abstract class FilterNumericRuleEvaluator { }

    public class FilterNumericEquals : FilterNumericRuleEvaluator { }

    public abstract class FilterRule
    {
        public abstract bool ElementPasses(Element element);
    }

    public class FilterElementIdRule : FilterRule
    {
        readonly ParameterValueProvider provider;
        readonly ElementId ruleValue;

        public FilterElementIdRule(ParameterValueProvider valueProvider, FilterNumericRuleEvaluator evaluator, ElementId ruleValue)
        {
            provider = valueProvider;
            this.ruleValue = ruleValue;
        }

        public override bool ElementPasses(Element element)
        {
            Parameter p = element.get_Parameter((BuiltInParameter)provider.Parameter.IntegerValue);
            ElementId value = p?.AsElementId();
            return value != null && value.IntegerValue == ruleValue.IntegerValue;
        }
    }

    public class ElementParameterFilter : ElementFilter
    {
        readonly FilterRule rule;
        public ElementParameterFilter(FilterRule rule) { this.rule = rule; }
        public override bool PassesFilter(Element element) => rule.ElementPasses(element);
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }
}
