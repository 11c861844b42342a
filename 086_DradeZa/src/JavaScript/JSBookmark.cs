using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.JavaScript;
using DradeZa.Actions;
using DradeZa.Outlines;
using Mirilix.Types.Core.Enums;
using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Script-facing wrapper around one outline node. A wrapped node that is not an OutlineItem is
    /// the outline root: it reports "Root", has no parent, color or style, and remove() on it
    /// clears all its children.
    /// </summary>
    public class JSBookmark
    {
        private Document _doc;

        private Outline _outline;

        /// <summary>
        /// Set from outside via Proxy. children and parent hand out these proxies, so every item
        /// needs one assigned before scripts walk the tree.
        /// </summary>
        private ScriptObject _proxy = null;

        internal JSBookmark(Document doc, Outline outline)
        {
            _doc = doc;
            _outline = outline;
        }

		
		/// <summary>
		/// only internal
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		internal Document Doc
		{
		    get { return _doc; }
		}
		
		/// <summary>
		/// only internal
		/// </summary>
		/// <param name="pOutline"></param>
		[ScriptMember(ScriptAccess.None)]
		internal void Reload(Outline pOutline)
		{
		    // Lets an existing wrapper, and the proxy scripts already hold, point at a replacement
		    // node.
		    _outline = pOutline;
		}
		
		/// <summary>
		/// A reference back to this JSBookmark Object
		/// </summary>
		[ScriptMember(ScriptAccess.None)]
		public ScriptObject Proxy
		{
			get { return _proxy; }
			set { _proxy = value; }
		}
		
		/// <summary>
		/// The child Bookmarks of this Bookmark as an array, or null if it has none.
		/// </summary>
        public ScriptObject children
        {
            get
            {
                // A bookmark with no children yields null, not an empty array.
                if (_outline is null || _outline.Count == 0)
                {
                    return null;
                }
                
                List<ScriptObject> outline_objects = new List<ScriptObject>();
				for (OutlineItem item = _outline.First; item is not null; item = item.Next)
				{
				    outline_objects.Add(item.GetJSBookmark().Proxy);
				}

                JavaScriptEngine.JSArray arrayWrapper = _doc.JavaScriptContext.CreateArrayWrapper(outline_objects);
				
				return arrayWrapper.ScriptObject;
            }
        }
		
		/// <summary>
		/// The color of the Bookmark.
		/// </summary>
		public ScriptObject color
		{
			get
			{
				// The root, and items with no color of their own, report black.
				BBColor color = BBColor.Black;
				OutlineItem item = _outline as OutlineItem;
				if (item != null) {
				    if (item.Color.HasValue) color = item.Color.Value;
				}
				return _doc.JavaScriptContext.CreateColor(color).ScriptObject;
			}
			set
			{
				//check for the right object
				if (value == null) {
				    return;
				}
				
				// security check
				if (!_doc.DocSecurityFlags.CanAssembleDocument) throw new JSError(JSErrorEnum.SecurityError);

				// get the color from the ColorArray
				BBColor color = AJavaScriptContext.ParseColor(value);
				
				OutlineItem item = _outline as OutlineItem;
				if (item != null) {
				    // Each outline edit sits between TransactionStart and TransactionEnd, and the
				    // view is then flagged for refresh. The same order is used in every setter and
				    // method below.
				    _doc.TransactionStart("*", DocTransRebuildEnum.outline);
					item.Color = color;
					_doc.TransactionEnd();
					_doc.JavaScriptContext.RefreshDocument = true;
				}
			}
		}
	
		/// <summary>
		/// The Doc object of this Bookmark. This property is read-only.
		/// </summary>
		public ScriptObject doc
		{
			get { return _doc.JavaScriptContext.JSDoc.Proxy; }
		}
		
		/// <summary>
		/// The name (label) of the Bookmark.
		/// </summary>
		public string name
		{
			get 
			{
				if (_outline != null)
				{
					OutlineItem item = _outline as OutlineItem;
					// Root reports "Root"; setting a name on the root changes nothing but still
					// needs assemble permission.
					if (item == null)
					    return "Root";
					return item.Title;
				}
				return "Root";
			}
			set
			{
				// security check
				if (!_doc.DocSecurityFlags.CanAssembleDocument) throw new JSError(JSErrorEnum.SecurityError);
				
				OutlineItem item = _outline as OutlineItem;
				if (item != null)
				{
					_doc.TransactionStart("*", DocTransRebuildEnum.outline);
					item.Title = value;
					_doc.TransactionEnd();
					_doc.JavaScriptContext.RefreshDocument = true;
				}
			}
		}
	
		/// <summary>
		/// Indicates whether the Bookmark is open or closed. true is open, false is closed.
		/// </summary>
		public bool open
		{
			get 
			{
				if (_outline == null) {
				    return true;
				}
				// The sign of Count holds the open state, as in PDF outlines: negative is closed.
				// A count of 0 reads as open.
				return _outline.Count >= 0;
			}
			set
			{
				// security check
				if (!_doc.DocSecurityFlags.CanAssembleDocument) throw new JSError(JSErrorEnum.SecurityError);
				
				if (_outline != null)
				{
					_doc.TransactionStart("*", DocTransRebuildEnum.outline);
					// Keeps the magnitude and changes only the sign. For example, Count -3 set to
					// open becomes 3, and 3 set to closed becomes -3.
					_outline.Count = value ? System.Math.Abs(_outline.Count) : -System.Math.Abs(_outline.Count);
					_doc.TransactionEnd();
					_doc.JavaScriptContext.RefreshDocument = true;
				}
			}
		}

		public ScriptObject parent
        {
			get {
			    OutlineItem outlineItem = _outline as OutlineItem;
			    if (outlineItem != null)
			    {
			        // Only items reach here, so Parent is expected to exist; the root returns null
			        // below.
			        JSBookmark set = outlineItem.Parent.GetJSBookmark();
			        return set.Proxy;
			    }
			    return null;
			}
		}
		
		/// <summary>
		/// The type of font applied to the Bookmark's label.
		/// </summary>
		public int style
		{
			get 
			{
				// Mapping is 0 normal, 1 italic, 2 bold, 3 bold italic. Any other flag value reads
				// as 0.
				int nRef = 0;

				OutlineItem item = _outline as OutlineItem;
				if (item is not null)
				{
				    switch (item.Flags)
				    {
				        case OutlineItemFlagEnu.Italic:
				        {
				            nRef = 1;
				            break;
				        }
				        
				        case OutlineItemFlagEnu.Bold:
				        {
				            nRef = 2;
				            break;
				        }
				        
				        case OutlineItemFlagEnu.ItalicBold:
				        {
				            nRef = 3;
				            break;
				        }
					}
				}

				return nRef;
			}
			set
			{
				// security check
				if (!_doc.DocSecurityFlags.CanAssembleDocument) throw new JSError(JSErrorEnum.SecurityError);
				
				// Values outside 0 to 3 fall back to Normal.
				OutlineItemFlagEnu flag = OutlineItemFlagEnu.Regular;
				switch (value)
				{
					case 1:
					    flag = OutlineItemFlagEnu.Italic;
						break;
						
					case 2:
					    flag = OutlineItemFlagEnu.Bold;
						break;
						
					case 3:
					    flag = OutlineItemFlagEnu.ItalicBold;
						break;
						
					case 0:
					    flag = OutlineItemFlagEnu.Regular;
						break;
				}
				
				OutlineItem item = _outline as OutlineItem;
				if (item != null)
				{
					_doc.TransactionStart("*", DocTransRebuildEnum.outline);
					item.Flags = flag;
					_doc.TransactionEnd();
					_doc.JavaScriptContext.RefreshDocument = true;
				}
			}
		}

		/// <summary>
		/// Creates a Bookmark under this Bookmark at the specified 0-based index.
		/// </summary>
		/// <param name="parameterObject">Parameter object of function input parameters as following properties:
		/// The name (label) of the new Bookmark as a string.
		/// The JavaScript script that should be executed when the Bookmark is opened. If this parameter is omitted, 
		/// the empty string is assumed. Direct script content, or file name of script to import. The script can 
		/// consist of one or more lines in JavaScript. Pass the empty string to remove the existing action.
		/// The 0-based index (integer) where the new Bookmark should be created. If this parameter is omitted, 
		/// the new Bookmark is placed as the last child.
		/// </param>
        public void createChild(ScriptObject parameterObject)
        {
			// parameter parsing (default because of error reporting)
            createChild(parameterObject.GetOptional<string>("cName", null), parameterObject.GetOptional<string>("cExpr", ""), parameterObject.GetOptional<int>("nIndex", int.MaxValue));
        }
		
		/// <summary>
		/// Creates a Bookmark under this Bookmark at the specified 0-based index.
		/// </summary>
		/// <param name="cName">(Required) The name (label) of the new Bookmark as a string.</param>
		/// <param name="cExpr">The JavaScript script that should be executed when the Bookmark is opened. If this parameter is omitted, 
		/// the empty string is assumed. Direct script content, or file name of script to import. The script can 
		/// consist of one or more lines in JavaScript. Pass the empty string to remove the existing action.</param>
		/// <param name="nIndex">The 0-based index (integer) where the new Bookmark should be created. If this parameter is omitted, 
		/// the new Bookmark is placed as the last child.</param>
        public void createChild(string cName = null, string cExpr = "", int nIndex = int.MaxValue)
        {
			// parameter checks
			if (cName is null)
				throw new JSError(JSErrorEnum.InvalidMethodArguments);
			
			// security check
			if (!_doc.DocSecurityFlags.CanAssembleDocument) throw new JSError(JSErrorEnum.SecurityError);

			if (_outline is not null)
			{
				//create new bookmark
				_doc.TransactionStart("*", DocTransRebuildEnum.outline);

				//create action if given
				ActionJavaScript actionJavaScript = null;
				// A null or empty cExpr creates the bookmark with no action.
				if (string.IsNullOrEmpty(cExpr) == false)
				{
					actionJavaScript = AAction.CreateAction(_doc, AAction.ActionTypeEnu.JavaScript) as ActionJavaScript;
					actionJavaScript.EditJavaScriptCode(cExpr);
				}

				//find sibling we want to add our new bookmark after
				OutlineItem sibling = _outline.First;
				// Steps to the child at position nIndex. If nIndex is at or past the child count,
				// sibling ends up null and the new item goes after the last child.
				for (int i = 0; i < nIndex && sibling is not null; sibling = sibling.Next, i++)
				{
				}

				//if we found a sibling add a bookmark after it, otherwise append to the end
				//of the current bookmark items' children
				if (sibling is not null)
				{
					_doc.TransactionStart("*", DocTransRebuildEnum.outline);
					sibling.AddSibling(cName, actionJavaScript, true);
					_doc.TransactionEnd();
					_doc.JavaScriptContext.RefreshDocument = true;
				}
				else
				{
					_doc.TransactionStart("*", DocTransRebuildEnum.outline);
					_outline.Last.AddSibling(cName, actionJavaScript, false);
					_doc.TransactionEnd();
					_doc.JavaScriptContext.RefreshDocument = true;
				}
				_doc.TransactionEnd();
				_doc.JavaScriptContext.RefreshDocument = true;
			}
        }
		
		/// <summary>
		/// Executes the action associated with this Bookmark.If this Bookmark is a destination, 
		/// straight to the destination. If it contains a JavaScript action, executes the JavaScript.
		/// </summary>
		public void execute()
		{
			OutlineItem item = _outline as OutlineItem;
			if (item != null)
			{
				Destination dest = item.Destination;
				// A destination takes precedence; the action is used only when there is no
				// destination.
				if (dest != null)
				{
					//goes to destination
					_doc.Documents.DoDestination(dest);
				}
				else
				{
					//execute action
					AAction action = item.Action;
					JavaScriptEvent evt = null;
					// Only JavaScript actions get a Bookmark_MouseUp event, so the script sees
					// this bookmark as the event target.
					if (action is ActionJavaScript) {
    					evt = new JavaScriptEvent(_doc.JavaScriptContext, EventTypeEnu.Bookmark_MouseUp);
	    				evt.Target = this;
					}
					_doc.Documents.DoAction(action, evt);
				}
			}
		}
		
		/// <summary>
		/// Inserts an existing Bookmark under this Bookmark at the specified 0-based index.
		/// </summary>
		/// <param name="parameterObject">Parameter object of function input parameters as following properties:
  		///The JavaScript Bookmark object.
		///The 0-based index (integer) where the Bookmark should be inserted.
		/// </param>
		public void insertChild(ScriptObject parameterObject)
		{
				insertChild(parameterObject.GetOptional<ScriptObject>("oBookmark", null), parameterObject.GetOptional<int>("nIndex", 0));
		}
		
        /// <summary>
		/// Inserts an existing Bookmark under this Bookmark at the specified 0-based index.
        /// </summary>
		/// <param name="oBookmark">The JavaScript Bookmark object.</param>
		/// <param name="nIndex">The 0-based index (integer) where the Bookmark should be inserted.</param>
		public void insertChild(ScriptObject oBookmark = null, int nIndex = 0)
		{
			// parameter checks
			if (oBookmark is null)
				throw new JSError(JSErrorEnum.InvalidMethodArguments);

			// security check
			if (!_doc.DocSecurityFlags.CanAssembleDocument) throw new JSError(JSErrorEnum.SecurityError);
			
			// An object that does not map back to a bookmark is ignored without error.
			JSBookmark jsBookmark = _doc.JavaScriptContext.JSDoc.GetJSBookmarkFromProxy(oBookmark);
			if (jsBookmark is not null && _outline is not null)
			{
				// Same position rule as in createChild: an index past the end appends after the
				// last child.
				OutlineItem sibling = _outline.First;
				for (int i = 0; i < nIndex && sibling is not null; sibling = sibling.Next, i++)
				{
				}

				if (sibling is not null)
				{
					_doc.TransactionStart("*", DocTransRebuildEnum.outline);
					sibling.AddSibling(jsBookmark._outline as OutlineItem, true, false);
					_doc.TransactionEnd();
					_doc.JavaScriptContext.RefreshDocument = true;
				}
				else
				{
					_doc.TransactionStart("*", DocTransRebuildEnum.outline);
					_outline.Last.AddSibling(jsBookmark._outline as OutlineItem, false, false);
					_doc.TransactionEnd();
					_doc.JavaScriptContext.RefreshDocument = true;
				}
			}
		}
		
		/// <summary>
		/// Deletes this Bookmark and any children this Bookmark may contain.
		/// </summary>
		public void remove()
		{
			// security check
			if (!_doc.DocSecurityFlags.CanAssembleDocument) throw new JSError(JSErrorEnum.SecurityError);
			
			OutlineItem item = _outline as OutlineItem;
			if (item != null)
			{
				_doc.TransactionStart("*", DocTransRebuildEnum.outline);
				// Deletes the item together with its children.
				item.Delete();
				_doc.TransactionEnd();
				_doc.JavaScriptContext.RefreshDocument = true;
			}
			else if (_outline != null)
			{
				_doc.TransactionStart("*", DocTransRebuildEnum.outline);
				_outline.DeleteAll();
				_doc.TransactionEnd();
				_doc.JavaScriptContext.RefreshDocument = true;
			}
		}
		
		/// <summary>
		/// Allows you to specify or modify the JavaScript script that is triggered when the Bookmark is clicked. 
		/// </summary>
		/// <param name="cScript">Direct script content. The script can consist of one or more lines in JavaScript.
		/// Pass the empty string to remove the existing action.</param>
		public void setAction(string cScript = null)
		{
			// parameter checks
			if (cScript is null)
				throw new JSError(JSErrorEnum.InvalidMethodArguments);

			// security check
			if (!_doc.DocSecurityFlags.CanAssembleDocument) throw new JSError(JSErrorEnum.SecurityError);
			
			OutlineItem item = _outline as OutlineItem;
			if (item is not null)
			{
				_doc.TransactionStart("*", DocTransRebuildEnum.outline);
				
				ActionJavaScript action = null;
				// Each call replaces the item's action with a new JavaScript action built from
				// cScript, or removes it when cScript is empty.
				if (cScript.Length > 0)
				{
					action = AAction.CreateAction(_doc, AAction.ActionTypeEnu.JavaScript) as ActionJavaScript;
					action.EditJavaScriptCode(cScript);
				}
				item.Action = action;
				_doc.TransactionEnd();
				_doc.JavaScriptContext.RefreshDocument = true;
			}
		}
    }

    /// <summary>
    /// Hands out the script Bookmark of an outline node. Outline items are built afresh on every
    /// read (First, Next, Parent), so one JSBookmark and its proxy are kept per outline dictionary:
    /// a node read again gets the same proxy, re-pointed at the newest node object.
    /// </summary>
    internal static class JSBookmarkOutline
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<DradeZa.PDFTypes.PDFDictionary, JSBookmark> s_oBookmarks =
            new System.Runtime.CompilerServices.ConditionalWeakTable<DradeZa.PDFTypes.PDFDictionary, JSBookmark>();

        internal static JSBookmark GetJSBookmark(this Outline pOutline)
        {
            if (s_oBookmarks.TryGetValue(pOutline.Dict, out JSBookmark oBookmark))
            {
                oBookmark.Reload(pOutline);
                return oBookmark;
            }
            oBookmark = new JSBookmark(pOutline.Document, pOutline);
            oBookmark.Proxy = pOutline.Document.JavaScriptContext.BuildProxy(oBookmark);
            s_oBookmarks.Add(pOutline.Dict, oBookmark);
            return oBookmark;
        }
    }
}
