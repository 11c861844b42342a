/*
 * Sends a version-update request to a web server while a modal progress form is shown. ProcessShow
 * copies fields from the license and calls ProcessUI. ProcessUI queues UpdateVersionThread on the
 * thread pool with the form as its state, then blocks in ShowDialog. The worker reports progress
 * through the form as an IProgressCallback and calls UpdateVersionPing to send the request. It
 * then stores the DialogResult in the callback, and ProcessUI returns that result once the dialog
 * closes.
 */
using System;
using Mirilix.Core;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Utilities.GUI;
using Mirilix.Windows.Utilities.UI;
using IProgressCallback = Mirilix.Core.Utilities.GUI.IProgressCallback;

using System.Text;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Mirilix.Registration
{
	internal class ProcessUpdateVersion
	{
		// Delegates
		delegate DialogResult ErrMsgMethod1(IWin32Window pOwner, string pErrorID);
		/// <summary>
		/// Matches the RegStein.BBMsgBox overload so it can be marshalled to the dialog's UI
		/// thread.
		/// </summary>
		delegate DialogResult ErrMsgMethod2(IWin32Window pOwner, string pErrorID, string pMessage);


		// Private
		private bool _MShowErrors;
		/// <summary>
		/// UpdateVersionPing dereferences this without a check; ProcessUI is reached only when it
		/// is non-null.
		/// </summary>
		private DataLicense _MDataLicense;
		/// <summary>
		/// The worker thread reads this as the owner of error boxes, so ProcessUI sets it before
		/// queuing the work and clears it only after the dialog closes.
		/// </summary>
		private IWin32Window _MOwner;

		private string _MLic;
		private string _MSAN;
		private string _MEdition;
		private string _MVersion;
		private string _MBuildDate;

		private FormProgress m_Form;

		// Internal
		internal ProcessUpdateVersion()
		{
			_MShowErrors = false;
			_MDataLicense = null;
			_MOwner = null;
		}


		internal virtual DialogResult ProcessShow(IWin32Window pOwner, DataLicense pDataLicense, bool pShowErrors)
		{
			try
			{
				_MShowErrors = pShowErrors;
				_MDataLicense = pDataLicense;

				if (_MDataLicense != null)
				{
					_MLic = _MDataLicense.Id;
					_MSAN = _MDataLicense.Sn;
					_MEdition = _MDataLicense.Edition;
					_MVersion = _MDataLicense.Version;
					_MBuildDate = _MDataLicense.BuildDate;

					return ProcessUI(pOwner);
				}

				// With no license the result is Cancel, and PROCESS_NO_DATA is shown first only
				// when errors are enabled.
				if (_MShowErrors == true)
				{
					RegStein.BBMsgBox(pOwner, "PROCESS_NO_DATA");
				}

				return DialogResult.Cancel;
			}
			catch (Exception pEx)
			{
				RegStein.getLog().Err("ProcessUpdateVersion.ProcessShow", null, pEx);
			}

			return DialogResult.Abort;
		}

		private DialogResult ProcessUI(IWin32Window pOwner)
		{
			try
			{
				_MOwner = pOwner;

				// setup a form for the user...
				m_Form = new FormProgress( Properties.Resources.ProcessUpdateVersionCollectingData );

				// how long will this take...
				ThreadPool.QueueUserWorkItem( new WaitCallback(UpdateVersionThread), m_Form );

				if ( pOwner != null )
				{
					m_Form.ShowDialog( pOwner );
				}
				else
				{
					m_Form.ShowDialog();
				}

				_MOwner = null;

				// This is the DialogResult that UpdateVersionThread stored as an int through the
				// callback.
				return (DialogResult)m_Form.Result;
			}
			catch (Exception pEx)
			{
				RegStein.getLog().Err("ProcessUpdateVersion.ProcessShow", null, pEx);
			}

			return DialogResult.Abort;
		}

		private void UpdateVersionThread(object pParams)
		{
			DialogResult result = DialogResult.None;
			// The form arrives as the work item state. If it does not implement IProgressCallback,
			// progress calls are skipped and the result is not handed back.
			IProgressCallback callback = pParams as IProgressCallback;

			try
			{
				if ( callback != null )
				{
					callback.Begin(0, 50);
				}

				result = UpdateVersionPing(callback);

				// give the un-obnoxious user time to see what happened
				Thread.Sleep( 100 );
			}
			catch (Exception pEx)
			{
				RegStein.getLog().Err("ProcessUpdateVersion.UpdateVersionThread", null, pEx);

				result = DialogResult.Abort;
			}
			finally
			{
				if ( callback != null )
				{
					// The finally block hands a result back even when the ping throws, in which
					// case the result is Abort.
					callback.Result = (int)result;
					callback.End();
				}
			}
		}

		private DialogResult UpdateVersionPing(IProgressCallback progCallback)
		{
			try
			{
				if ( progCallback != null )
				{
					// set user text for download
					progCallback.SetText( Properties.Resources.ProcessUpdateVersionDeviceInfoText );
					// After Begin(0, 50), progress moves to 10 before the request and to 40 once a
					// reply arrives.
					progCallback.StepTo( 10 );
				}

				// generate GET / POST request to server, we want to tell server about our data
				StringBuilder uriUpdateVersion = new StringBuilder(_MLic);

				// append the GET info
				uriUpdateVersion.Append( "?lic=" );
				// The URL begins with the license Id, followed by the query fields; interval
				// carries RegStein's ping interval.
				uriUpdateVersion.Append( "&san=" );
				uriUpdateVersion.Append( _MSAN );
				uriUpdateVersion.Append( "&edition=" );
				uriUpdateVersion.Append( _MEdition );
				uriUpdateVersion.Append( "&version=" );
				uriUpdateVersion.Append( _MVersion );
				uriUpdateVersion.Append( "&interval=" );
				uriUpdateVersion.Append( RegStein.GetPingInterval() );
				uriUpdateVersion.Append( "&builddate=" );
				uriUpdateVersion.Append( _MBuildDate );
				
				// send the request
				WebResponse rsp = null;
                Stream rspStream = null;
                bool isHttps = _MDataLicense.UseHttps();
				if (!WebUtil.TryReadURL( uriUpdateVersion.ToString(), 5000, 3, isHttps, out rsp, out rspStream) )
				{
					return DialogResult.Abort;
				}

				// deal with response...
				if ( progCallback != null )
				{
					// 40%
					progCallback.StepTo( 40 );
				}

				// grab stream
				StreamReader streamReader = new StreamReader( rspStream, Encoding.UTF8 );
					
				// grab reply
				streamReader.ReadToEnd();
			
				rspStream.Close();
				rsp.Close();
			}
			catch( System.Net.WebException wEx )
			{
				if( _MDataLicense.IsAffiliatedSoftware()==false )
				{
					if( _MShowErrors == true )
					{
						// This runs on a thread-pool thread, so Invoke runs the message box on the
						// form's UI thread with _MOwner as owner and waits for it to close.
						m_Form.Invoke( new ErrMsgMethod2( RegStein.BBMsgBox ), new object[] { _MOwner, "PROCESS_URL_UVP_ERR", wEx.Message } );
					}
					
					RegStein.getLog().Warn( "ProcessUpdateVersion.UpdateVersionPing", wEx.Message );
				}
				else
				{
					// For affiliated software, a web failure is not reported and counts as OK.
					return DialogResult.OK;
				}
			}
			catch (Exception pEx)
			{
				RegStein.getLog().Err( "ProcessUpdateVersion.UpdateVersionPing", null, pEx );
			}

			return DialogResult.Abort;
		}
	}
}
