/*
 * Exposes PushbuttonPub to COM clients through a dispatch interface whose members forward to the
 * shared PushbuttonPub instance or its Plugin, GUI and Batch members. Every int method returns 1
 * when the forwarded call succeeds and 0 otherwise. Any exception is logged through
 * PushbuttonPub.log and turned into that 0 result, so none reaches the COM caller. GetVersion
 * follows the same pattern but returns an empty string on failure.
 */
using System;
using Mirilix.Extensions;
using System.Runtime.InteropServices;
using Mirilix.Extensions.Win.Com;

namespace SelviDex.COMBridge
{
	/// <summary>
	/// The interface GUID and the DispId numbers form the COM dispatch contract, and late-bound
	/// callers invoke members by these ids, so they must stay in step with the matching DispIds on
	/// the class methods.
	/// </summary>
	[Guid("A57084DF-A0DC-4191-A021-95AEC173A5C6")]
	public interface IPushbuttonPubBridge
	{
		/// <summary>
		/// The host application object is marshalled as an IDispatch pointer and handed on
		/// unchanged to SetNativeApp.
		/// </summary>
		[DispId(1)]int AppConnect( string pAppKey, [In, MarshalAs(UnmanagedType.IDispatch)] object pNativeApp, int pProductCode);
		[DispId(2)]int AppDisconnect();
		[DispId(3)]int SaveToPDF( int pHwnd );
		[DispId(4)]int ShowBluePrint( int pHwnd );
		[DispId(5)]int ShowSettings( int pHwnd );
		[DispId(6)]int ShowBatch( int pHwnd );
        [DispId(7)]int ShowLog();
        [DispId(8)]int ShowHelp();
        [DispId(9)]int ShowAbout( int pHwnd );
		[DispId(10)]string GetVersion();
	}

	[Guid("24749FA2-61EC-4df1-99BA-256BF892EBCF")]
	public class PushbuttonPubBridge : IPushbuttonPubBridge 
	{
		private const string CLASS_NAME="PushButtonPubBridge.";

		/// <summary>
		/// Created once in the constructor and shared by every method, so whatever AppConnect sets
		/// on it is seen by later calls on the same bridge object.
		/// </summary>
		PushbuttonPub m_oPbPub = null;

		public PushbuttonPubBridge()
		{
			m_oPbPub = new PushbuttonPub();
		}

		[DispId(1)]
		public int AppConnect( string pAppName, object pNativeApp, int pProductCode)
		{
			try
			{
				if ( m_oPbPub != null )
				{
					// Passes a three-element array of 505, 400 and the caller's product code, and
					// returns 1 only for ERROR_OK, with any other pbResult giving 0.
					if(m_oPbPub.SetNativeApp(pAppName, pNativeApp,new int[]{505, 400, pProductCode} )  == pbResult.ERROR_OK)
						return 1;
					else
						return 0;
				}
			}
			catch (Exception ex)
			{
				// The exception is logged and swallowed, and control falls through to the return 0
				// below.
				PushbuttonPub.log.Err("PushButtonPubBridge.AppConnect",null,ex);
			}

			return 0;
		}

		[DispId(2)]
		public int AppDisconnect()
		{
			try
			{
				if ( m_oPbPub != null )
				{
					if ( m_oPbPub.ReleaseNativeApp() == pbResult.ERROR_OK)
						return 1;
					else
						return 0;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("PushButtonPubBridge.AppDisconnect",null,ex);
			}

			return 0;
		}

		[DispId(3)]
		public int SaveToPDF( int pHwnd )
		{
			try
			{
				if ( m_oPbPub != null )
				{
					// Success here means only that ConvertToPDF returned without throwing; no
					// result from it is checked.
					m_oPbPub.Plugin.ConvertToPDF(pHwnd);
					return 1;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("PushButtonPubBridge.SaveToPDF",null,ex);
			}

			return 0;
		}

		[DispId(4)]
		public int ShowBluePrint(int pHwnd)
		{
			try
			{
				if ( m_oPbPub != null )
				{
					m_oPbPub.Plugin.BluePrintPDF(pHwnd);
					return 1;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("PushButtonPubBridge.ShowBluePrint",null,ex);
			}

			return 0;
		}

		[DispId(5)]
		public int ShowSettings(int pHwnd)
		{
			try
			{
				if ( m_oPbPub != null )
				{
					m_oPbPub.GUI.ShowAllTabs( pHwnd );
					return 1;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("PushButtonPubBridge.ShowSettings",null,ex);
			}

			return 0;
		}

		[DispId(6)]
		public int ShowBatch( int pHwnd )
		{
			try
			{
				if ( m_oPbPub != null )
				{
					m_oPbPub.Batch.Show(pHwnd);
					return 1;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("PushButtonPubBridge.ShowBatch",null,ex);
			}

			return 0;
		}

		[DispId(7)]
		public int ShowLog()
		{
			try
			{
				if ( m_oPbPub != null )
				{
					m_oPbPub.GUI.ShowLog();
					return 1;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("PushButtonPubBridge.ShowLog",null,ex);
			}

			return 0;
		}

		[DispId(8)]
		public int ShowHelp()
		{
			try
			{
				if ( m_oPbPub != null )
				{
					m_oPbPub.GUI.ShowHelp();
					return 1;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("PushButtonPubBridge.ShowHelp",null,ex);
			}

			return 0;
		}

		
		[DispId(9)]
		public int ShowAbout(int pHwnd)
		{
			try
			{
				if ( m_oPbPub != null )
				{
					m_oPbPub.GUI.ShowAbout( pHwnd );
					return 1;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("PushButtonPubBridge.ShowAbout",null,ex);
			}

			return 0;
		}

		[DispId(10)]
		public string GetVersion()
		{
			try
			{
				if ( m_oPbPub != null )
				{
					return m_oPbPub.Version;
				}
			}
			catch (Exception ex)
			{
				PushbuttonPub.log.Err("PushButtonPubBridge.GetVersion",null,ex);
			}
			// An empty string tells the caller the version could not be read.
			return "";
		}
	}
}
