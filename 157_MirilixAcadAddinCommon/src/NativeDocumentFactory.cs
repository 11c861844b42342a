/*
 * Creates AcadNativeDocument objects for a plugin, gives each one the version string supplied to
 * the constructor, and processes the named file before returning the document.
 * CreateNativeDocument and Name are the members here that do work.
 */
using SelviDex;
using Mirilix.Utilities.Plugin;
using System;
using System.Collections.Generic;

namespace Mirilix.AcadAddin.Common
{
	class NativeDocumentFactory : IDocumentFactory, IDrawingProcessor<NativeDocumentData>
	{
		/// <summary>
		/// Passed unchanged to every AcadNativeDocument this factory creates.
		/// </summary>
		private string m_sAddinVersion;

		public NativeDocumentFactory(string pVersion)
		{
			m_sAddinVersion = pVersion;
		}

		#region IPbAcadDocument Members

		/// <summary>
		/// The document has already run Process on pFileName when it is returned; exceptions that
		/// escape that call reach the caller.
		/// </summary>
		public ANativeDoc CreateNativeDocument(string pFileName, APlugin pPlugin)
		{
			AcadNativeDocument l_oDoc = new AcadNativeDocument(pPlugin, m_sAddinVersion);
			l_oDoc.Process(pFileName);
			return l_oDoc;
		}

		#endregion

		#region IDrawingProcessor Members

		public void Process()
		{
			throw new NotImplementedException();
		}

		public void Process(string pFileName)
		{
			throw new NotImplementedException();
		}

		public IList<NativeDocumentData> IntersectsWith(string pLayoutName)
		{
			throw new NotImplementedException();
		}

		public IList<NativeDocumentData> GetAllData()
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IDatabaseReceiver<T> Members

		public void Process<D>(D pInput)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IPlugInfo Members

		public string Name
		{
			get
			{
				return "DocumentFactory";
			}
		}

		#endregion
	}
}
