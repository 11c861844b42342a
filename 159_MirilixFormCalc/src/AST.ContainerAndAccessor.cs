/*
 * Defines two immutable recursive node types for the FormCalc syntax tree, shaped as F# unions.
 * containerList has a ContainerList case that chains one container onto a further containerList.
 * accessor is a left-nested chain that starts from a single container and extends it with dot,
 * double-dot or dot-sharp steps. Each accessor case stores an integer tag set by its constructor;
 * comparison, equality and hashing first test the tags, then cast both sides to the matching case
 * and recurse through item1 and item2. ToString walks the same chain to rebuild the text, and
 * debugger proxies expose the hidden fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Mirilix.FormCalc
{
  public static partial class AST
  {
    public abstract partial class containerList : IEquatable<containerList>, IStructuralEquatable, IComparable<containerList>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Cons-style case of containerList: item1 holds one container and item2 holds the
      /// containerList that follows it, so a longer list is a chain of these nodes. The debugger
      /// shows it through ContainerListDebugTypeProxy.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(ContainerListDebugTypeProxy))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class ContainerList : containerList
      {
        /// <summary>
        /// Hidden from the debugger's field view; the proxy's Item1 property shows the same value
        /// instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly container item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly containerList item2;
        /// <summary>
        /// DynamicDependency keeps containerList's fields and properties when the assembly is
        /// trimmed, so reflection-based printing and the proxies can still find them. The
        /// constructor is internal, so code outside the assembly cannot build nodes directly.
        /// </summary>
        [DynamicDependency(
          DynamicallyAccessedMemberTypes.PublicFields
          | DynamicallyAccessedMemberTypes.NonPublicFields
          | DynamicallyAccessedMemberTypes.PublicProperties
          | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(containerList))]
        [DebuggerNonUserCode]
        internal ContainerList(container item1, containerList item2) : base()
        {
          // Both fields are readonly, so a node never changes after construction and one tail node
          // can be shared by several lists without any of them seeing changes.
          this.item1 = item1;
          this.item2 = item2;
        }
        /// <summary>
        /// CompilationMapping marks Item1 as field 0 of union case 1, which is the metadata F#
        /// reflection uses to map this property back to its case.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public container Item1
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item1;
          }
        }
        /// <summary>
        /// Second field of the same case: the rest of the list after Item1.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public containerList Item2
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item2;
          }
        }
      }

      /// <summary>
      /// Debugger view for the Container case that surfaces its single item field as the browsable
      /// Item property; the debugger constructs it with the object being inspected.
      /// </summary>
      [SpecialName]
      internal class ContainerDebugTypeProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal containerList.Container _obj;

        [DynamicDependency(
          DynamicallyAccessedMemberTypes.PublicFields
          | DynamicallyAccessedMemberTypes.NonPublicFields
          | DynamicallyAccessedMemberTypes.PublicProperties
          | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(containerList))]
        [DebuggerNonUserCode]
        public ContainerDebugTypeProxy(containerList.Container obj)
        {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public container Item
        {
          [DebuggerNonUserCode]
          get
          {
            // Reads the internal field directly rather than through a public property.
            return this._obj.item;
          }
        }
      }

      /// <summary>
      /// Debugger view for ContainerList that shows the head container and the rest of the list as
      /// two browsable properties, matching the public Item1 and Item2.
      /// </summary>
      [SpecialName]
      internal class ContainerListDebugTypeProxy
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal containerList.ContainerList _obj;

        [DynamicDependency(
          DynamicallyAccessedMemberTypes.PublicFields
          | DynamicallyAccessedMemberTypes.NonPublicFields
          | DynamicallyAccessedMemberTypes.PublicProperties
          | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(containerList))]
        [DebuggerNonUserCode]
        public ContainerListDebugTypeProxy(containerList.ContainerList obj)
        {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public container Item1
        {
          [DebuggerNonUserCode]
          get
          {
            return this._obj.item1;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public containerList Item2
        {
          [DebuggerNonUserCode]
          get
          {
            return this._obj.item2;
          }
        }
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class accessor : IEquatable<accessor>, IStructuralEquatable, IComparable<accessor>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Case number, fixed by each subclass constructor: 0 Accessor, 1 AccessorDot, 2
      /// AccessorDotDot, 3 AccessorDotSharp. The comparison, equality and ToString code casts
      /// according to this value, so it must always agree with the runtime subclass or those casts
      /// throw.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Internal and reached only through base(n) in the case classes, so outside the assembly
      /// accessor values come only from the NewX factories. DynamicDependency here also keeps the
      /// nested case types from being trimmed.
      /// </summary>
      [DynamicDependency(
          DynamicallyAccessedMemberTypes.PublicFields
          | DynamicallyAccessedMemberTypes.NonPublicFields
          | DynamicallyAccessedMemberTypes.PublicNestedTypes
          | DynamicallyAccessedMemberTypes.NonPublicNestedTypes
          | DynamicallyAccessedMemberTypes.PublicProperties
          | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(accessor))]
      [DebuggerNonUserCode]
      internal accessor(int _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Factory for case 0, the start of every chain: one container with no left side.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static accessor NewAccessor(container item)
      {
        return (accessor)new accessor.Accessor(item);
      }

      /// <summary>
      /// Each IsX property compares Tag with its case number, so it is only as reliable as the tag
      /// each constructor passes to base.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAccessor
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 0;
        }
      }

      /// <summary>
      /// Builds a '.' step: item1 is everything to the left and item2 is the container after the
      /// dot; ToString renders it as left.right.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static accessor NewAccessorDot(accessor item1, container item2)
      {
        return (accessor)new accessor.AccessorDot(item1, item2);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAccessorDot
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 1;
        }
      }

      /// <summary>
      /// Builds a '..' step with the same shape as AccessorDot; only the tag, 2, and the separator
      /// used by ToString differ.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static accessor NewAccessorDotDot(accessor item1, container item2)
      {
        return (accessor)new accessor.AccessorDotDot(item1, item2);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAccessorDotDot
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 2;
        }
      }

      /// <summary>
      /// Builds a '.#' step, tag 3, again with the accessor to the left and one container to the
      /// right.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static accessor NewAccessorDotSharp(accessor item1, container item2)
      {
        return (accessor)new accessor.AccessorDotSharp(item1, item2);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsAccessorDotSharp
      {
        [DebuggerNonUserCode]
        get
        {
          return this.Tag == 3;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return this._tag;
        }
      }

      /// <summary>
      /// Supplies the DebuggerDisplay text through the F# %A structural formatter, so the debugger
      /// shows the nested case tree rather than only the type name.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return (object)ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<accessor, string>>(new PrintfFormat<FSharpFunc<accessor, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Orders first by case and then by contents. For different cases it returns the tag
      /// difference; for example, an Accessor (0) against an AccessorDotSharp (3) gives -3, so
      /// every Accessor sorts before every dotted form. For the same case it compares item1
      /// recursively and reaches item2 only on a tie, passing F#'s GenericComparer to the nested
      /// calls.
      /// </summary>
      public int CompareTo(accessor obj)
      {
        if ((object)this == null)
          return (object)obj == null ? 0 : -1;
        if ((object)obj == null)
          return 1;
        int thisTag = this._tag;
        int tag = obj._tag;
        if (thisTag != tag)
          return thisTag - tag;
        switch (this.Tag)
        {
          case 0:
            accessor.Accessor accessor1 = (accessor.Accessor)this;
            accessor.Accessor accessor2 = (accessor.Accessor)obj;
            // The container is compared through its comparer-taking CompareTo with the generic
            // comparer, not through reference order.
            IComparer genericComparer1 = LanguagePrimitives.GenericComparer;
            container container1 = accessor1.item;
            container container2 = accessor2.item;
            return container1.CompareTo((object)container2, genericComparer1);
          case 1:
            accessor.AccessorDot accessorDot1 = (accessor.AccessorDot)this;
            accessor.AccessorDot accessorDot2 = (accessor.AccessorDot)obj;
            IComparer genericComparer2 = LanguagePrimitives.GenericComparer;
            accessor item1_1 = accessorDot1.item1;
            accessor item1_2 = accessorDot2.item1;
            // The left side decides first: AccessorDot(p, c1) against AccessorDot(q, c2) returns a
            // negative value whenever p sorts before q, without looking at c1 or c2.
            int dotOrder = item1_1.CompareTo((object)item1_2, genericComparer2);
            // Both nonzero branches return the same value; only a zero result goes on to the
            // container comparison.
            if (dotOrder < 0)
              return dotOrder;
            if (dotOrder > 0)
              return dotOrder;
            IComparer genericComparer3 = LanguagePrimitives.GenericComparer;
            container container3 = accessorDot1.item2;
            container container4 = accessorDot2.item2;
            return container3.CompareTo((object)container4, genericComparer3);
          case 2:
            accessor.AccessorDotDot accessorDotDot1 = (accessor.AccessorDotDot)this;
            accessor.AccessorDotDot accessorDotDot2 = (accessor.AccessorDotDot)obj;
            IComparer genericComparer4 = LanguagePrimitives.GenericComparer;
            accessor item1_3 = accessorDotDot1.item1;
            accessor item1_4 = accessorDotDot2.item1;
            int dotDotOrder = item1_3.CompareTo((object)item1_4, genericComparer4);
            if (dotDotOrder < 0)
              return dotDotOrder;
            if (dotDotOrder > 0)
              return dotDotOrder;
            IComparer genericComparer5 = LanguagePrimitives.GenericComparer;
            container container5 = accessorDotDot1.item2;
            container container6 = accessorDotDot2.item2;
            return container5.CompareTo((object)container6, genericComparer5);
          case 3:
            accessor.AccessorDotSharp accessorDotSharp1 = (accessor.AccessorDotSharp)this;
            accessor.AccessorDotSharp accessorDotSharp2 = (accessor.AccessorDotSharp)obj;
            IComparer genericComparer6 = LanguagePrimitives.GenericComparer;
            accessor item1_5 = accessorDotSharp1.item1;
            accessor item1_6 = accessorDotSharp2.item1;
            int dotSharpOrder = item1_5.CompareTo((object)item1_6, genericComparer6);
            if (dotSharpOrder < 0)
              return dotSharpOrder;
            if (dotSharpOrder > 0)
              return dotSharpOrder;
            IComparer genericComparer7 = LanguagePrimitives.GenericComparer;
            container container7 = accessorDotSharp1.item2;
            container container8 = accessorDotSharp2.item2;
            return container7.CompareTo((object)container8, genericComparer7);
          // Reached only for a tag outside 0 to 3, which the constructors never pass; such objects
          // compare as equal.
          default:
            return 0;
        }
      }

      /// <summary>
      /// Direct cast: an argument that is not an accessor throws InvalidCastException, while null
      /// becomes a null accessor and the method returns 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.CompareTo((accessor)obj);
      }

      /// <summary>
      /// Same ordering as CompareTo(accessor), but the caller's comparer is threaded through every
      /// nested call, so an IStructuralComparable caller controls how the containers are compared.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        accessor other = (accessor)obj;
        if ((object)this == null)
          return (object)other == null ? 0 : -1;
        if ((object)other == null)
          return 1;
        int thisTag = this._tag;
        int tag = other._tag;
        if (thisTag != tag)
          return thisTag - tag;
        switch (this.Tag)
        {
          case 0:
            accessor.Accessor accessor1 = (accessor.Accessor)this;
            accessor.Accessor accessor2 = (accessor.Accessor)other;
            container container1 = accessor1.item;
            container container2 = accessor2.item;
            return container1.CompareTo((object)container2, comp);
          case 1:
            accessor.AccessorDot accessorDot1 = (accessor.AccessorDot)this;
            accessor.AccessorDot accessorDot2 = (accessor.AccessorDot)other;
            accessor item1_1 = accessorDot1.item1;
            accessor item1_2 = accessorDot2.item1;
            int dotOrder = item1_1.CompareTo((object)item1_2, comp);
            if (dotOrder < 0)
              return dotOrder;
            if (dotOrder > 0)
              return dotOrder;
            container container3 = accessorDot1.item2;
            container container4 = accessorDot2.item2;
            return container3.CompareTo((object)container4, comp);
          case 2:
            accessor.AccessorDotDot accessorDotDot1 = (accessor.AccessorDotDot)this;
            accessor.AccessorDotDot accessorDotDot2 = (accessor.AccessorDotDot)other;
            accessor item1_3 = accessorDotDot1.item1;
            accessor item1_4 = accessorDotDot2.item1;
            int dotDotOrder = item1_3.CompareTo((object)item1_4, comp);
            if (dotDotOrder < 0)
              return dotDotOrder;
            if (dotDotOrder > 0)
              return dotDotOrder;
            container container5 = accessorDotDot1.item2;
            container container6 = accessorDotDot2.item2;
            return container5.CompareTo((object)container6, comp);
          case 3:
            accessor.AccessorDotSharp accessorDotSharp1 = (accessor.AccessorDotSharp)this;
            accessor.AccessorDotSharp accessorDotSharp2 = (accessor.AccessorDotSharp)other;
            accessor item1_5 = accessorDotSharp1.item1;
            accessor item1_6 = accessorDotSharp2.item1;
            int dotSharpOrder = item1_5.CompareTo((object)item1_6, comp);
            if (dotSharpOrder < 0)
              return dotSharpOrder;
            if (dotSharpOrder > 0)
              return dotSharpOrder;
            container container7 = accessorDotSharp1.item2;
            container container8 = accessorDotSharp2.item2;
            return container7.CompareTo((object)container8, comp);
          default:
            return 0;
        }
      }

      /// <summary>
      /// Seeds the hash with the tag, then folds in item2 and afterwards item1. Each step adds the
      /// constant, the field's hash and two shifts of the running value. For a tag 1 node the first
      /// step is -1640531527 + hash(item2) + 64 + 0, because 1 &lt;&lt; 6 is 64 and 1 &gt;&gt; 2 is
      /// 0. Overflow wraps silently in the default unchecked context.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if ((object)this == null)
          return 0;
        int hashCode = 0;
        switch (this.Tag)
        {
          case 0:
            accessor.Accessor accessor1 = (accessor.Accessor)this;
            hashCode = 0;
            // For case 0 the seed is 0, so both shifts add nothing and the result is the constant
            // plus the container's hash.
            hashCode = -1640531527 + (accessor1.item.GetHashCode(comp) + (hashCode << 6) + (hashCode >> 2));
            break;
          case 1:
            accessor.AccessorDot accessorDot = (accessor.AccessorDot)this;
            hashCode = 1;
            hashCode = -1640531527 + (accessorDot.item2.GetHashCode(comp) + (hashCode << 6) + (hashCode >> 2));
            // item1 is folded in last, and the call recurses down the left chain, so the recursion
            // depth grows with the length of the accessor chain.
            hashCode = -1640531527 + (accessorDot.item1.GetHashCode(comp) + (hashCode << 6) + (hashCode >> 2));
            break;
          case 2:
            accessor.AccessorDotDot accessorDotDot = (accessor.AccessorDotDot)this;
            hashCode = 2;
            hashCode = -1640531527 + (accessorDotDot.item2.GetHashCode(comp) + (hashCode << 6) + (hashCode >> 2));
            hashCode = -1640531527 + (accessorDotDot.item1.GetHashCode(comp) + (hashCode << 6) + (hashCode >> 2));
            break;
          case 3:
            accessor.AccessorDotSharp accessorDotSharp = (accessor.AccessorDotSharp)this;
            hashCode = 3;
            hashCode = -1640531527 + (accessorDotSharp.item2.GetHashCode(comp) + (hashCode << 6) + (hashCode >> 2));
            hashCode = -1640531527 + (accessorDotSharp.item1.GetHashCode(comp) + (hashCode << 6) + (hashCode >> 2));
            break;
        }
        // A tag outside 0 to 3 leaves the hash at 0.
        return hashCode;
      }

      /// <summary>
      /// Sealed so no case class can override it; it delegates to GetHashCode(IEqualityComparer)
      /// with F#'s GenericEqualityComparer.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Structural equality with a caller-supplied comparer. A null or non-accessor argument gives
      /// false, as do differing tags; otherwise item1 is compared before item2, and the first
      /// mismatch ends the check.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if ((object)this == null)
          return (object)obj == null;
        // Uses as rather than a cast, so an argument of the wrong type returns false instead of
        // throwing, unlike CompareTo(object).
        accessor other = obj as accessor;
        if ((object)other == null)
          return false;
        int thisTag = this._tag;
        int tag = other._tag;
        if (thisTag != tag)
          return false;
        switch (this.Tag)
        {
          case 0:
            accessor.Accessor accessor1 = (accessor.Accessor)this;
            accessor.Accessor accessor2 = (accessor.Accessor)other;
            container container1 = accessor1.item;
            container container2 = accessor2.item;
            return container1.Equals((object)container2, comp);
          case 1:
            accessor.AccessorDot accessorDot1 = (accessor.AccessorDot)this;
            accessor.AccessorDot accessorDot2 = (accessor.AccessorDot)other;
            accessor item1_1 = accessorDot1.item1;
            accessor item1_2 = accessorDot2.item1;
            if (!item1_1.Equals((object)item1_2, comp))
              return false;
            container container3 = accessorDot1.item2;
            container container4 = accessorDot2.item2;
            return container3.Equals((object)container4, comp);
          case 2:
            accessor.AccessorDotDot accessorDotDot1 = (accessor.AccessorDotDot)this;
            accessor.AccessorDotDot accessorDotDot2 = (accessor.AccessorDotDot)other;
            accessor item1_3 = accessorDotDot1.item1;
            accessor item1_4 = accessorDotDot2.item1;
            if (!item1_3.Equals((object)item1_4, comp))
              return false;
            container container5 = accessorDotDot1.item2;
            container container6 = accessorDotDot2.item2;
            return container5.Equals((object)container6, comp);
          case 3:
            accessor.AccessorDotSharp accessorDotSharp1 = (accessor.AccessorDotSharp)this;
            accessor.AccessorDotSharp accessorDotSharp2 = (accessor.AccessorDotSharp)other;
            accessor item1_5 = accessorDotSharp1.item1;
            accessor item1_6 = accessorDotSharp2.item1;
            if (!item1_5.Equals((object)item1_6, comp))
              return false;
            container container7 = accessorDotSharp1.item2;
            container container8 = accessorDotSharp2.item2;
            return container7.Equals((object)container8, comp);
          default:
            return false;
        }
      }

      /// <summary>
      /// Rebuilds source-like text by recursing down item1 and appending the right-hand container
      /// with its separator. For example, AccessorDot(AccessorDotDot(Accessor(a), b), c) prints as
      /// a..b.c, where a, b and c stand for each container's own ToString text.
      /// </summary>
      public override string ToString()
      {
        switch (this.Tag)
        {
          case 0:
            return ((accessor.Accessor)this).item.ToString();
          case 1:
            accessor.AccessorDot accessorDot = (accessor.AccessorDot)this;
            container container1 = accessorDot.item2;
            accessor item1 = accessorDot.item1;
            return string.Format("{0}.{1}", (object)item1.ToString(), (object)container1.ToString());
          case 2:
            accessor.AccessorDotDot accessorDotDot = (accessor.AccessorDotDot)this;
            container container2 = accessorDotDot.item2;
            accessor item1_1 = accessorDotDot.item1;
            return string.Format("{0}..{1}", (object)item1_1.ToString(), (object)container2.ToString());
          // The default branch covers tag 3; the cast would throw if the object were not an
          // AccessorDotSharp.
          default:
            accessor.AccessorDotSharp accessorDotSharp = (accessor.AccessorDotSharp)this;
            container container3 = accessorDotSharp.item2;
            accessor item1_2 = accessorDotSharp.item1;
            return string.Format("{0}.#{1}", (object)item1_2.ToString(), (object)container3.ToString());
        }
      }

      /// <summary>
      /// Typed equality with the same null and tag checks as the comparer-taking overload, except
      /// that each field's own Equals is called without a comparer.
      /// </summary>
      public bool Equals(accessor obj)
      {
        if ((object)this == null)
          return (object)obj == null;
        if ((object)obj == null)
          return false;
        int thisTag = this._tag;
        int tag = obj._tag;
        if (thisTag != tag)
          return false;
        switch (this.Tag)
        {
          case 0:
            accessor.Accessor accessor1 = (accessor.Accessor)this;
            accessor.Accessor accessor2 = (accessor.Accessor)obj;
            return accessor1.item.Equals(accessor2.item);
          case 1:
            accessor.AccessorDot accessorDot1 = (accessor.AccessorDot)this;
            accessor.AccessorDot accessorDot2 = (accessor.AccessorDot)obj;
            if (!accessorDot1.item1.Equals(accessorDot2.item1))
              return false;
            return accessorDot1.item2.Equals(accessorDot2.item2);
          case 2:
            accessor.AccessorDotDot accessorDotDot1 = (accessor.AccessorDotDot)this;
            accessor.AccessorDotDot accessorDotDot2 = (accessor.AccessorDotDot)obj;
            if (!accessorDotDot1.item1.Equals(accessorDotDot2.item1))
              return false;
            return accessorDotDot1.item2.Equals(accessorDotDot2.item2);
          case 3:
            accessor.AccessorDotSharp accessorDotSharp1 = (accessor.AccessorDotSharp)this;
            accessor.AccessorDotSharp accessorDotSharp2 = (accessor.AccessorDotSharp)obj;
            if (!accessorDotSharp1.item1.Equals(accessorDotSharp2.item1))
              return false;
            return accessorDotSharp1.item2.Equals(accessorDotSharp2.item2);
          default:
            return false;
        }
      }

      /// <summary>
      /// Sealed override: a null or non-accessor argument gives false, and anything else is passed
      /// to Equals(accessor).
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        accessor other = obj as accessor;
        if ((object)other != null)
          return this.Equals(other);
        return false;
      }

      /// <summary>
      /// Case 0, the first element of every chain, holding a single container with no left side.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(AccessorDebugTypeProxy))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Accessor : accessor
      {
        /// <summary>
        /// The lone container; compared, hashed and printed directly without recursion.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly container item;

        [DynamicDependency(
          DynamicallyAccessedMemberTypes.PublicFields
          | DynamicallyAccessedMemberTypes.NonPublicFields
          | DynamicallyAccessedMemberTypes.PublicProperties
          | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(accessor))]
        [DebuggerNonUserCode]
        internal Accessor(container item)
          : base(0)
        {
          this.item = item;
        }

        /// <summary>
        /// Marks Item as field 0 of case 0 for F# reflection.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public container Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Case 1, a dotted step. item1 holds the whole accessor to the left, so a.b.c nests as
      /// AccessorDot(AccessorDot(Accessor(a), b), c).
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(AccessorDotDebugTypeProxy))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class AccessorDot : accessor
      {
        /// <summary>
        /// Left side of the dot; ToString, the comparers and equality all recurse into it before
        /// they look at item2.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly accessor item1;
        /// <summary>
        /// Container to the right of the dot; it is hashed before item1 but compared after it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly container item2;

        [DynamicDependency(
          DynamicallyAccessedMemberTypes.PublicFields
          | DynamicallyAccessedMemberTypes.NonPublicFields
          | DynamicallyAccessedMemberTypes.PublicProperties
          | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(accessor))]
        [DebuggerNonUserCode]
        internal AccessorDot(accessor item1, container item2)
          : base(1)
        {
          this.item1 = item1;
          this.item2 = item2;
        }

        /// <summary>
        /// Field 0 of case 1, the accessor to the left of the dot.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public accessor Item1
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item1;
          }
        }

        /// <summary>
        /// Field 1 of case 1, the container after the dot.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public container Item2
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item2;
          }
        }
      }

      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(AccessorDotDotDebugTypeProxy))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public partial class AccessorDotDot : accessor
      {
        /// <summary>
        /// Left side before '..'; every comparison, equality and hashing method above handles it
        /// the same way as AccessorDot.item1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly accessor item1;
        /// <summary>
        /// Container after '..'; like the other cases, it is hashed before item1 but compared and
        /// tested for equality after it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly container item2;
      }
    }
  }
}
