/*
 * Carries out the steps a document comparison asks for, either by running named features from the
 * container's FeatureManager or by setting canvas state directly.
 */
using System;
using Mirilix.Revu.Model.Core;

namespace Mirilix.Windows.Support.CompareDocuments
{
    using Redline = Mirilix.Framework.Redline;
    using PDF = DradeZa;

  public class CompareDocsExternalFeatureProvider : ICompareDocsExternalFeatureProvider
  {
    private readonly Redline _container;

    public CompareDocsExternalFeatureProvider(Redline pContainer)
    {
      _container = pContainer;
    }

    public void EnableSync()
    {
      // Toggle.Sync flips the setting, so it runs only while synchronized views are off; running
      // it while they are on would turn them off.
      if(!PDF.APreferences.Keg.SynchronizeViews)
      {
        _container.FeatureManager["Toggle.Sync"].Execute(null, EventArgs.Empty);
        _container.RefreshDisplay();
      }
    }

    public void SplitActiveDocument()
    {
      _container.FeatureManager["View.Split"].Execute(null, EventArgs.Empty);
    }

    public void ViewOneFullPage()
    {
      _container.FeatureManager["View.OneFullPage"].Execute(null, EventArgs.Empty);
    }

    public void EnableDimmer()
    {
      // Sets the active canvas's Dimmer property directly instead of going through a feature.
      _container.ActiveDocumentCanvas.Dimmer = true;
    }
  }
}
