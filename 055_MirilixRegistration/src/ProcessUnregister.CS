using System.Windows.Forms;
using System;
using Mirilix.Registration.KeyCoder;
using Mirilix.Registration.Properties;

namespace Mirilix.Registration
{
	//  Purpose   : Declare a utility class that unregisters a license with the web server.
	//
	//  Note: The methods, constants, fields and records defined in this module are not thread safe.
	/// <summary>
	/// Class ProcessUnregister
	/// </summary>
	internal class ProcessUnregister
	{
		private bool showErrors = false;
		private DataLicense license = null;
		private IWin32Window owner = null;
		private bool stopOnAbort = false;
		private string requestUrl;
		private string firstValue;
		private string secondValue;
		private string thirdValue;

		internal ProcessUnregister()
		{
			showErrors = false; //  By default, do not need errors if we fail.
			license = null;
			owner = null;
			this.stopOnAbort = false;
			return;
		}
		
		//  Purpose   : Unregister the given DataLicense with the web server.
		//  Inputs    : pOwner - Owner window for dialogs.
		//              pDataLicense - License to unregister.
		//              pStopUnregisterOnAbort - If true, the license is only unregistered
		//              when the server accepts the request.
		//              pVisible - Show a progress form while the request runs.
		//  Outputs   : The result of the process.
		internal virtual System.Windows.Forms.DialogResult ProcessShow(System.Windows.Forms.IWin32Window pOwner, DataLicense pDataLicense, bool pStopUnregisterOnAbort, bool pVisible)
		{
			try
			{
				//  Look at input parameters and run the tests.
				this.stopOnAbort = pStopUnregisterOnAbort;
				license = pDataLicense;
				if (license != null)
				{
					requestUrl = license.Id;  //  Called ProcessID.
					firstValue = license.UserKey;
					secondValue = license.FullKey;
					thirdValue = license.KeyComputerID;
					if (pVisible)
					{
						return (this.ShowProgress(pOwner));
					}
					else
					{
						this.RunHidden();
						return(DialogResult.OK);
					}
				}
				else
				{
					//  Skip the test and simply return cancel.
					if (showErrors)
						RegStein.BBMsgBox(pOwner, Demeanor.StringEncryptor.ᐁ("ᓀᒪᒻᒷᓈᒹᒻᒸᒬᓈᒵᒲᒬᒮᒷᒼᒮᓈᒯᒲᒵᒮ"));		
					return (DialogResult.Cancel);
				}
			}
			catch (System.Exception excep)
			{
				RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒹᓛᓘᓌᓎᓜᓜᒾᓗᓛᓎᓐᒗᒹᓛᓘᓌᓎᓜᓜᒼᓑᓘᓠ"), null, excep);
				return (DialogResult.Abort);
			}
		}
		
		//  Purpose   : Run the unregistration while showing a progress form.
		//  Inputs    : pOwner - Owner window for the progress form.
		//  Outputs   : The result reported by the progress form.
		private DialogResult ShowProgress(IWin32Window pOwner)
		{
			try
			{
				if (license.Registered)
				{
					//  Run the process.
					owner = pOwner;
					Mirilix.Windows.Utilities.UI.FormProgress progressForm = new Mirilix.Windows.Utilities.UI.FormProgress(Demeanor.StringEncryptor.ᐁ("ᒾᓗᓛᓎᓐᓒᓜᓝᓎᓛ"));
					System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(RunWorker), progressForm);
					progressForm.ShowDialog(pOwner);
					DialogResult result = (DialogResult)progressForm.Result;
					if (stopOnAbort)
					{
						if (result == DialogResult.OK)
						license.SetUnRegistered();
					}
					else
					{
						if (result != DialogResult.Cancel)
						license.SetUnRegistered();
					}
					owner = null;
					return ((DialogResult)(progressForm.Result));
				}
				else
				{
					return (DialogResult.OK);
				}
			}
			catch (System.Exception excep)
			{
				RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒹᓛᓘᓌᓎᓜᓜᒾᓗᓛᓎᓐᒗᒼᓑᓘᓠᒾᓗᓛᓎᓐᓒᓜᓝᓎᓛ"), null, excep);
				return (DialogResult.Abort);
			}
		}
		
		//  Purpose   : Run the unregistration without any user interface.
		private void RunHidden()
		{
			try
			{
				if (license.Registered)
				{
					owner = null;
					SendRequest(null);
					license.SetUnRegistered();
				}
			}
			catch (System.Exception excep)
			{
				RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒹᓛᓘᓌᓎᓜᓜᒾᓗᓛᓎᓐᒗᒼᓒᓕᓎᓗᓝᒾᓗᓛᓎᓐᓒᓜᓝᓎᓛ"), null, excep);
			}
		}
		
		//  Purpose   : Thread pool entry that sends the request and reports to the progress form.
		//  Inputs    : pState - The progress callback, may be null.
		private void RunWorker(object pState)
		{
			DialogResult ldr = DialogResult.None;
			Mirilix.Core.Utilities.GUI.IProgressCallback LeProgressCallback = pState as Mirilix.Core.Utilities.GUI.IProgressCallback;
			try
			{
				if (LeProgressCallback != null)
				{
					LeProgressCallback.Begin(0, 150);
				}
				ldr = this.SendRequest(LeProgressCallback);
			}
			catch (System.Exception excep)
			{
				RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒹᓛᓘᓌᓎᓜᓜᒾᓗᓛᓎᓐᒗᒭᓘᒼᓝᓊᓛᓝᒹᓛᓘᓌᓎᓜᓜ"), null, excep);
				ldr = DialogResult.Abort;
			}
			finally
			{
				if (LeProgressCallback != null)
				{
					LeProgressCallback.Result = (int)ldr;
					LeProgressCallback.End();
				}
			}
		}
		
		//  Purpose   : Send the unregister request to the web server.
		//  Inputs    : pProgressCallback - Progress display, may be null.
		//  Outputs   : OK if the server accepted the request, Abort otherwise.
		private DialogResult SendRequest(Mirilix.Core.Utilities.GUI.IProgressCallback pProgressCallback)
		{
			try
			{
				if (pProgressCallback != null)
				{
					pProgressCallback.SetText(Resources.UnregisterProgress);
					pProgressCallback.StepTo(10);
				}
				System.Text.StringBuilder url = new System.Text.StringBuilder(requestUrl);
				url.Append(Demeanor.StringEncryptor.ᐁ("ᓞᓗᓊᓞᓝᓑᓘᓛᓒᓣᓎᒨᒬᒶᒭᒦᒙᒡᒙᒟᒙᒛ"));
				url.Append(Demeanor.StringEncryptor.ᐁ("ᒏᒼᒷᒦ"));
				url.Append(firstValue);
				url.Append(Demeanor.StringEncryptor.ᐁ("ᒏᒹᒴᒦ"));
				url.Append(secondValue);
				url.Append(Demeanor.StringEncryptor.ᐁ("ᒏᒬᒲᒭᒦ"));
				url.Append(thirdValue);
				System.Net.WebResponse response = null;
				System.IO.Stream stream = null;
				if (Core.Utilities.WebUtil.TryReadURL(url.ToString(), 5000, 3, out response, out stream))
				{
					if (pProgressCallback != null)
					{
						pProgressCallback.StepTo(140);
					}
					System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.ASCII);
					string reply = reader.ReadToEnd();
					stream.Close();
					response.Close();
					int separator = reply.IndexOf(Demeanor.StringEncryptor.ᐁ("ᒕᒋ"));
					if (separator > -1)
					{
						string status = reply.Substring(0, separator - 1);
						string rest = reply.Substring(separator + 1);
						char[] chr = { '"' };
						string message = rest.Trim(chr);
						if ((message.Length > 0) && (owner != null))
						{
							if (showErrors)
								RegStein.BBMsgBox(owner, Demeanor.StringEncryptor.ᐁ("ᓀᒪᒻᒷᓈᒬᒾᒼᒽᒸᒶᓈᒶᒼᒰ"), message);
						}
						else if ((status == Demeanor.StringEncryptor.ᐁ("ᒙ")) && (owner != null))
						{
							if (showErrors)
								RegStein.BBMsgBox(owner, Demeanor.StringEncryptor.ᐁ("ᒮᒻᒻᓈᒾᒷᒴᒷᒸᓀᒷᓈᒮᒻᒻᒸᒻ"));
						}
						else
						{
							return (DialogResult.OK);
						}
						return (DialogResult.Abort);
					}
					if ((owner != null) && showErrors)
					{
						RegStein.BBMsgBox(owner, Demeanor.StringEncryptor.ᐁ("ᒮᒻᒻᓈᒲᒷᒿᒪᒵᒲᒭᓈᒻᒮᒼᒹᒸᒷᒼᒮ"));
					}
				}
			}
			catch(System.Net.WebException webex)
			{
				if (showErrors)
					RegStein.BBMsgBox(owner, Demeanor.StringEncryptor.ᐁ("ᒮᒻᒻᓈᒼᒸᒬᒴᓈᒮᒻᒻᒸᒻ"), webex.Message);
				RegStein.getLog().Warn(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒹᓛᓘᓌᓎᓜᓜᒾᓗᓛᓎᓐᒗᒼᓝᓊᓛᓝᒹᓛᓘᓌᓎᓜᓜ"), webex.Message);
			}
			catch (System.Exception excep)
			{
				RegStein.getLog().Err(Demeanor.StringEncryptor.ᐁ("ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒹᓛᓘᓌᓎᓜᓜᒾᓗᓛᓎᓐᒗᒼᓝᓊᓛᓝᒹᓛᓘᓌᓎᓜᓜ"), null, excep);
			}
			return (DialogResult.Abort);
		}
	}
}
