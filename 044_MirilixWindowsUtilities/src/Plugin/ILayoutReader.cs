/*
 * Fixes results to LayoutData and adds Process overloads with a pSkipModel flag; restating
 * IDisposable changes nothing.
 */
namespace Mirilix.Windows.Utilities.Plugin
{
  using System;

  public interface ILayoutReader : IDrawingProcessor<LayoutData>, IDisposable
  {
    #region Methods

    void Process(bool pSkipModel);

    void Process(string pFileName, bool pSkipModel);

    void Process<D>(D pInput, bool pSkipModel);
    #endregion
  }
}
