using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa.Util;
using DradeZa.Annotations;
using System.Xml.Serialization;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Framework.View.Input.Tablet;
using DradeZa;
using Mirilix.Framework.View.Input.Get;
using Mirilix.Framework.View.Input.Edit;
using DradeZa.Search;
using System.Net.Sockets;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.Client;
using Mirilix.Framework.Configuration.AIPAuthorization;
using Mirilix.Framework.Dialogs;
using DradeZa.IO;
using DradeZa.Layers;
using DradeZa.Serialization;
using DradeZa.Hyperlinks;
using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Framework.DMS.Cache;
using Mirilix.Framework.Maintenance;

namespace Mirilix.Framework
{
	public partial class Redline
	{
		#region Inner Class

		/// <summary>
		/// object representing split item
		/// </summary>
		public class SplitItem
		{
		    public SplitItem(PDF.Document pSourceDocument, ADMSFolder pDMSFolder, string pFileName, List<int> pPages)
			{
			    SourceDocument = pSourceDocument;
			    DMSFolder = pDMSFolder;
			    FileName = pFileName;
			    Pages = pPages;
			}

		    /// <summary>
		    /// Gets the source document.
		    /// </summary>
		    /// <value>The source document.</value>
		    public PDF.Document SourceDocument { get; private set; }

		    /// <summary>
		    /// Gets the DMS folder.
		    /// </summary>
		    /// <value>The DMS folder.</value>
		    public ADMSFolder DMSFolder { get; private set; }

		    /// <summary>
		    /// Gets the name of the file.
		    /// </summary>
		    /// <value>The name of the file.</value>
		    public string FileName { get; private set; }

		    /// <summary>
		    /// Gets the pages.
		    /// </summary>
		    /// <value>The pages.</value>
		    public List<int> Pages { get; private set; }
		}

		#endregion Inner Class

		/// <summary>
		/// Captures a message call so it can be replayed later, once the parent control has a
		/// handle and can show dialogs.
		/// </summary>
		class MessageDelayItem
		{
			Delegate method;
			object[] args;
			public MessageDelayItem(Delegate pMethod, params object[] pArgs)
			{
				method = pMethod;
				args = pArgs;
			}

			/// <summary>
			/// Invokes the stored delegate with the captured arguments through late binding, so a
			/// mismatch between the arguments and the delegate's signature only fails here.
			/// </summary>
			public object Execute()
			{
				return method.DynamicInvoke(args);
			}
		}

		#region Public Wrappers/Replacements for MessageBox calls

		/// <summary>
		/// Shows the msg as a warning in a <see cref="DialogMessage"/>, or passes it to the message handler if one is set.
		/// The message is held back while the parent control has no handle.
		/// </summary>
		/// <param name="pMsg">string to show in the warning message.</param>
		public void DoWarningMessage(string pMsg)
		{
            // The parent control is read once so that every check below applies to the same
            // control.
            var control = ParentControl;

			if (!control.IsHandleCreated)
			{
				// Without a handle, Invoke cannot marshal the call and a dialog has no owner, so
				// the message is queued in ljo and replayed later through the same method.
				ljo.Add(new MessageDelayItem(new HandlerString(DoWarningMessage), pMsg));
				return;
			}

			if (!control.IsHandleCreated)
			{
				ljo.Add(new MessageDelayItem(new HandlerString(DoWarningMessage), pMsg));
				return;
			}

			// Invoke blocks until the UI thread has run this method again, so a background caller
			// waits until the dialog is closed or the handler returns.
			if (control.InvokeRequired)
			{
				control.Invoke(new HandlerString(this.DoWarningMessage), pMsg);
				return;
			}

			// When ljp is set, it takes the message in place of the dialog, so no modal window is
			// shown.
			if (ljp != null)
			{
				ljp(DialogMessage.DialogMessageEnum.Warn, pMsg);
				return;
			}

			DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, pMsg);

			// parent is needed in case split screen
            dlg.ShowDialog(control);
            dlg.Dispose();

        }

		/// <summary>
		/// Shows the msg as a warning in a <see cref="DialogMessage"/> with a supplied url help link to get help,
		/// or passes it to the message handler if one is set.
		/// The message is held back while the parent control has no handle.
		/// </summary>
		/// <param name="pMsg">string to show in the warning message.</param>
		/// <param name="pHelpURL">a html link to show in the Help button.</param>
		public void DoWarningMessage(string pMsg, string pHelpURL)
		{
            var control = ParentControl;

            // Same queueing rule as the single-argument overload, but the help link is queued too,
            // so it is still there when the message is replayed.
            if (!control.IsHandleCreated)
			{
				ljo.Add(new MessageDelayItem(new HandlerStringString(DoWarningMessage), pMsg, pHelpURL));
				return;
			}

			if (control.InvokeRequired)
			{
				control.Invoke(new HandlerStringString(this.DoWarningMessage), pMsg, pHelpURL);
				return;
			}

			// The handler gets no help link, so pHelpURL is dropped whenever ljp is set.
			if (ljp != null)
			{
				ljp(DialogMessage.DialogMessageEnum.Warn, pMsg);
				return;
			}

			DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, pMsg,pHelpURL);

            // parent is needed in case split screen
            dlg.ShowDialog(control);
            dlg.Dispose();
        }


		/// <summary>
		/// Shows the msg in a <see cref="DialogMessage"/> with only <b>OK</b> button, or passes it to the message handler if one is set.
		/// The message is held back while the parent control has no handle.
		/// </summary>
		/// <param name="pMsg">string to show in the message.</param>
		public void DoMessage(string pMsg)
		{
            var control = ParentControl;

            // Plain messages follow the same rules as warnings: queue without a handle, marshal to
            // the UI thread, then hand off to ljp or show a dialog.
            if (!control.IsHandleCreated)
			{
				ljo.Add(new MessageDelayItem(new HandlerString(DoMessage), pMsg));
				return;
			}

			if (control.InvokeRequired)
			{
				control.Invoke(new HandlerString(this.DoMessage), pMsg);
				return;
			}

			if (ljp != null)
			{
				ljp(DialogMessage.DialogMessageEnum.Msg, pMsg);
				return;
			}

			DialogMessage dlg = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, pMsg);

            // parent is needed in case split screen
            dlg.ShowDialog(control);
            dlg.Dispose();
        }

		/// <summary>
		/// Logs without showing anything, so it is safe to call from any thread and before the
		/// window exists.
		/// </summary>
		public static void DoMessageDebug(string pMsg)
		{
			PDFUtil.Report.MsgSilent(pMsg);
		}

        /// <summary>
        /// Logs a message silently together with a stack trace
        /// </summary>
        /// <param name="pMsg">string to log.</param>
        /// <param name="pStackTrace">stack trace to log with the message.</param>
        internal static void DoMessageDebug(string pMsg, string pStackTrace)
        {
            PDFUtil.Report.MsgSilent(pMsg, pStackTrace);
        }

		#endregion

		#region Interaction

		/// <summary>
		/// The static factories below each build a new interaction for the given handler token, so
		/// every call gives fresh state and the token tells completion events apart.
		/// </summary>
		static AInteraction ZoomRectangle(string pHandlerToken)
		{
			return new ZoomRectangle(pHandlerToken);
		}

		/// <summary>
		/// Text form fields are edited with the rich-text content editor.
		/// </summary>
		static AInteraction EditFormTextField(string pHandlerToken)
		{
			return new EditFormTextFieldRichTextContent(pHandlerToken);
		}

		static AInteraction EditFormComboBoxField(string pHandlerToken)
		{
			return new EditFormComboBoxFieldContent(pHandlerToken);
		}

		static AInteraction EditFormListBoxField(string pHandlerToken)
		{
			return new EditFormListBoxFieldContent(pHandlerToken);
		}

		static AInteraction GetColor(string pHandlerToken)
		{
			return new GetPDFColor(pHandlerToken);
		}

		/// <summary>
		/// GetPoints, GetColor and GetRectangle return "Get" interactions that collect input from
		/// the user instead of changing annotations.
		/// </summary>
		static AInteraction GetPoints(string pHandlerToken)
		{
			return new GetPDFPoints(pHandlerToken);
		}
		static AInteraction GetRectangle(string pHandlerToken)
		{
			return new GetPDFRectangle(pHandlerToken);
		}
        /// <summary>
        /// Selects one active Annotation at a time and can be done infinitely or until Enter is hit, so there can be multiple Interactions grouped together
        /// Supports Multi-Page
        /// </summary>
        /// <param name="pHandlerToken">Token specified when the Event Handler is created, subscribing to Document.OnInteractionComplete</param>
        /// <returns>SelectMulti (Interaction)</returns>
        static AInteraction SelectMulti(string pHandlerToken)
		{
			// The false flag turns off spread mode; SelectMultiSpread passes true to the same
			// class.
			return new SelectMulti(pHandlerToken, false);
		}

        /// <summary>
        /// Selects multiple active Annotations, spanning multi-pages in a contiguous selection until Enter is hit.
        /// Right clicking removes the last clicked item and holding Right Mouse button will remove all unclicked items
        /// </summary>
        /// <param name="pHandlerToken">Token specified when the Event Handler is created, subscribing to Document.OnInteractionComplete</param>
        /// <returns>SelectMultiSpread (Interaction)</returns>
        static AInteraction SelectMultiSpread(string pHandlerToken)
		{
			return new SelectMulti(pHandlerToken, true);
		}

        /// <summary>
        /// Selects active Annotations by drawing a box
        /// </summary>
        /// <param name="pHandlerToken">Token specified when the Event Handler is created, subscribing to Document.OnInteractionComplete</param>
        /// <returns>SelectRectangle (Interaction)</returns>
        static AInteraction SelectRectangle(string pHandlerToken)
		{
			return new SelectRectangle(pHandlerToken);
		}

        /// <summary>
        /// Selects a rectangular area of the document
        /// </summary>
        /// <param name="pHandlerToken">Token specified when the Event Handler is created, subscribing to Document.OnInteractionComplete</param>
        /// <returns>SelectRegion (Interaction)</returns>
        static AInteraction SelectRegion(string pHandlerToken)
		{
			return new SelectRegion(pHandlerToken);
		}
		
		/// <summary>
        /// Selects a rectangular area of the document, magnifying the view for better precision
        /// </summary>
        /// <param name="pHandlerToken">Token specified when the Event Handler is created, subscribing to Document.OnInteractionComplete</param>
        /// <returns>SelectSnapshot (Interaction)</returns>
        static AInteraction SelectSnapshot(string pHandlerToken)
		{
			return new SelectSnapshot(pHandlerToken);
		}
		
		/// <summary>
        /// Selects at least one word beginning with the first click, optional keyboard modifiers determine direction, character inclusion and selection or select and copy completion.
        /// </summary>
        /// <param name="pHandlerToken">Token specified when the Event Handler is created, subscribing to Document.OnInteractionComplete</param>
        /// <returns>SelectText (Interaction)</returns>
        static AInteraction SelectText(string pHandlerToken)
		{
			return new SelectText(pHandlerToken);
		}

        /// <summary>
        /// Selects 3D View Annotations by clicking on them
        /// </summary>
        /// <param name="pHandlerToken">Token specified when the Event Handler is created, subscribing to Document.OnInteractionComplete</param>
        /// <returns>SelectView3DControl (Interaction)</returns>
        static AInteraction SelectView3DControl(string pHandlerToken)
		{
			return new SelectView3DControl(pHandlerToken);
		}

        /// <summary>
        /// Allows multi-finger zooming, intended for Tablet
        /// </summary>
        /// <param name="pHandlerToken">Token specified when the Event Handler is created, subscribing to Document.OnInteractionComplete</param>
        /// <returns>ZoomTablet (Interaction)</returns>
        static AInteraction ZoomTablet(string pHandlerToken)
		{
			return new ZoomTablet(pHandlerToken);
		}
		
		#endregion
	}
}
