/*
 * Tracks the one text editor that currently receives input, and forwards formatting commands,
 * annotation updates and refresh requests to it. A rich text store is created and initialised in
 * the constructor, loaded through the core's invoker after the core reports load complete, and
 * finished when the core closes. RegisterEditor and UnregisterEditor keep the active editor, the
 * store's editor and the editor's refresh subscription in step, and they raise the activation
 * events. Registering a new editor first asks the previous one to unregister. IsFocusStolen checks
 * the core's focused control against the registered focus-stealer controls.
 */
using System;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework.Support.TSF;
using ITextEditor = Mirilix.Framework.Support.TSF.ITextEditor;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;

namespace Mirilix.Framework.Support
{
    public class EditTextManager
    {
        public delegate void TextEditorHandler(ITextEditor pTextEdtior);
        public static uint ID_COUNTER = 0;

        #region Members

        /// <summary>
        /// Backing delegates for the three events below. The custom accessors replace them
        /// atomically, and the raise sites read them directly, where null means there are no
        /// subscribers.
        /// </summary>
        private TextEditorHandler mEditorActivated;
        private TextEditorHandler mEditorDeactivated;
        private Action mRefreshRequested;
        
        /// <summary>
        /// The only editor that gets formatting and annotation calls. It is null when no editor is
        /// registered, and every forwarding method checks for that first.
        /// </summary>
        private ITextEditor mActiveEditor;

        /// <summary>
        /// Controls checked by IsFocusStolen. RegisterFocusStealer keeps duplicates out.
        /// </summary>
        private List<Control> mFocusStealers;

        /// <summary>
        /// Created lazily by TempRichTextAnnotation and null until that property is first read.
        /// </summary>
        private AnnotationMarkup mTempMarkup;

        private Framework.Support.Annotations.RichText.RichTextStore mTextStore;

        #endregion

        #region Events

        /// <summary>
        /// Raised from RegisterEditor with the newly active editor, after that editor is enabled
        /// and hooked to refresh requests.
        /// </summary>
        public event TextEditorHandler EditorActivated
        {
            add
            {
                // Lock-free subscribe: the handler is combined into a snapshot, which is published
                // with CompareExchange. If another thread replaced the delegate in between,
                // CompareExchange returns that newer value instead of the snapshot, so the loop
                // retries with it and neither subscription is lost.
                TextEditorHandler lPrev;
                TextEditorHandler lCur = mEditorActivated;
                do
                {
                    lPrev = lCur;
                    TextEditorHandler lNew = (TextEditorHandler)System.Delegate.Combine(lPrev, value);
                    lCur = System.Threading.Interlocked.CompareExchange(ref mEditorActivated, lNew, lPrev);
                }
                while ((object)lCur != (object)lPrev);
            }
            remove
            {
                // Same retry loop, using Delegate.Remove. Removing a handler that was never added
                // leaves the list unchanged, so the first exchange succeeds.
                TextEditorHandler lPrev;
                TextEditorHandler lCur = mEditorActivated;
                do
                {
                    lPrev = lCur;
                    TextEditorHandler lNew = (TextEditorHandler)System.Delegate.Remove(lPrev, value);
                    lCur = System.Threading.Interlocked.CompareExchange(ref mEditorActivated, lNew, lPrev);
                }
                while ((object)lCur != (object)lPrev);
            }
        }

        /// <summary>
        /// Raised from UnregisterEditor with the editor that was removed, after ActiveEditor has
        /// already been cleared.
        /// </summary>
        public event TextEditorHandler EditorDeactivated
        {
            add
            {
                TextEditorHandler lPrev;
                TextEditorHandler lCur = mEditorDeactivated;
                do
                {
                    lPrev = lCur;
                    TextEditorHandler lNew = (TextEditorHandler)System.Delegate.Combine(lPrev, value);
                    lCur = System.Threading.Interlocked.CompareExchange(ref mEditorDeactivated, lNew, lPrev);
                }
                while ((object)lCur != (object)lPrev);
            }
            remove
            {
                TextEditorHandler lPrev;
                TextEditorHandler lCur = mEditorDeactivated;
                do
                {
                    lPrev = lCur;
                    TextEditorHandler lNew = (TextEditorHandler) System.Delegate.Remove(lPrev, value);
                    lCur = System.Threading.Interlocked.CompareExchange(ref mEditorDeactivated, lNew, lPrev);
                }
                while ((object)lCur != (object)lPrev);
            }
        }

        /// <summary>
        /// Relays the active editor's own RefreshRequested through OnRefreshRequested, so
        /// subscribers here keep receiving refreshes across editor changes.
        /// </summary>
        public event Action RefreshRequested
        {
            add
            {
                Action lPrev;
                Action lCur = mRefreshRequested;
                do
                {
                    lPrev = lCur;
                    Action lNew = (Action) System.Delegate.Combine(lPrev, value);
                    lCur = System.Threading.Interlocked.CompareExchange(ref mRefreshRequested, lNew, lPrev);
                }
                while ((object) lCur != (object) lPrev);
            }
            remove
            {
                Action lPrev;
                Action lCur = mRefreshRequested;
                do
                {
                    lPrev = lCur;
                    Action lNew = (Action) System.Delegate.Remove(lPrev, value);
                    lCur = System.Threading.Interlocked.CompareExchange(ref mRefreshRequested, lNew, lPrev);
                }
                while ((object) lCur != (object) lPrev);
            }
        }
     
        #endregion

        /// <summary>
        /// The store is initialised at once, but its content is loaded only after the core reports
        /// load complete. Annotation events reach whichever editor is active when they fire.
        /// </summary>
        public EditTextManager()
        {
            mActiveEditor = null;
            mFocusStealers = new List<Control>();
            mTempMarkup = null;


            mTextStore = new Framework.Support.Annotations.RichText.RichTextStore();
            mTextStore.Init();

            Redline.Core.OnRedlineLoadComplete += new DradeZa.Handler(Core_OnRedlineLoadComplete);
            Redline.Core.OnRedlineClosing += new DradeZa.Handler(Core_OnRedlineClosing);

            Redline.Core.Documents.OnAnnotationBeforeUpdate += new DradeZa.HandlerAnnotation(Core_OnAnnotationBeforeUpdate);
            Redline.Core.Documents.OnAnnotationUpdate += new DradeZa.HandlerAnnotation(Core_OnAnnotationUpdate);
        }

        public Mirilix.Framework.Support.Annotations.RichText.RichTextStore TextStore
        {
            get { return mTextStore; }
        }

        #region Core Event Handler

        void Core_OnRedlineLoadComplete()
        {
            // BeginInvoke queues ResetTextStore to run asynchronously, so Load runs after the
            // load-complete handlers return rather than inside them.
            Redline.Core.GetInvoker().BeginInvoke(new DradeZa.Handler(ResetTextStore), new object[] { });
        }

        void ResetTextStore()
        {
            mTextStore.Load();
        }

        void Core_OnRedlineClosing()
        {
            mTextStore.Finish();
        }

        #endregion

        #region Annotation Event Handlers
        /// <summary>
        /// Annotation changes go only to the active editor and are dropped when none is registered.
        /// The before and after calls let the editor react on both sides of the change.
        /// </summary>
        void Core_OnAnnotationBeforeUpdate(DradeZa.Annotations.Annotation a)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.BeforeAnnotationUpdated(a);
            }
        }

        void Core_OnAnnotationUpdate(DradeZa.Annotations.Annotation a)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.AnnotationUpdated(a);
            }
        }

        #endregion

        public ITextEditor ActiveEditor
        {
            get { return mActiveEditor; }
        }

        public AnnotationMarkup TempRichTextAnnotation
        {
            get
            {
                // Built on the temporary page and rebuilt once. Later reads return the same
                // instance.
                if (mTempMarkup == null)
                {
                    mTempMarkup = Redline.Core.TempPage.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.RICHTEXT, null) as AnnotationMarkup;
                    mTempMarkup.Rebuild();
                }
                return mTempMarkup;
            }
        }

        // Any control that is registered takes it's focus as a result of selecting another editor.
        public void RegisterFocusStealer(Control pControl)
        {
            // List.Contains uses equality, so a control registered twice is stored only once.
            if (!mFocusStealers.Contains(pControl))
            {
                mFocusStealers.Add(pControl);
            }
        }

        public bool IsFocusStolen
        {
            get
            {
                // True only when the control the core reports as focused is one of the registered
                // stealers.
                Control lFocusedControl = Redline.Core.GetFocusedControl();
                return mFocusStealers.Contains(lFocusedControl);
            }
        }

        public bool RegisterEditor(ITextEditor pTextEditor)
        {
            // Registering the active editor again returns true and does nothing else, so it is not
            // subscribed or announced twice.
            if (pTextEditor == mActiveEditor) return true;

            if (mActiveEditor != null)
            {
                // At this point the previous editor is still mActiveEditor, so a call from it back
                // into UnregisterEditor would match and succeed.
                mActiveEditor.ForceUnregister();
            }

            mActiveEditor = pTextEditor;
            // The store receives the editor only as a RichTextEditor. Any other ITextEditor
            // reaches the store as null through the as-cast.
            mTextStore.SetEditor(mActiveEditor as Framework.Support.Annotations.RichText.RichTextEditor);

            // pTextEditor must not be null, because these lines dereference it.
            mActiveEditor.Enabled = true;
            // Each registration adds one handler. UnregisterEditor removes it with a new Action
            // over the same instance and method, which compares equal.
            mActiveEditor.RefreshRequested += new Action(OnRefreshRequested);
            if (mEditorActivated != null) mEditorActivated(mActiveEditor);

            // Focus moves to the store last, after listeners have seen the new editor.
            SetFocus();

            return true;
        }

        public bool UnregisterEditor(ITextEditor pTextEditor)
        {
            // Only the active editor can be unregistered. For any other editor this returns false
            // and nothing changes.
            if (mActiveEditor != pTextEditor) return false;

            // The store and the field are cleared before EditorDeactivated fires, so handlers see
            // ActiveEditor as null and receive the removed editor as the argument.
            mTextStore.SetEditor(null);
            mActiveEditor = null;
            if (mEditorDeactivated != null) mEditorDeactivated(pTextEditor);
            pTextEditor.Enabled = false;
            pTextEditor.RefreshRequested -= new Action(OnRefreshRequested);

            return true;
        }

        /// <summary>
        /// A single handler attached to whichever editor is active, passing its refresh on to this
        /// manager's subscribers.
        /// </summary>
        void OnRefreshRequested()
        {
            if (mRefreshRequested != null) mRefreshRequested();
        }
        
        public void SetFocus()
        {
            mTextStore.SetFocus();
        }

        public void LayoutChanged()
        {
            if (mActiveEditor != null)
            {
                // Notifies the store's sink that the layout changed for the active editor's ID.
                // Nothing is sent when no editor is active.
                mTextStore.Sink.OnLayoutChange(TsLayoutCode.TS_LC_CHANGE, mActiveEditor.ID);
            }
        }

        #region Formatting

        /// <summary>
        /// Each formatting setter forwards its value to the active editor and silently does nothing
        /// when none is registered.
        /// </summary>
        public void SetTextColor(BBColor pColor)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetTextColor(pColor);
            }
        }

        public void SetFont(DradeZa.Fonts.Cache.FontItem.AFontItem pFontItem)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetFont(pFontItem);
            }
        }

        public void SetFontStyle(DradeZa.Fonts.Type1.Standard14.Standard14.FontStyleEnu pFontStyle)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetFontStyle(pFontStyle);
            }
        }

        public void SetFontSize(float pFontSize)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetFontSize(pFontSize);
            }
        }

        public void SetFontUnderline(bool pUnderline)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetFontUnderline(pUnderline);    
            }
        }

        public void SetFontStrikeThrough(bool pStrikeThrough)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetFontStrikeThrough(pStrikeThrough);    
            }
        }

        public void SetSubscript(bool pSubscript)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetSubscript(pSubscript);    
            }
        }

        public void SetSuperscript(bool pSuperscript)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetSuperscript(pSuperscript);    
            }
        }

        public void SetJustification(HorizontalAlignmentEnum pJustification)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetJustification(pJustification);
            }
        }

        public void SetLineHeight(float pLineHeight)
        {
            if (mActiveEditor != null)
            {
                mActiveEditor.SetLineHeight(pLineHeight);         
            }
        }

        #endregion
    }
}
