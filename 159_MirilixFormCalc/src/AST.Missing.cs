// Syntax-tree node types of the FormCalc AST module, as the Evaluator, SymbolTable, ExtractDependingAccessors,
// the expression/accessor node types beside them and the Parser (Parser.cs) that builds them use them. Laid out
// like the other decompiled F# unions (Tag, Tags, Is*, New*, item fields / Item properties). AST.Node<T> gives
// them, and the decompiled unions whose comparison/equality members are missing (see AST.Node.Partials.cs),
// F#'s structural equality and ordering: by case tag first, then case fields in order.
using System;
using System.Collections;
using System.Reflection;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
    public static partial class AST
    {
        /// <summary>Structural equality, hashing and ordering of a union value: tag, then the item fields in order.</summary>
        [Serializable]
        public abstract class Node<T> : IEquatable<T>, IStructuralEquatable, IComparable<T>, IComparable, IStructuralComparable where T : class
        {
            private int NodeTag
            {
                get
                {
                    PropertyInfo tag = GetType().GetProperty("Tag", BindingFlags.Public | BindingFlags.Instance);
                    return tag == null ? 0 : (int)tag.GetValue(this, null);
                }
            }

            /// <summary>The case's fields item, item1, item2, ... in that order.</summary>
            private object[] NodeFields
            {
                get
                {
                    var fields = new System.Collections.Generic.List<FieldInfo>();
                    for (Type t = GetType(); t != null && t != typeof(object); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (f.Name.StartsWith("item", StringComparison.Ordinal))
                                fields.Add(f);
                    fields.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
                    return fields.ConvertAll(f => f.GetValue(this)).ToArray();
                }
            }

            public int CompareTo(T obj)
            {
                return CompareTo(obj, LanguagePrimitives.GenericComparer);
            }

            public int CompareTo(object obj)
            {
                return CompareTo((T)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                if (obj == null)
                    return 1;
                var other = (Node<T>)obj;
                int tag = NodeTag, otherTag = other.NodeTag;
                if (tag != otherTag)
                    return tag - otherTag;
                object[] mine = NodeFields, theirs = other.NodeFields;
                for (int i = 0; i < mine.Length; i++)
                {
                    int c;
                    if (mine[i] == null || theirs[i] == null)
                        c = mine[i] == null ? (theirs[i] == null ? 0 : -1) : 1;
                    else if (mine[i] is IStructuralComparable sc)
                        c = sc.CompareTo(theirs[i], comp);
                    else
                        c = comp.Compare(mine[i], theirs[i]);
                    if (c != 0)
                        return c;
                }
                return 0;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = NodeTag;
                foreach (object field in NodeFields)
                {
                    int h = field == null ? 0 : field is IStructuralEquatable se ? se.GetHashCode(comp) : field.GetHashCode();
                    hash = -1640531527 + (h + ((hash << 6) + (hash >> 2)));
                }
                return hash;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                var other = obj as Node<T>;
                if (other == null || other.GetType() != GetType())
                    return false;
                object[] mine = NodeFields, theirs = other.NodeFields;
                for (int i = 0; i < mine.Length; i++)
                {
                    if (mine[i] == null || theirs[i] == null)
                    {
                        if (mine[i] != theirs[i])
                            return false;
                    }
                    else if (mine[i] is IStructuralEquatable se ? !se.Equals(theirs[i], comp) : !mine[i].Equals(theirs[i]))
                        return false;
                }
                return true;
            }

            public bool Equals(T obj)
            {
                return Equals(obj, LanguagePrimitives.GenericEqualityComparer);
            }

            public override bool Equals(object obj)
            {
                return Equals(obj, LanguagePrimitives.GenericEqualityComparer);
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>Arguments of a call or a foreach list: arg | arg, argumentList.</summary>
        [Serializable]
        public abstract class argumentList : Node<argumentList>
        {
            public static class Tags
            {
                public const int Argument = 0;
                public const int ArgumentList = 1;
            }

            internal argumentList() { }
            public int Tag { get { return this is ArgumentList ? Tags.ArgumentList : Tags.Argument; } }
            public bool IsArgument { get { return Tag == Tags.Argument; } }
            public bool IsArgumentList { get { return Tag == Tags.ArgumentList; } }
            public static argumentList NewArgument(simpleExpression item) { return new Argument(item); }
            public static argumentList NewArgumentList(simpleExpression item1, argumentList item2) { return new ArgumentList(item1, item2); }

            [Serializable]
            public class Argument : argumentList
            {
                internal readonly simpleExpression item;
                internal Argument(simpleExpression item) { this.item = item; }
                public simpleExpression Item { get { return item; } }
            }

            [Serializable]
            public class ArgumentList : argumentList
            {
                internal readonly simpleExpression item1;
                internal readonly argumentList item2;
                internal ArgumentList(simpleExpression item1, argumentList item2) { this.item1 = item1; this.item2 = item2; }
                public simpleExpression Item1 { get { return item1; } }
                public argumentList Item2 { get { return item2; } }
            }
        }

        /// <summary>name(args) | name().</summary>
        [Serializable]
        public abstract class functionCall : Node<functionCall>
        {
            public static class Tags
            {
                public const int FunctionCall = 0;
                public const int FunctionCallWithNoArguments = 1;
            }

            internal functionCall() { }
            public int Tag { get { return this is FunctionCallWithNoArguments ? Tags.FunctionCallWithNoArguments : Tags.FunctionCall; } }
            public bool IsFunctionCall { get { return Tag == Tags.FunctionCall; } }
            public bool IsFunctionCallWithNoArguments { get { return Tag == Tags.FunctionCallWithNoArguments; } }
            public static functionCall NewFunctionCall(string item1, argumentList item2) { return new FunctionCall(item1, item2); }
            public static functionCall NewFunctionCallWithNoArguments(string item) { return new FunctionCallWithNoArguments(item); }

            [Serializable]
            public class FunctionCall : functionCall
            {
                internal readonly string item1;
                internal readonly argumentList item2;
                internal FunctionCall(string item1, argumentList item2) { this.item1 = item1; this.item2 = item2; }
                public string Item1 { get { return item1; } }
                public argumentList Item2 { get { return item2; } }
            }

            [Serializable]
            public class FunctionCallWithNoArguments : functionCall
            {
                internal readonly string item;
                internal FunctionCallWithNoArguments(string item) { this.item = item; }
                public string Item { get { return item; } }
            }
        }

        /// <summary>One step of an accessor: name | name[*] | name[expression].</summary>
        [Serializable]
        public abstract class container : Node<container>
        {
            public static class Tags
            {
                public const int SimpleContainer = 0;
                public const int ContainerAll = 1;
                public const int ContainerExpression = 2;
            }

            internal container() { }
            public int Tag { get { return this is ContainerExpression ? Tags.ContainerExpression : this is ContainerAll ? Tags.ContainerAll : Tags.SimpleContainer; } }
            public bool IsSimpleContainer { get { return Tag == Tags.SimpleContainer; } }
            public bool IsContainerAll { get { return Tag == Tags.ContainerAll; } }
            public bool IsContainerExpression { get { return Tag == Tags.ContainerExpression; } }
            public static container NewSimpleContainer(string item) { return new SimpleContainer(item); }
            public static container NewContainerAll(string item) { return new ContainerAll(item); }
            public static container NewContainerExpression(string item1, simpleExpression item2) { return new ContainerExpression(item1, item2); }

            /// <summary>The SOM text of the step, as accessor.ToString joins it: "a", "a[*]", "a[expr]".</summary>
            public override string ToString()
            {
                switch (Tag)
                {
                    case Tags.ContainerAll:
                        return string.Format("{0}[*]", ((ContainerAll)this).item);
                    case Tags.ContainerExpression:
                        return string.Format("{0}[{1}]", ((ContainerExpression)this).item1, ((ContainerExpression)this).item2);
                    default:
                        return ((SimpleContainer)this).item;
                }
            }

            [Serializable]
            public class SimpleContainer : container
            {
                internal readonly string item;
                internal SimpleContainer(string item) { this.item = item; }
                public string Item { get { return item; } }
            }

            [Serializable]
            public class ContainerAll : container
            {
                internal readonly string item;
                internal ContainerAll(string item) { this.item = item; }
                public string Item { get { return item; } }
            }

            [Serializable]
            public class ContainerExpression : container
            {
                internal readonly string item1;
                internal readonly simpleExpression item2;
                internal ContainerExpression(string item1, simpleExpression item2) { this.item1 = item1; this.item2 = item2; }
                public string Item1 { get { return item1; } }
                public simpleExpression Item2 { get { return item2; } }
            }
        }

        /// <summary>The rest of containerList (AST.ContainerAndAccessor.cs holds its ContainerList case and debug proxies).</summary>
        public abstract partial class containerList : Node<containerList>
        {
            public static class Tags
            {
                public const int Container = 0;
                public const int ContainerList = 1;
            }

            internal containerList() { }
            public int Tag { get { return this is ContainerList ? Tags.ContainerList : Tags.Container; } }
            public bool IsContainer { get { return Tag == Tags.Container; } }
            public bool IsContainerList { get { return Tag == Tags.ContainerList; } }
            public static containerList NewContainer(container item) { return new Container(item); }
            public static containerList NewContainerList(container item1, containerList item2) { return new ContainerList(item1, item2); }

            [Serializable]
            public class Container : containerList
            {
                internal readonly container item;
                internal Container(container item) { this.item = item; }
                public container Item { get { return item; } }
            }
        }

        /// <summary>literal | ( simpleExpression ) | accessor | functionCall | accessor.functionCall.</summary>
        [Serializable]
        public abstract class primaryExpression : Node<primaryExpression>
        {
            public static class Tags
            {
                public const int PrimaryExpression = 0;
                public const int PrimarySimpleExpression = 1;
                public const int PrimaryAccessor = 2;
                public const int PrimaryFunctionCall = 3;
                public const int PrimaryContainerFunctionCall = 4;
            }

            internal readonly int _tag;
            internal primaryExpression(int tag) { _tag = tag; }
            public int Tag { get { return _tag; } }
            public bool IsPrimaryExpression { get { return Tag == Tags.PrimaryExpression; } }
            public bool IsPrimarySimpleExpression { get { return Tag == Tags.PrimarySimpleExpression; } }
            public bool IsPrimaryAccessor { get { return Tag == Tags.PrimaryAccessor; } }
            public bool IsPrimaryFunctionCall { get { return Tag == Tags.PrimaryFunctionCall; } }
            public bool IsPrimaryContainerFunctionCall { get { return Tag == Tags.PrimaryContainerFunctionCall; } }
            public static primaryExpression NewPrimaryExpression(literal item) { return new PrimaryExpression(item); }
            public static primaryExpression NewPrimarySimpleExpression(simpleExpression item) { return new PrimarySimpleExpression(item); }
            public static primaryExpression NewPrimaryAccessor(accessor item) { return new PrimaryAccessor(item); }
            public static primaryExpression NewPrimaryFunctionCall(functionCall item) { return new PrimaryFunctionCall(item); }
            public static primaryExpression NewPrimaryContainerFunctionCall(accessor item1, functionCall item2) { return new PrimaryContainerFunctionCall(item1, item2); }

            [Serializable]
            public class PrimaryExpression : primaryExpression
            {
                internal readonly literal item;
                internal PrimaryExpression(literal item) : base(Tags.PrimaryExpression) { this.item = item; }
                public literal Item { get { return item; } }
            }

            [Serializable]
            public class PrimarySimpleExpression : primaryExpression
            {
                internal readonly simpleExpression item;
                internal PrimarySimpleExpression(simpleExpression item) : base(Tags.PrimarySimpleExpression) { this.item = item; }
                public simpleExpression Item { get { return item; } }
            }

            [Serializable]
            public class PrimaryAccessor : primaryExpression
            {
                internal readonly accessor item;
                internal PrimaryAccessor(accessor item) : base(Tags.PrimaryAccessor) { this.item = item; }
                public accessor Item { get { return item; } }
            }

            [Serializable]
            public class PrimaryFunctionCall : primaryExpression
            {
                internal readonly functionCall item;
                internal PrimaryFunctionCall(functionCall item) : base(Tags.PrimaryFunctionCall) { this.item = item; }
                public functionCall Item { get { return item; } }
            }

            [Serializable]
            public class PrimaryContainerFunctionCall : primaryExpression
            {
                internal readonly accessor item1;
                internal readonly functionCall item2;
                internal PrimaryContainerFunctionCall(accessor item1, functionCall item2) : base(Tags.PrimaryContainerFunctionCall) { this.item1 = item1; this.item2 = item2; }
                public accessor Item1 { get { return item1; } }
                public functionCall Item2 { get { return item2; } }
            }
        }

        /// <summary>multiplicative | additive + multiplicative | additive - multiplicative.</summary>
        [Serializable]
        public abstract class additiveExpression : Node<additiveExpression>
        {
            public static class Tags
            {
                public const int AdditiveExpression = 0;
                public const int ADDAdditiveExpression = 1;
                public const int SUBAdditiveExpression = 2;
            }

            internal readonly int _tag;
            internal additiveExpression(int tag) { _tag = tag; }
            public int Tag { get { return _tag; } }
            public bool IsAdditiveExpression { get { return Tag == Tags.AdditiveExpression; } }
            public bool IsADDAdditiveExpression { get { return Tag == Tags.ADDAdditiveExpression; } }
            public bool IsSUBAdditiveExpression { get { return Tag == Tags.SUBAdditiveExpression; } }
            public static additiveExpression NewAdditiveExpression(multiplicativeExpression item) { return new AdditiveExpression(item); }
            public static additiveExpression NewADDAdditiveExpression(additiveExpression item1, multiplicativeExpression item2) { return new ADDAdditiveExpression(item1, item2); }
            public static additiveExpression NewSUBAdditiveExpression(additiveExpression item1, multiplicativeExpression item2) { return new SUBAdditiveExpression(item1, item2); }

            [Serializable]
            public class AdditiveExpression : additiveExpression
            {
                internal readonly multiplicativeExpression item;
                internal AdditiveExpression(multiplicativeExpression item) : base(Tags.AdditiveExpression) { this.item = item; }
                public multiplicativeExpression Item { get { return item; } }
            }

            [Serializable]
            public class ADDAdditiveExpression : additiveExpression
            {
                internal readonly additiveExpression item1;
                internal readonly multiplicativeExpression item2;
                internal ADDAdditiveExpression(additiveExpression item1, multiplicativeExpression item2) : base(Tags.ADDAdditiveExpression) { this.item1 = item1; this.item2 = item2; }
                public additiveExpression Item1 { get { return item1; } }
                public multiplicativeExpression Item2 { get { return item2; } }
            }

            [Serializable]
            public class SUBAdditiveExpression : additiveExpression
            {
                internal readonly additiveExpression item1;
                internal readonly multiplicativeExpression item2;
                internal SUBAdditiveExpression(additiveExpression item1, multiplicativeExpression item2) : base(Tags.SUBAdditiveExpression) { this.item1 = item1; this.item2 = item2; }
                public additiveExpression Item1 { get { return item1; } }
                public multiplicativeExpression Item2 { get { return item2; } }
            }
        }

        /// <summary>additive | relational (lt|gt|le|ge) additive.</summary>
        [Serializable]
        public abstract class relationalExpression : Node<relationalExpression>
        {
            public static class Tags
            {
                public const int RelationalExpression = 0;
                public const int LTRelationalExpression = 1;
                public const int GTRelationalExpression = 2;
                public const int LERelationalExpression = 3;
                public const int GERelationalExpression = 4;
            }

            internal readonly int _tag;
            internal relationalExpression(int tag) { _tag = tag; }
            public int Tag { get { return _tag; } }
            public bool IsRelationalExpression { get { return Tag == Tags.RelationalExpression; } }
            public bool IsLTRelationalExpression { get { return Tag == Tags.LTRelationalExpression; } }
            public bool IsGTRelationalExpression { get { return Tag == Tags.GTRelationalExpression; } }
            public bool IsLERelationalExpression { get { return Tag == Tags.LERelationalExpression; } }
            public bool IsGERelationalExpression { get { return Tag == Tags.GERelationalExpression; } }
            public static relationalExpression NewRelationalExpression(additiveExpression item) { return new RelationalExpression(item); }
            public static relationalExpression NewLTRelationalExpression(relationalExpression item1, additiveExpression item2) { return new LTRelationalExpression(item1, item2); }
            public static relationalExpression NewGTRelationalExpression(relationalExpression item1, additiveExpression item2) { return new GTRelationalExpression(item1, item2); }
            public static relationalExpression NewLERelationalExpression(relationalExpression item1, additiveExpression item2) { return new LERelationalExpression(item1, item2); }
            public static relationalExpression NewGERelationalExpression(relationalExpression item1, additiveExpression item2) { return new GERelationalExpression(item1, item2); }

            [Serializable]
            public class RelationalExpression : relationalExpression
            {
                internal readonly additiveExpression item;
                internal RelationalExpression(additiveExpression item) : base(Tags.RelationalExpression) { this.item = item; }
                public additiveExpression Item { get { return item; } }
            }

            /// <summary>Shape shared by the four comparison cases.</summary>
            [Serializable]
            public abstract class Comparison : relationalExpression
            {
                internal readonly relationalExpression item1;
                internal readonly additiveExpression item2;
                internal Comparison(int tag, relationalExpression item1, additiveExpression item2) : base(tag) { this.item1 = item1; this.item2 = item2; }
                public relationalExpression Item1 { get { return item1; } }
                public additiveExpression Item2 { get { return item2; } }
            }

            [Serializable]
            public class LTRelationalExpression : Comparison
            {
                internal LTRelationalExpression(relationalExpression item1, additiveExpression item2) : base(Tags.LTRelationalExpression, item1, item2) { }
            }

            [Serializable]
            public class GTRelationalExpression : Comparison
            {
                internal GTRelationalExpression(relationalExpression item1, additiveExpression item2) : base(Tags.GTRelationalExpression, item1, item2) { }
            }

            [Serializable]
            public class LERelationalExpression : Comparison
            {
                internal LERelationalExpression(relationalExpression item1, additiveExpression item2) : base(Tags.LERelationalExpression, item1, item2) { }
            }

            [Serializable]
            public class GERelationalExpression : Comparison
            {
                internal GERelationalExpression(relationalExpression item1, additiveExpression item2) : base(Tags.GERelationalExpression, item1, item2) { }
            }
        }

        /// <summary>var name = expression | var name | func name(parameters) do ... endfunc.</summary>
        [Serializable]
        public abstract class declarationExpression : Node<declarationExpression>
        {
            public static class Tags
            {
                public const int InitializedVariable = 0;
                public const int EmptyVariable = 1;
                public const int FunctionDef = 2;
            }

            internal readonly int _tag;
            internal declarationExpression(int tag) { _tag = tag; }
            public int Tag { get { return _tag; } }
            public bool IsInitializedVariable { get { return Tag == Tags.InitializedVariable; } }
            public bool IsEmptyVariable { get { return Tag == Tags.EmptyVariable; } }
            public bool IsFunctionDef { get { return Tag == Tags.FunctionDef; } }
            public static declarationExpression NewInitializedVariable(string item1, simpleExpression item2) { return new InitializedVariable(item1, item2); }
            public static declarationExpression NewEmptyVariable(string item) { return new EmptyVariable(item); }
            public static declarationExpression NewFunctionDef(string item1, parameterList item2, expressionList item3) { return new FunctionDef(item1, item2, item3); }

            [Serializable]
            public class InitializedVariable : declarationExpression
            {
                internal readonly string item1;
                internal readonly simpleExpression item2;
                internal InitializedVariable(string item1, simpleExpression item2) : base(Tags.InitializedVariable) { this.item1 = item1; this.item2 = item2; }
                public string Item1 { get { return item1; } }
                public simpleExpression Item2 { get { return item2; } }
            }

            [Serializable]
            public class EmptyVariable : declarationExpression
            {
                internal readonly string item;
                internal EmptyVariable(string item) : base(Tags.EmptyVariable) { this.item = item; }
                public string Item { get { return item; } }
            }

            [Serializable]
            public class FunctionDef : declarationExpression
            {
                internal readonly string item1;
                internal readonly parameterList item2;
                internal readonly expressionList item3;
                internal FunctionDef(string item1, parameterList item2, expressionList item3) : base(Tags.FunctionDef) { this.item1 = item1; this.item2 = item2; this.item3 = item3; }
                public string Item1 { get { return item1; } }
                public parameterList Item2 { get { return item2; } }
                public expressionList Item3 { get { return item3; } }
            }
        }

        /// <summary>while ( condition ) do expressionList endwhile.</summary>
        [Serializable]
        public sealed class whileExpression : Node<whileExpression>
        {
            internal readonly simpleExpression item1;
            internal readonly expressionList item2;
            internal whileExpression(simpleExpression item1, expressionList item2) { this.item1 = item1; this.item2 = item2; }
            public static whileExpression NewWhileExpression(simpleExpression item1, expressionList item2) { return new whileExpression(item1, item2); }
            public int Tag { get { return 0; } }
            public simpleExpression Item1 { get { return item1; } }
            public expressionList Item2 { get { return item2; } }
        }

        /// <summary>foreach name in ( argumentList ) do expressionList endfor.</summary>
        [Serializable]
        public sealed class forEachExpression : Node<forEachExpression>
        {
            internal readonly string item1;
            internal readonly argumentList item2;
            internal readonly expressionList item3;
            internal forEachExpression(string item1, argumentList item2, expressionList item3) { this.item1 = item1; this.item2 = item2; this.item3 = item3; }
            public static forEachExpression NewForEachExpression(string item1, argumentList item2, expressionList item3) { return new forEachExpression(item1, item2, item3); }
            public int Tag { get { return 0; } }
            public string Item1 { get { return item1; } }
            public argumentList Item2 { get { return item2; } }
            public expressionList Item3 { get { return item3; } }
        }
    }
}
