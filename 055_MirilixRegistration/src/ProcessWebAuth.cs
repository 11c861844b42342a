/*
 * Checks a license against a web server and turns the reply into a DialogResult. ProcessShow
 * copies request values from the license into fields, and DoWebAuth shows a modal progress form
 * while a thread-pool worker runs WebAuth, which calls RetrievalWebAuthenticate to build the URL,
 * read the reply and classify it. The worker stores its outcome in the progress form's Result, and
 * DoWebAuth reads it back after the dialog closes. The fields, mOwner and mProgress are shared
 * between the UI thread and the worker, so ProcessShow must fill them first. Message boxes reach
 * the UI thread through mProgress.Invoke.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Registration.Properties;
using Mirilix.Utilities.GUI;
using Mirilix.Windows.Utilities.UI;
using IProgressCallback = Mirilix.Core.Utilities.GUI.IProgressCallback;
using Mirilix.Core.Utilities;
using Mirilix.Utilities;


namespace Mirilix.Registration
{
	internal class ProcessWebAuth
	{
		#region Global Variables

		// UI
		private bool showErrors;
		private DataLicense dataLicense;
		/// <summary>
		/// Non-null only while the progress dialog is open; RetrievalWebAuthenticate requires it
		/// before showing server error text or checking for a failed result.
		/// </summary>
		private IWin32Window mOwner;

		// Web authentication values.
		private string RouteString;
		private string Permanent;
		private string Code;
		private string Version;
		private string MACAddress;
		private string AppLocale;

		/// <summary>
		/// Serves as the modal dialog, as the worker's IProgressCallback, and as the control used
		/// to Invoke message boxes.
		/// </summary>
		private FormProgress mProgress;

		#endregion

		internal ProcessWebAuth()
		{
			showErrors = false;
			dataLicense = null;
			mOwner = null;

			AppLocale = null;

			// Outside international builds AppLocale stays null, so no locale pair is added to the
			// URL.
			if (Mirilix.Utilities.LocalizationUtil.IsInternational)
			{
				string strAppLocale = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower();

				switch (strAppLocale.ToLower())
				{
					// Exception case when returning Chinese culture.
					case "zh-cn":
					case "zh-tw":
						strAppLocale = "zh";
						break;

					default:
						break;
				}
				// For example, a French UI culture gives "fr", which is later appended after
				// Regathen.LOCALE.
				AppLocale = strAppLocale;
			}

		}

		#region Public Methods

		internal virtual DialogResult ProcessShow(IWin32Window pOwner, DataLicense pDataLicense, bool pShowErrors)
		{
			try
			{
				this.showErrors = pShowErrors;
				this.dataLicense = pDataLicense;

				// A null license makes no web call: it shows an error box if requested and returns
				// Cancel.
				if (this.dataLicense != null)
				{
					// Setup values for Web Authentication call.
					RouteString = dataLicense.RouteKeyString();
					Permanent = dataLicense.Permanent();
					Code = dataLicense.LicenseCode;
					Version = dataLicense.ProgramVersion();
					MACAddress = dataLicense.MACAddress();

					return DoWebAuth(pOwner);
				}
				else
				{
					if (showErrors == true)
					{
						RegStein.BBMsgBox(pOwner, Regathen.REGISTER_ERR_5);
					}
					return DialogResult.Cancel;
				}
			}
			catch (Exception ex)
			{
				RegStein.getLog().Err(Regathen.REGISTERATION + Regathen.AUTHENTICATE + Regathen.ERROR_PROCESS_AUTHENTICATE, null, ex);
				return DialogResult.Abort;
			}
		}

		#endregion

		#region Private Methods

		private DialogResult DoWebAuth(IWin32Window pOwner)
		{
			try
			{
				// When local authentication is forced, the server is skipped and OK is returned.
				if (!dataLicense.ForceLocalAuthentication())
				{
					mOwner = pOwner;

					mProgress = new FormProgress(Resources.REGISTER_MESSAGE_8);
					// The worker is queued before the modal ShowDialog call, and the form is
					// passed as its state so it can report progress and the result.
					ThreadPool.QueueUserWorkItem(new WaitCallback(WebAuth), mProgress);

					mProgress.ShowDialog(pOwner);
					mOwner = null;

					// This value is the int that WebAuth's finally block stored.
					return (DialogResult)mProgress.Result;
				}
				return DialogResult.OK;
			}
			catch (Exception ex)
			{
				RegStein.getLog().Err(Regathen.REGISTERATION + Regathen.AUTHORIZE + Regathen.ERROR_PROCESS_AUTHENTICATE, null, ex);
				return DialogResult.Abort;
			}
		}

		private void WebAuth(object pCallback)
		{
			DialogResult result = DialogResult.None;

			IProgressCallback progressCallback = pCallback as IProgressCallback;
			try
			{
				if (progressCallback != null)
				{
					// This range is the scale for the later StepTo(10) and StepTo(40) calls.
					progressCallback.Begin(0, 50);
				}
				result = RetrievalWebAuthenticate(progressCallback);

				Thread.Sleep(100);
			}
			catch (Exception ex)
			{
				RegStein.getLog().Err(Regathen.REGISTERATION + Regathen.AUTHORIZE + Regathen.ERROR_WEB_AUTHENTICATE_PROCESS, null, ex);
				result = DialogResult.Abort;
			}
			finally
			{
				// Running in finally means the result is stored and End is called even when an
				// exception occurs.
				if (progressCallback != null)
				{
					progressCallback.Result = (int)result;
					progressCallback.End();
				}
			}
		}

		private DialogResult RetrievalWebAuthenticate(IProgressCallback pCallback)
		{
			try
			{
				if (pCallback != null)
				{
					pCallback.SetText(Resources.REGISTER_MESSAGE_10);
					pCallback.StepTo(10);
				}

				// The URL is the route, the page, and then tagged values. The locale pair is added
				// only when AppLocale is set.
				StringBuilder url = new StringBuilder(RouteString);
				url.Append(Regathen.AUTHORIZE_PAGE);
				url.Append(Regathen.PERMANENT);
				url.Append(Permanent);
				url.Append(Regathen.KEY);
				url.Append(Code);
				url.Append(Regathen.VERSION);
				url.Append(Version);

				url.Append(Regathen.LICENSE);
				url.Append(dataLicense.KeyComputerID);

				url.Append(Regathen.OPTION);
				url.Append(Regathen.MAC);
				url.Append(MACAddress);

				if (!string.IsNullOrEmpty(AppLocale))
				{
					url.Append(Regathen.LOCALE);
					url.Append(AppLocale);
				}

				WebResponse web = null;
				Stream stream = null;

				bool acceptInvalidCerts = dataLicense.IgnoreCertErrors();
				// If the URL cannot be read, the method returns Abort without showing a message.
				if (!WebUtil.TryReadURL(url.ToString(), 5000, 3, acceptInvalidCerts, out web, out stream))
				{
					return DialogResult.Abort;
				}

				if (pCallback != null)
				{
					pCallback.StepTo(40);
				}

				StreamReader reader = new StreamReader(stream, Encoding.UTF8);

				string contents = reader.ReadToEnd();

				stream.Close();
				web.Close();

				// The text before DELIM1 is the result, the text between the delimiters is the
				// code, and the rest is an error message with quotes trimmed. For example, indices
				// 2 and 26 give a code from characters 3 to 25, which is 23 characters.
				int numResult = contents.IndexOf(Regathen.DELIM1);
				int numResultString = contents.IndexOf(Regathen.DELIM2);

				// If either delimiter is missing, error 8 may be shown and the method returns
				// Abort.
				if ((numResult > -1) && (numResultString > -1))
				{
					string result = contents.Substring(0, numResult);
					string code = contents.Substring(numResult + 1, numResultString - numResult - 1);

					string regErrorString = contents.Substring(numResultString + 1).Trim('"');

					if ((regErrorString.Length > 0) && mOwner != null)
					{
						// If error message exists then display it.
						if (showErrors == true)
						{
							mProgress.Invoke(new ErrMsgMethod2(RegStein.BBMsgBox), mOwner, RespandR.REGISTER_ERR_1, regErrorString);
						}

						// Retry is returned only for the error result or the marked message. Any
						// other error text ends in Abort.
						if (result == RegDefs.STRERROR || regErrorString.Contains(Regathen.REGISTER_MESSAGE_007))
						{
							return DialogResult.Retry;
						}
					}
					else if ((result == RegDefs.STRFAILED) && mOwner != null)
					{
						if (showErrors == true)
						{
							mProgress.Invoke(new ErrMsgMethod1(RegStein.BBMsgBox), mOwner, RespandR.REGISTER_ERR_2);
						}
					}
					else
					{
						// Any code that is not exactly 23 characters is rejected with Abort.
						if (code.Length != 23)
						{
							if (showErrors == true)
							{
								mProgress.Invoke(new ErrMsgMethod1(RegStein.BBMsgBox), mOwner, RespandR.REGISTER_ERR_3);
							}
						}
						else
						{
							if (dataLicense.IsUseMarked(code))
							{
								if (showErrors == true)
								{
									mProgress.Invoke(new ErrMsgMethod1(RegStein.BBMsgBox), mOwner, RespandR.REGISTER_ERR_7);
								}
								// A code that is already use-marked returns Cancel rather than
								// Abort.
								return DialogResult.Cancel;
							}
							else if ((!dataLicense.IsNonUseMarked(code)) && ((dataLicense.LicenseSerialType()) == DataLicense.BOOST))
							{
								if (showErrors == true)
								{
									mProgress.Invoke(new ErrMsgMethod1(RegStein.BBMsgBox), mOwner, RespandR.REGISTER_ERR_4);
								}
							}
							else
							{
								// OK requires a 23-character code that is not use-marked, and that
								// is either non-use-marked or from a serial type other than BOOST.
								return DialogResult.OK;
							}
						}
					}
				}
				else
				{
					if (showErrors == true)
					{
						mProgress.Invoke(new ErrMsgMethod1(RegStein.BBMsgBox), mOwner, RespandR.REGISTER_ERR_8);
					}
				}

			}
			catch (WebException ex)
			{
				// When Respond() is true, a network failure still yields OK. Otherwise the failure
				// is shown and logged, and the method returns Abort.
				if (!dataLicense.Respond())
				{
					if (showErrors == true)
					{
						mProgress.Invoke(new ErrMsgMethod2(RegStein.BBMsgBox), mOwner, RespandR.REGISTER_ERR_6, ex.Message);
					}
					RegStein.getLog().Warn(Regathen.REGISTERATION + Regathen.AUTHORIZE + Regathen.ERROR_WEB_AUTHENTICATE, ex.Message);
				}
				else
				{
					return DialogResult.OK;
				}
			}
			catch (Exception ex)
			{
				RegStein.getLog().Err(Regathen.REGISTERATION + Regathen.AUTHORIZE + Regathen.ERROR_WEB_AUTHENTICATE, null, ex);
			}
			// Every branch that does not return earlier ends here with Abort.
			return DialogResult.Abort;
		}

		#endregion

		/// <summary>
		/// These delegates match the two BBMsgBox signatures so mProgress.Invoke can call them on
		/// the UI thread.
		/// </summary>
		private delegate DialogResult ErrMsgMethod1(IWin32Window pOwner, string pErrorID);
		private delegate DialogResult ErrMsgMethod2(IWin32Window pOwner, string pErrorID, string pMessage);

	}

}
