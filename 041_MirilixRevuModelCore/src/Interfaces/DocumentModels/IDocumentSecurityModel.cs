using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// CanComment tells whether the document's security settings allow comments to be added.
	/// </summary>
	public interface IDocumentSecurityModel : IBaseModel, INotifyPropertyChanged
	{
		/// <summary>
		/// Indicates if there is a password in the document. Cannot be directly changed in the application.
		/// </summary>
		bool HasSecurity { get; }
		bool CanComment { get; }
	}
}
