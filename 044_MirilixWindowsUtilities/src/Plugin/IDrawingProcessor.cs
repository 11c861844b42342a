/*
 * Disposable processor that runs Process on default input, a file, or any typed input, returning
 * results as lists of T.
 */
namespace Mirilix.Windows.Utilities.Plugin
{
  using System;
  using System.Collections.Generic;

  public interface IDrawingProcessor<T> : IDisposable
  {
    #region Methods

    void Process();

    void Process(string pFileName);
    
    void Process<D>(D pInput);

    IList<T> IntersectsWith(string pLayoutName);

    IList<T> GetAllData();

    string Name { get; }

    #endregion
  }
}
