/*
 * Declares thirty public events on the partial class Redline, and each one stores its subscribers
 * in its own delegate field, from efp through egs. Every add and remove accessor follows one
 * lock-free pattern: read the field, build a new delegate with Delegate.Combine or
 * Delegate.Remove, and publish it with Interlocked.CompareExchange. If another thread swapped the
 * field in the meantime, the accessor retries on the newer value, so no subscription is lost.
 * Because the accessors are written out by hand, callers outside the class can only use += and -=.
 * Code inside the class cannot invoke the event by name and must read the backing field to raise
 * it.
 */
using System;

using DradeZa;
using Mirilix.Framework.View;

namespace Mirilix.Framework
{
    public partial class Redline
    {
        /// <summary>
        /// Subscribers use the HandlerDocumentContextBool delegate type. Both accessors below
        /// change efp only through CompareExchange, so an add and a remove on different threads
        /// cannot overwrite each other's change.
        /// </summary>
        public event HandlerDocumentContextBool OnDocumentContextUpdate
        {
            add
            {
                // Read the field once before the loop. Each later pass starts from the value
                // CompareExchange returned, so the field is never reread separately.
                HandlerDocumentContextBool current = this.efp;
                HandlerDocumentContextBool original;
                do
                {
                    // original is the list this pass builds on, and it must still be in efp when
                    // the pass publishes.
                    original = current;
                    // Combine returns a new delegate with value appended after the existing
                    // handlers, so handlers run in the order they subscribed. If original is null
                    // the result is value itself, and if value is null original is returned
                    // unchanged. The cast is needed because Combine is typed as Delegate.
                    HandlerDocumentContextBool updated = (HandlerDocumentContextBool)Delegate.Combine(original, value);
                    // CompareExchange writes updated only if efp still holds original, and it
                    // always returns what efp held just before the call. If that returned value
                    // equals original the write happened and the loop ends; otherwise the returned
                    // value becomes the next pass's starting list.
                    current = System.Threading.Interlocked.CompareExchange<HandlerDocumentContextBool>(ref this.efp, updated, original);
                }
                while (current != original);
            }
            // Unsubscribing runs the same retry loop as add, but builds the shorter list with
            // Delegate.Remove.
            remove
            {
                HandlerDocumentContextBool current = this.efp;
                HandlerDocumentContextBool original;
                do
                {
                    original = current;
                    // Delegate.Remove drops the last occurrence of value's invocation list. If
                    // value is not subscribed, original comes back as it was. Removing the only
                    // handler yields null, so an event with no subscribers holds null again.
                    HandlerDocumentContextBool updated = (HandlerDocumentContextBool)Delegate.Remove(original, value);
                    // If efp changed after original was read, nothing is written here. The loop
                    // reruns on the newer list, so the removal is applied to the list that is
                    // actually current.
                    current = System.Threading.Interlocked.CompareExchange<HandlerDocumentContextBool>(ref this.efp, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Built on the same pattern over efq, with DradeZa.Handler as the type. Example race: efq
        /// holds A. Thread one, adding B, builds A+B, but thread two stores A+C first. Thread one's
        /// CompareExchange then returns A+C, which differs from A, so the loop repeats and
        /// publishes A+C+B.
        /// </summary>
        public event DradeZa.Handler OnSelectedPagesUpdate
        {
            add
            {
                DradeZa.Handler current = this.efq;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    // Subscribing the same handler twice puts it in the list twice, so it runs
                    // twice each time the event is raised. Each later unsubscribe removes only one
                    // of the copies.
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.efq, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.Handler current = this.efq;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    // Handlers are matched by target object and method. To unsubscribe, pass a
                    // delegate for the same method on the same instance; anything else leaves efq
                    // unchanged and the loop ends without error.
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.efq, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Backed by efr and typed like OnSelectedPagesUpdate, so one method can subscribe to both.
        /// The two lists stay separate because each accessor pair touches only its own field.
        /// </summary>
        public event DradeZa.Handler OnRefreshStudioPanel
        {
            add
            {
                // Delegates are immutable, so the list held in current cannot change under this
                // thread. Other threads can only replace the reference stored in the field.
                DradeZa.Handler current = this.efr;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Combine(original, value);
                    // The generic CompareExchange overload works on any reference type, so the
                    // delegate is swapped without going through object and needs no cast back.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.efr, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.Handler current = this.efr;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Remove(original, value);
                    // No lock is taken, so unsubscribing never blocks on other code that holds a
                    // lock on this Redline instance. At worst it loops while other threads keep
                    // changing efr.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.efr, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// The first of six events that share HandlerPageSet, with fields efs through efx. They
        /// share a delegate type, but each keeps its own subscriber list.
        /// </summary>
        public event HandlerPageSet OnPageSetOpened
        {
            add
            {
                HandlerPageSet current = this.efs;
                HandlerPageSet original;
                do
                {
                    original = current;
                    // A new delegate is combined instead of editing the old list. Code that has
                    // already copied efs to raise the event keeps calling its old snapshot, and a
                    // handler added now is seen only on the next read of the field.
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efs, updated, original);
                }
                while (current != original);
            }
            remove
            {
                HandlerPageSet current = this.efs;
                HandlerPageSet original;
                do
                {
                    original = current;
                    // If value is itself a multicast delegate, Remove drops its handlers only
                    // where they appear as one unbroken run in the same order within efs.
                    // Otherwise the list stays as it was.
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efs, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Subscribers are kept in eft, apart from the other HandlerPageSet events, so they are not
        /// called when those lists are raised.
        /// </summary>
        public event HandlerPageSet OnPageSetUpdate
        {
            add
            {
                HandlerPageSet current = this.eft;
                HandlerPageSet original;
                do
                {
                    original = current;
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Combine(original, value);
                    // The loop has no retry limit. It ends as soon as one pass publishes without
                    // interference, and under contention each failed pass is followed by another
                    // built on the newer value.
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.eft, updated, original);
                }
                while (current != original);
            }
            remove
            {
                HandlerPageSet current = this.eft;
                HandlerPageSet original;
                do
                {
                    original = current;
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Remove(original, value);
                    // Removing a handler from an empty eft gives null again. The swap then stores
                    // null over null and the loop exits on the first pass.
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.eft, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Uses the same accessor pattern over efu. Add and remove are exact counterparts, so every
        /// += should be matched by a -= with the same delegate, or the handler stays in efu.
        /// </summary>
        public event HandlerPageSet OnPageSetSaved
        {
            add
            {
                HandlerPageSet current = this.efu;
                HandlerPageSet original;
                do
                {
                    original = current;
                    // Combining a multicast value appends all of its handlers, in their order,
                    // after those already in efu.
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efu, updated, original);
                }
                while (current != original);
            }
            remove
            {
                HandlerPageSet current = this.efu;
                HandlerPageSet original;
                do
                {
                    original = current;
                    // The remove that finds value in efu produces a new, shorter delegate. Holders
                    // of the earlier list keep every handler, including the one being removed.
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efu, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// efv holds this event's subscribers and is written only through the compare-and-swap
        /// loops below.
        /// </summary>
        public event HandlerPageSet OnPageSetClosed
        {
            add
            {
                HandlerPageSet current = this.efv;
                HandlerPageSet original;
                do
                {
                    original = current;
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Combine(original, value);
                    // The exit test compares current with original, so a pass that published its
                    // own list ends the add at once.
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efv, updated, original);
                }
                while (current != original);
            }
            remove
            {
                HandlerPageSet current = this.efv;
                HandlerPageSet original;
                do
                {
                    original = current;
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efv, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// The fifth HandlerPageSet event, backed by efw, with the same lock-free add and remove.
        /// </summary>
        public event HandlerPageSet OnPageSetBatchMatch
        {
            add
            {
                HandlerPageSet current = this.efw;
                HandlerPageSet original;
                do
                {
                    original = current;
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Combine(original, value);
                    // Publish the appended list only if efw still holds the list it was built
                    // from; otherwise try again with the newer list.
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efw, updated, original);
                }
                while (current != original);
            }
            remove
            {
                HandlerPageSet current = this.efw;
                HandlerPageSet original;
                do
                {
                    original = current;
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efw, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// The last HandlerPageSet event, backed by efx. Its handlers are not called by raising any
        /// of the other five.
        /// </summary>
        public event HandlerPageSet OnPageSetOverlayPages
        {
            add
            {
                HandlerPageSet current = this.efx;
                HandlerPageSet original;
                do
                {
                    original = current;
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Combine(original, value);
                    // A lost race only costs another pass. The handler is still added exactly
                    // once, because each pass combines from the list CompareExchange just
                    // returned.
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efx, updated, original);
                }
                while (current != original);
            }
            remove
            {
                HandlerPageSet current = this.efx;
                HandlerPageSet original;
                do
                {
                    original = current;
                    HandlerPageSet updated = (HandlerPageSet)Delegate.Remove(original, value);
                    // If another thread already removed the same handler, this pass finds nothing
                    // to remove and writes back the same list, so a second -= does no harm.
                    current = System.Threading.Interlocked.CompareExchange<HandlerPageSet>(ref this.efx, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// The first of four events typed DradeZa.HandlerDocument, together with OnSpacesUpdate,
        /// OnDocumentChangeSecurity and OnDocumentCustomColumnsUpdated. It is backed by efy.
        /// </summary>
        public event DradeZa.HandlerDocument OnAnnotationsLoaded
        {
            add
            {
                DradeZa.HandlerDocument current = this.efy;
                DradeZa.HandlerDocument original;
                do
                {
                    original = current;
                    // Subscribing a null handler returns original unchanged, so the first pass
                    // succeeds and efy keeps its list.
                    DradeZa.HandlerDocument updated = (DradeZa.HandlerDocument)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocument>(ref this.efy, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerDocument current = this.efy;
                DradeZa.HandlerDocument original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocument updated = (DradeZa.HandlerDocument)Delegate.Remove(original, value);
                    // A successful swap ends the loop. A failed one hands back the newer list, and
                    // the removal is tried again on it.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocument>(ref this.efy, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Uses DradeZa.HandlerAnnotationList, the only event here with that type, and keeps its
        /// subscribers in efz.
        /// </summary>
        public event DradeZa.HandlerAnnotationList OnAnnotationsSwitch
        {
            add
            {
                DradeZa.HandlerAnnotationList current = this.efz;
                DradeZa.HandlerAnnotationList original;
                do
                {
                    original = current;
                    // When efz is null this pass yields value alone, so the first subscriber
                    // becomes the whole list.
                    DradeZa.HandlerAnnotationList updated = (DradeZa.HandlerAnnotationList)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerAnnotationList>(ref this.efz, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerAnnotationList current = this.efz;
                DradeZa.HandlerAnnotationList original;
                do
                {
                    original = current;
                    DradeZa.HandlerAnnotationList updated = (DradeZa.HandlerAnnotationList)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerAnnotationList>(ref this.efz, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Typed DradeZa.HandlerAnnotation and backed by ega. OnAnnotationPrimarySwitch shares the
        /// type but keeps a separate list in egb.
        /// </summary>
        public event DradeZa.HandlerAnnotation OnFocusedAnnotationSwitch
        {
            add
            {
                DradeZa.HandlerAnnotation current = this.ega;
                DradeZa.HandlerAnnotation original;
                do
                {
                    original = current;
                    DradeZa.HandlerAnnotation updated = (DradeZa.HandlerAnnotation)Delegate.Combine(original, value);
                    // Because the swap is atomic, a concurrent remove on ega either happens before
                    // this add or is retried on top of it, never dropped.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerAnnotation>(ref this.ega, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerAnnotation current = this.ega;
                DradeZa.HandlerAnnotation original;
                do
                {
                    original = current;
                    DradeZa.HandlerAnnotation updated = (DradeZa.HandlerAnnotation)Delegate.Remove(original, value);
                    // Leaves ega null once the last handler is gone.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerAnnotation>(ref this.ega, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Subscribers live in egb, with the same add and remove rules as the other events.
        /// </summary>
        public event DradeZa.HandlerAnnotation OnAnnotationPrimarySwitch
        {
            add
            {
                DradeZa.HandlerAnnotation current = this.egb;
                DradeZa.HandlerAnnotation original;
                do
                {
                    original = current;
                    DradeZa.HandlerAnnotation updated = (DradeZa.HandlerAnnotation)Delegate.Combine(original, value);
                    // As elsewhere, a handler subscribed twice to egb sits in the list twice and
                    // needs two unsubscribes.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerAnnotation>(ref this.egb, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerAnnotation current = this.egb;
                DradeZa.HandlerAnnotation original;
                do
                {
                    original = current;
                    DradeZa.HandlerAnnotation updated = (DradeZa.HandlerAnnotation)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerAnnotation>(ref this.egb, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// A DradeZa.Handler event backed by egc. It does not share a subscriber list with the
        /// other DradeZa.Handler events.
        /// </summary>
        public event DradeZa.Handler OnAnnotation3DSwitch
        {
            add
            {
                DradeZa.Handler current = this.egc;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Combine(original, value);
                    // Publish the appended egc list only if no other thread replaced it since it
                    // was read.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egc, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.Handler current = this.egc;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egc, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// HandlerAnnotation3DPartSelected is written without a namespace, so it resolves through
        /// the using directives or the enclosing namespace. The event is backed by egd.
        /// </summary>
        public event HandlerAnnotation3DPartSelected OnAnnotation3DPartSelected
        {
            add
            {
                HandlerAnnotation3DPartSelected current = this.egd;
                HandlerAnnotation3DPartSelected original;
                do
                {
                    original = current;
                    HandlerAnnotation3DPartSelected updated = (HandlerAnnotation3DPartSelected)Delegate.Combine(original, value);
                    // The same compare-and-swap step, specialised to
                    // HandlerAnnotation3DPartSelected; the type argument must match egd's declared
                    // type for the ref to compile.
                    current = System.Threading.Interlocked.CompareExchange<HandlerAnnotation3DPartSelected>(ref this.egd, updated, original);
                }
                while (current != original);
            }
            remove
            {
                HandlerAnnotation3DPartSelected current = this.egd;
                HandlerAnnotation3DPartSelected original;
                do
                {
                    original = current;
                    HandlerAnnotation3DPartSelected updated = (HandlerAnnotation3DPartSelected)Delegate.Remove(original, value);
                    // Only the last occurrence of value in egd is removed, so among duplicates the
                    // most recently added copy goes first.
                    current = System.Threading.Interlocked.CompareExchange<HandlerAnnotation3DPartSelected>(ref this.egd, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Backed by ege, which is separate from egf behind OnAnnotationsRebuild, so subscribing to
        /// one does not subscribe to the other.
        /// </summary>
        public event DradeZa.Handler OnBeforeAnnotationsRebuild
        {
            add
            {
                DradeZa.Handler current = this.ege;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Combine(original, value);
                    // The value returned here becomes the next pass's starting list if ege moved
                    // in the meantime.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.ege, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.Handler current = this.ege;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.ege, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Uses DradeZa.HandlerDocumentString and is backed by egf.
        /// </summary>
        public event DradeZa.HandlerDocumentString OnAnnotationsRebuild
        {
            add
            {
                DradeZa.HandlerDocumentString current = this.egf;
                DradeZa.HandlerDocumentString original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocumentString updated = (DradeZa.HandlerDocumentString)Delegate.Combine(original, value);
                    // The new list puts value after every handler already in egf.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocumentString>(ref this.egf, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerDocumentString current = this.egf;
                DradeZa.HandlerDocumentString original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocumentString updated = (DradeZa.HandlerDocumentString)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocumentString>(ref this.egf, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// The first of two DradeZa.HandlerBool events, backed by egg. OnFullScreenInitialLoad
        /// keeps a separate list in egh.
        /// </summary>
        public event DradeZa.HandlerBool OnFullScreenToggle
        {
            add
            {
                DradeZa.HandlerBool current = this.egg;
                DradeZa.HandlerBool original;
                do
                {
                    original = current;
                    DradeZa.HandlerBool updated = (DradeZa.HandlerBool)Delegate.Combine(original, value);
                    // Retried until egg still holds the list this pass combined from.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerBool>(ref this.egg, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerBool current = this.egg;
                DradeZa.HandlerBool original;
                do
                {
                    original = current;
                    DradeZa.HandlerBool updated = (DradeZa.HandlerBool)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerBool>(ref this.egg, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Subscribers go to egh through the same lock-free accessors.
        /// </summary>
        public event DradeZa.HandlerBool OnFullScreenInitialLoad
        {
            add
            {
                DradeZa.HandlerBool current = this.egh;
                DradeZa.HandlerBool original;
                do
                {
                    original = current;
                    DradeZa.HandlerBool updated = (DradeZa.HandlerBool)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerBool>(ref this.egh, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerBool current = this.egh;
                DradeZa.HandlerBool original;
                do
                {
                    original = current;
                    DradeZa.HandlerBool updated = (DradeZa.HandlerBool)Delegate.Remove(original, value);
                    // Removing from egh a handler that was only subscribed to OnFullScreenToggle
                    // finds no match and leaves egh as it was.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerBool>(ref this.egh, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// A DradeZa.Handler event backed by egi.
        /// </summary>
        public event DradeZa.Handler OnDocumentPropertiesUpdate
        {
            add
            {
                DradeZa.Handler current = this.egi;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Combine(original, value);
                    // Any number of threads may subscribe at once; each succeeds on some pass, and
                    // every handler ends up in egi exactly once per +=.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egi, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.Handler current = this.egi;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egi, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// A DradeZa.HandlerDocument event backed by egj.
        /// </summary>
        public event DradeZa.HandlerDocument OnSpacesUpdate
        {
            add
            {
                DradeZa.HandlerDocument current = this.egj;
                DradeZa.HandlerDocument original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocument updated = (DradeZa.HandlerDocument)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocument>(ref this.egj, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerDocument current = this.egj;
                DradeZa.HandlerDocument original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocument updated = (DradeZa.HandlerDocument)Delegate.Remove(original, value);
                    // If another thread's change lands first, this pass leaves egj untouched and
                    // the removal repeats on the newer list.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocument>(ref this.egj, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// OnDrawIdleStart and OnDrawIdleStop use the same delegate type, but their lists in egk
        /// and egl are independent.
        /// </summary>
        public event DradeZa.Handler OnDrawIdleStart
        {
            add
            {
                DradeZa.Handler current = this.egk;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Combine(original, value);
                    // The swap on egk follows the same rule: write only if unchanged since read.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egk, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.Handler current = this.egk;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egk, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Backed by egl. A handler subscribed here is not removed by unsubscribing from
        /// OnDrawIdleStart.
        /// </summary>
        public event DradeZa.Handler OnDrawIdleStop
        {
            add
            {
                DradeZa.Handler current = this.egl;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egl, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.Handler current = this.egl;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Remove(original, value);
                    // Once the last handler is removed egl returns to null, the same state as
                    // before any subscription.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egl, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// OnSuspendRefresh and OnResumeRefresh also keep separate lists, in egm and egn, even
        /// though both use DradeZa.Handler.
        /// </summary>
        public event DradeZa.Handler OnSuspendRefresh
        {
            add
            {
                DradeZa.Handler current = this.egm;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Combine(original, value);
                    // Publish the longer egm list, or retry if another thread changed it first.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egm, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.Handler current = this.egm;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egm, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Backed by egn, with add and remove applied as compare-and-swap retries.
        /// </summary>
        public event DradeZa.Handler OnResumeRefresh
        {
            add
            {
                DradeZa.Handler current = this.egn;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egn, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.Handler current = this.egn;
                DradeZa.Handler original;
                do
                {
                    original = current;
                    DradeZa.Handler updated = (DradeZa.Handler)Delegate.Remove(original, value);
                    // A failed swap returns the egn value that won, and the next pass removes
                    // value from that list.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.Handler>(ref this.egn, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Uses DradeZa.HandlerCheckClosing and is backed by ego.
        /// </summary>
        public event DradeZa.HandlerCheckClosing OnBeforeCheckClosingDocuments
        {
            add
            {
                DradeZa.HandlerCheckClosing current = this.ego;
                DradeZa.HandlerCheckClosing original;
                do
                {
                    original = current;
                    DradeZa.HandlerCheckClosing updated = (DradeZa.HandlerCheckClosing)Delegate.Combine(original, value);
                    // Handlers combined into ego run in the order they were subscribed.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerCheckClosing>(ref this.ego, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerCheckClosing current = this.ego;
                DradeZa.HandlerCheckClosing original;
                do
                {
                    original = current;
                    DradeZa.HandlerCheckClosing updated = (DradeZa.HandlerCheckClosing)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerCheckClosing>(ref this.ego, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Uses HandlerPreferencePanelList, written without a namespace, and is backed by egp.
        /// </summary>
        public event HandlerPreferencePanelList OnPreferencePanelsLoading
        {
            add
            {
                HandlerPreferencePanelList current = this.egp;
                HandlerPreferencePanelList original;
                do
                {
                    original = current;
                    HandlerPreferencePanelList updated = (HandlerPreferencePanelList)Delegate.Combine(original, value);
                    // The swap succeeds only if egp is unchanged since this pass began; otherwise
                    // the add repeats on the value returned.
                    current = System.Threading.Interlocked.CompareExchange<HandlerPreferencePanelList>(ref this.egp, updated, original);
                }
                while (current != original);
            }
            remove
            {
                HandlerPreferencePanelList current = this.egp;
                HandlerPreferencePanelList original;
                do
                {
                    original = current;
                    HandlerPreferencePanelList updated = (HandlerPreferencePanelList)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<HandlerPreferencePanelList>(ref this.egp, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// The event name is used as it stands. It is typed DradeZa.HandlerDocumentRetBool and
        /// backed by egq, separate from OnDocumentChangeSecurity's egr.
        /// </summary>
        public event DradeZa.HandlerDocumentRetBool OnPropmtDocumentChangeSecurity
        {
            add
            {
                DradeZa.HandlerDocumentRetBool current = this.egq;
                DradeZa.HandlerDocumentRetBool original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocumentRetBool updated = (DradeZa.HandlerDocumentRetBool)Delegate.Combine(original, value);
                    // Appending to egq keeps every earlier handler's position, so subscription
                    // order is preserved.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocumentRetBool>(ref this.egq, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerDocumentRetBool current = this.egq;
                DradeZa.HandlerDocumentRetBool original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocumentRetBool updated = (DradeZa.HandlerDocumentRetBool)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocumentRetBool>(ref this.egq, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Backed by egr, a DradeZa.HandlerDocument event with the same lock-free accessors.
        /// </summary>
        public event DradeZa.HandlerDocument OnDocumentChangeSecurity
        {
            add
            {
                DradeZa.HandlerDocument current = this.egr;
                DradeZa.HandlerDocument original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocument updated = (DradeZa.HandlerDocument)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocument>(ref this.egr, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerDocument current = this.egr;
                DradeZa.HandlerDocument original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocument updated = (DradeZa.HandlerDocument)Delegate.Remove(original, value);
                    // Removing from egr a handler that was subscribed only to
                    // OnPropmtDocumentChangeSecurity finds no match and writes back the same list.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocument>(ref this.egr, updated, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// The last of the four DradeZa.HandlerDocument events, backed by egs.
        /// </summary>
        public event DradeZa.HandlerDocument OnDocumentCustomColumnsUpdated
        {
            add
            {
                DradeZa.HandlerDocument current = this.egs;
                DradeZa.HandlerDocument original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocument updated = (DradeZa.HandlerDocument)Delegate.Combine(original, value);
                    // The new egs list is published only if egs is unchanged; otherwise the pass
                    // repeats with the list that replaced it.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocument>(ref this.egs, updated, original);
                }
                while (current != original);
            }
            remove
            {
                DradeZa.HandlerDocument current = this.egs;
                DradeZa.HandlerDocument original;
                do
                {
                    original = current;
                    DradeZa.HandlerDocument updated = (DradeZa.HandlerDocument)Delegate.Remove(original, value);
                    // Same removal rule as the other events: the last matching entry in egs goes,
                    // and an empty result leaves egs null.
                    current = System.Threading.Interlocked.CompareExchange<DradeZa.HandlerDocument>(ref this.egs, updated, original);
                }
                while (current != original);
            }
        }
    }
}
