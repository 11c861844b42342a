using Mirilix.Framework.User;
using HelpResources = Mirilix.Core.Localization.Properties.Translated.Resources;

namespace Mirilix.Windows.User
{
	public partial class Features : AFeatures
	{
		/// <summary>
		/// Registers the Features for the "File" menu: opening, creating and combining PDFs, and
		/// closing the active tab.
		/// </summary>
		private void RegisterFile()
		{
			FeatureManager.Register(FileOpen, HelpResources.StrFeatureOpen, "Open", delegate
			{
				Revu.Open();
			});

			// One file and many files go through the same create dialog; the flag picks the batch
			// form.
			FeatureManager.Register(FileCreatePDF, HelpResources.StrFeatureCreatePDF, "Create", delegate
			{
				Revu.NewFileCreate(false);
			});

			FeatureManager.Register(FileBatchCreatePDF, HelpResources.StrFeatureCreatePDF2, "CreateMultiple", delegate
			{
				Revu.NewFileCreate(true);
			});

			FeatureManager.Register(FileCombinePDFs, HelpResources.StrFeatureCombinePDFs, delegate
			{
				Revu.CombinePDFs();
			});

			FeatureManager.Register(FileCreateLayeredPDF, HelpResources.StrFeatureCreateLayeredPDF, "LayeredPDF", delegate
			{
				Revu.CreateLayeredPDF();
			});

			FeatureManager.Register(FileCloseDocument, HelpResources.StrClose, delegate
			{
				Revu.CloseActiveDocument();
			});
		}

		/// <summary>
		/// Refreshes the "File" features: closing needs a tab in the active workspace; the others
		/// open their own dialogs and are always available.
		/// </summary>
		private void RefreshDisplayFile()
		{
			FeatureManager[FileCloseDocument].CanEnable = Revu.ActiveWorkspaceControl?.ActiveTabHeader != null;
		}
	}
}
