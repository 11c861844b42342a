/*
 * Defines structural equality and hashing for a tagged expression union, plus its nine case
 * classes. Each case wraps one payload node and passes a fixed tag, 0 through 8, to the base
 * constructor. GetHashCode(comp) and the Equals overloads branch on that tag, cast this (and, for
 * equality, the other operand) to the matching case, and then hash or compare only the payload.
 * Hashing mixes the tag into the payload's hash, so the case identity contributes as well as the
 * contents. Two debugger view classes let the debugger show a case's payload as a single Item
 * property.
 */
namespace Mirilix.FormCalc;

using System;
using System.Diagnostics;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;


public static partial class AST {
  
    public abstract partial class expression : System.IEquatable<expression>, System.Collections.IStructuralEquatable, IComparable<expression>, System.IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Hashes by case. The tag picks which case type this is cast to, and the payload's hash
        /// under comp is then mixed with that tag. The null-receiver guard returns 0 before any
        /// cast happens.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if ((object) this == null) {
                return 0;
            }
            switch (Tag) {
                case 0: {
                    var tupled_arg = (AST.expression.ExpressionDeclarationExpression)((object) this);
                    var hashed = ((int) 0);
                    // The mix is constant + itemHash + (tag << 6) + (tag >> 2). For tag 0 both
                    // shift terms are 0, so the result is just the constant plus the payload hash.
                    // In an unchecked context the sum wraps on overflow instead of throwing.
                    return -1640531527 + (tupled_arg.item.GetHashCode(comp) + (hashed << 6) + (hashed >> 2));
                }

                case 1: {
                    var tupled_arg_1 = (AST.expression.ExpressionIfExpression)((object) this);
                    var hashed_1 = ((int) 1);
                    // For tag 1, 1 << 6 = 64 and 1 >> 2 = 0, so an if case adds 64 to the constant
                    // plus its payload hash.
                    return -1640531527 + (tupled_arg_1.item.GetHashCode(comp) + (hashed_1 << 6) + (hashed_1 >> 2));
                }

                case 2: {
                    var tupled_arg_2 = (AST.expression.ExpressionWhileExpression)((object) this);
                    var hashed_2 = ((int) 2);
                    // For tag 2, 2 << 6 = 128 and 2 >> 2 = 0, giving a tag offset of 128.
                    return -1640531527 + (tupled_arg_2.item.GetHashCode(comp) + (hashed_2 << 6) + (hashed_2 >> 2));
                }

                case 3: {
                    var tupled_arg_3 = (AST.expression.ExpressionAssignmentExpression)((object) this);
                    var hashed_3 = ((int) 3);
                    // For tag 3, 3 << 6 = 192 and 3 >> 2 = 0. An assignment whose payload hashes
                    // to 10 therefore yields the constant + 202.
                    return -1640531527 + (tupled_arg_3.item.GetHashCode(comp) + (hashed_3 << 6) + (hashed_3 >> 2));
                }

                case 4: {
                    var tupled_arg_4 = (AST.expression.ExpressionForExpression)((object) this);
                    var hashed_4 = ((int) 4);
                    return -1640531527 + (tupled_arg_4.item.GetHashCode(comp) + (hashed_4 << 6) + (hashed_4 >> 2));
                }

                case 5: {
                    var tupled_arg_5 = (AST.expression.ExpressionForEachExpression)((object) this);
                    var hashed_5 = ((int) 5);
                    return -1640531527 + (tupled_arg_5.item.GetHashCode(comp) + (hashed_5 << 6) + (hashed_5 >> 2));
                }

                case 6: {
                    var tupled_arg_6 = (AST.expression.ExpressionSimpleExpression)((object) this);
                    var hashed_6 = ((int) 6);
                    // For tag 6, 6 << 6 = 384 and 6 >> 2 = 1, giving an offset of 385.
                    return -1640531527 + (tupled_arg_6.item.GetHashCode(comp) + (hashed_6 << 6) + (hashed_6 >> 2));
                }

                case 7: {
                    var tupled_arg_7 = (AST.expression.ExpressionContinueExpression)((object) this);
                    var hashed_7 = ((int) 7);
                    return -1640531527 + (tupled_arg_7.item.GetHashCode(comp) + (hashed_7 << 6) + (hashed_7 >> 2));
                }

                // Tag 8 is handled by the default branch rather than by number. This cast
                // therefore relies on every instance whose tag is not 0 through 7 being the break
                // case.
                default: {
                    var tupled_arg_8 = (AST.expression.ExpressionBreakExpression)((object) this);
                    var hashed_8 = ((int) 8);
                    // For tag 8, 8 << 6 = 512 and 8 >> 2 = 2, giving an offset of 514, the largest
                    // of the nine.
                    return -1640531527 + (tupled_arg_8.item.GetHashCode(comp) + (hashed_8 << 6) + (hashed_8 >> 2));
                }
            }
        }
        /// <summary>
        /// Plain hashing goes through the comparer-based overload with FSharp.Core's
        /// GenericEqualityComparer. That comparer is passed down to the payload's
        /// GetHashCode(comp).
        /// </summary>
        public sealed override int GetHashCode() {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Comparer-aware equality. obj must be an AST.expression with the same stored tag; both
        /// sides are then cast to that case and their payloads compared with comp. Anything that is
        /// not an expression, including null, gives false.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if ((object) this != null) {
                var dataObj = obj as AST.expression;
                if (dataObj != null) {
                    var objTag = this._tag;
                    var otherTag = dataObj._tag;
                    // The tag test comes first and short-circuits the ternary chain, which is what
                    // makes casting dataObj to this case's type valid. For example, a declaration
                    // (tag 0) compared with an if (tag 1) returns false without any cast.
                    return objTag == otherTag && (Tag == 0 ? 
                            ((AST.expression.ExpressionDeclarationExpression)((object) this)).item.Equals(((AST.expression.ExpressionDeclarationExpression)((object) dataObj)).item, comp)
                        : Tag == 1 ? 
                            ((AST.expression.ExpressionIfExpression)((object) this)).item.Equals(((AST.expression.ExpressionIfExpression)((object) dataObj)).item, comp)
                        : Tag == 2 ? 
                            ((AST.expression.ExpressionWhileExpression)((object) this)).item.Equals(((AST.expression.ExpressionWhileExpression)((object) dataObj)).item, comp)
                        : Tag == 3 ? 
                            ((AST.expression.ExpressionAssignmentExpression)((object) this)).item.Equals(((AST.expression.ExpressionAssignmentExpression)((object) dataObj)).item, comp)
                        : Tag == 4 ? 
                            ((AST.expression.ExpressionForExpression)((object) this)).item.Equals(((AST.expression.ExpressionForExpression)((object) dataObj)).item, comp)
                        : Tag == 5 ? 
                            ((AST.expression.ExpressionForEachExpression)((object) this)).item.Equals(((AST.expression.ExpressionForEachExpression)((object) dataObj)).item, comp)
                        : Tag == 6 ? 
                            ((AST.expression.ExpressionSimpleExpression)((object) this)).item.Equals(((AST.expression.ExpressionSimpleExpression)((object) dataObj)).item, comp)
                        : Tag == 7 ? 
                            ((AST.expression.ExpressionContinueExpression)((object) this)).item.Equals(((AST.expression.ExpressionContinueExpression)((object) dataObj)).item, comp)
                        :
                            ((AST.expression.ExpressionBreakExpression)((object) this)).item.Equals(((AST.expression.ExpressionBreakExpression)((object) dataObj)).item, comp ));
                }
                else {
                    // Reached when obj is null or is not an AST.expression; no payload comparison
                    // happens.
                    return false;
                }
            }
            else {
                // With a null receiver, equality holds only when obj is also null.
                return obj == null;
            }
        }
        /// <summary>
        /// Typed equality without a comparer. It uses the same tag-first check as the comparer
        /// overload, but each payload is compared through its own single-argument Equals.
        /// </summary>
        public bool Equals(expression obj) {
            if ((object) this != null) {
                if (obj != null) {
                    var objTag = this._tag;
                    var otherTag = obj._tag;
                    // A mismatched tag returns false before any case cast. On a match, only the
                    // branch for that tag runs, and its result is the whole answer.
                    return objTag == otherTag && (Tag == 0 ? 
                            ((AST.expression.ExpressionDeclarationExpression)((object) this)).item.Equals(((AST.expression.ExpressionDeclarationExpression)((object) obj)).item) 
                        : Tag == 1 ? 
                            ((AST.expression.ExpressionIfExpression)((object) this)).item.Equals(((AST.expression.ExpressionIfExpression)((object) obj)).item) 
                        : Tag == 2 ? 
                            ((AST.expression.ExpressionWhileExpression)((object) this)).item.Equals(((AST.expression.ExpressionWhileExpression)((object) obj)).item) 
                        : Tag == 3 ? 
                            ((AST.expression.ExpressionAssignmentExpression)((object) this)).item.Equals(((AST.expression.ExpressionAssignmentExpression)((object) obj)).item) 
                        : Tag == 4 ? 
                            ((AST.expression.ExpressionForExpression)((object) this)).item.Equals(((AST.expression.ExpressionForExpression)((object) obj)).item) 
                        : Tag == 5 ? 
                            ((AST.expression.ExpressionForEachExpression)((object) this)).item.Equals(((AST.expression.ExpressionForEachExpression)((object) obj)).item) 
                        : Tag == 6 ? 
                            ((AST.expression.ExpressionSimpleExpression)((object) this)).item.Equals(((AST.expression.ExpressionSimpleExpression)((object) obj)).item) 
                        : Tag == 7 ? 
                            ((AST.expression.ExpressionContinueExpression)((object) this)).item.Equals(((AST.expression.ExpressionContinueExpression)((object) obj)).item) 
                        : 
                            ((AST.expression.ExpressionBreakExpression)((object) this)).item.Equals(((AST.expression.ExpressionBreakExpression)((object) obj)).item));
                }
                else {
                    // A null argument never equals a non-null receiver.
                    return false;
                }
            }
            else {
                return obj == null;
            }
        }
        /// <summary>
        /// Object equality forwards to the typed overload after an as-cast. Callers that go through
        /// Equals(object) therefore get payload comparison without any comparer.
        /// </summary>
        public sealed override bool Equals(object obj) {
            var dataObj = obj as AST.expression;
            if (dataObj != null) {
                return Equals(dataObj);
            }
            else {
                // Null and non-expression objects compare unequal.
                return false;
            }
        }
        /// <summary>
        /// Union case with tag 0, wrapping a declarationExpression payload. The debugger expands it
        /// through ExpressionDeclarationExpressionDebugView, and the nq specifier drops the quotes
        /// around the __DebugDisplay string.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(expression.ExpressionDeclarationExpressionDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ExpressionDeclarationExpression : AST.expression
        {
            /// <summary>
            /// The payload. It is read-only after construction and hidden from the debugger's field
            /// list, so it is shown through Item instead.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly declarationExpression item;
            /// <summary>
            /// DynamicDependency tells the trimmer that this constructor needs AST.expression's
            /// fields and properties kept. The constructor is internal, so code outside the
            /// assembly cannot create a case directly. base(0) stores the tag that hashing and
            /// equality dispatch on; changing it would send this case into another branch's cast.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExpressionDeclarationExpression(declarationExpression item) : base(0) {
                // The payload is stored as given, without any check.
                this.item = item;
            }
            /// <summary>
            /// CompilationMapping marks this property as field 0 of union case 0 for F#-aware
            /// reflection. The case index equals the tag passed to base.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public declarationExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Tag 1 case, wrapping an ifExpression. It uses the same layout as the declaration case,
        /// with ExpressionIfExpressionDebugView as its debugger proxy.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(expression.ExpressionIfExpressionDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ExpressionIfExpression : AST.expression
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly ifExpression item;
            /// <summary>
            /// base(1) sets the tag that routes this case to the ifExpression casts in GetHashCode
            /// and both Equals chains.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExpressionIfExpression(ifExpression item) : base(1) {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public ifExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Tag 2 case, wrapping a whileExpression; its debugger proxy is WhileExpressionProxy.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(expression.WhileExpressionProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ExpressionWhileExpression : AST.expression
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly whileExpression item;
            /// <summary>
            /// base(2) has to stay in step with the tag-2 branches of hashing and equality, which
            /// cast to ExpressionWhileExpression.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExpressionWhileExpression(whileExpression item) : base(2) {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public whileExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Tag 3 case, wrapping an assignmentExpression. It is hashed with a tag offset of 192, as
        /// traced in GetHashCode.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(expression.AssignmentExpressionProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ExpressionAssignmentExpression : AST.expression
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly assignmentExpression item;
            /// <summary>
            /// base(3) pairs with CompilationMapping case index 3 below.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExpressionAssignmentExpression(assignmentExpression item) : base(3) {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public assignmentExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Tag 4 case, wrapping a forExpression. Since 4 &lt;&lt; 6 = 256 and 4 &gt;&gt; 2 = 1, its
        /// hash offset is 257.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(expression.ForExpressionProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ExpressionForExpression : AST.expression
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly forExpression item;
            /// <summary>
            /// base(4) selects the forExpression branch in every tag dispatch above.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExpressionForExpression(forExpression item) : base(4) {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public forExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Tag 5 case, wrapping a forEachExpression. Its offset is (5 &lt;&lt; 6) + (5 &gt;&gt; 2)
        /// = 320 + 1 = 321.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(expression.ForEachExpressionProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ExpressionForEachExpression : AST.expression
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly forEachExpression item;
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExpressionForEachExpression(forEachExpression item) : base(5) {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public forEachExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Tag 6 case, wrapping a simpleExpression; its hash offset is 385.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(expression.SimpleExpressionProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ExpressionSimpleExpression : AST.expression
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly simpleExpression item;
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExpressionSimpleExpression(simpleExpression item) : base(6) {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 6, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public simpleExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Tag 7 case, wrapping a continueExpression. It is the last tag tested explicitly before
        /// the default branches, with offset 448 + 1 = 449.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(expression.ContinueExpressionProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ExpressionContinueExpression : AST.expression
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly continueExpression item;
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExpressionContinueExpression(continueExpression item) : base(7) {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 7, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public continueExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Tag 8, the break case, is never tested by number. GetHashCode's default branch and the
        /// final arm of both Equals chains handle it.
        /// </summary>
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [DebuggerTypeProxy(typeof(expression.BreakExpressionProxy))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ExpressionBreakExpression : AST.expression
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly breakExpression item;
            /// <summary>
            /// base(8) is what places this case in those fall-through arms.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            internal ExpressionBreakExpression(breakExpression item) : base(8) {
                this.item = item;
            }
            /// <summary>
            /// Field 0 of case 8; the mapping index agrees with the base(8) tag.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public breakExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Debugger proxy for the declaration case. The debugger builds one from the instance and
        /// shows its public Item property in place of the case's own members.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class ExpressionDeclarationExpressionDebugView {
            /// <summary>
            /// The case being viewed, hidden so that only Item is listed.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal ExpressionDeclarationExpression _obj;
            /// <summary>
            /// The constructor receives the instance under inspection and keeps it unchanged.
            /// </summary>
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            public ExpressionDeclarationExpressionDebugView(ExpressionDeclarationExpression obj) {
                this._obj = obj;
            }
            /// <summary>
            /// Returns the wrapped payload from the internal field, with the same
            /// CompilationMapping indices as the case's own Item.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public declarationExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    return (this._obj.item);
                }
            }
        }
        /// <summary>
        /// Proxy for the if case, built the same way as the declaration proxy.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class ExpressionIfExpressionDebugView {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal ExpressionIfExpression _obj;
            [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(AST.expression))]
            [System.Diagnostics.DebuggerNonUserCode]
            public ExpressionIfExpressionDebugView(ExpressionIfExpression obj) {
                this._obj = obj;
            }
            /// <summary>
            /// Mapping index 1 matches the tag of ExpressionIfExpression.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [System.Diagnostics.DebuggerNonUserCode]
            public ifExpression Item {
                [System.Diagnostics.DebuggerNonUserCode]
                get {
                    // The payload is read straight from the internal field of the wrapped
                    // ExpressionIfExpression, so it is the same reference the case's Item returns.
                    return (this._obj.item);
                }
            }
        }
    }
}
