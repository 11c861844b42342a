/*
 * Stands in for a markup cache using generated data, where only the update path and the
 * one-argument GetMarkups do any work and the other members throw NotSupportedException. Update
 * raises UpdateInitiated, waits 100 ms, stamps LastUpdated with the UTC time and then raises
 * UpdateCompleted with an Ok result and no exception. GetMarkups builds ten sheet-link markups
 * through FakeMarkupFactory.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services
{
  public class FakeMarkupCache : IMarkupCache, IServiceCache
  {
    private readonly FakeMarkupFactory _factory = new FakeMarkupFactory();

    public FakeMarkupCache(string projectId)
    {
      ProjectId = projectId;
    }

    public string ProjectId { get; }

    public DateTimeOffset LastUpdated { get; private set; }

    public event EventHandler<UpdateInitiatedEventArgs> UpdateInitiated;
    public event EventHandler<UpdateCompletedEventArgs> UpdateCompleted;

    /// <summary>
    /// Callers reach this only through an IServiceCache reference. Handlers run synchronously, so
    /// one that throws faults the task before LastUpdated changes.
    /// </summary>
    async Task IServiceCache.Update(UpdateOrigin origin)
    {
      this.UpdateInitiated?.Invoke(this, new UpdateInitiatedEventArgs(origin));
      await Task.Delay(100);
      this.LastUpdated = DateTimeOffset.UtcNow;
      this.UpdateCompleted?.Invoke(this, new UpdateCompletedEventArgs(origin, UpdateResult.Ok, null));
    }

    public IReadOnlyList<IMarkup> GetMarkups(string sheetVersionId)
    {
      var list = new List<IMarkup>(10);
      // The fixed seed 17 gives the same box positions on every call, with X in [0, 1000) and Y in
      // [0, 2000), while ids and Created times still differ. Sheet numbers run A0 to A9.
      var random = new Random(17);
      for (int i = 0; i < 10; i++)
      {
        var box = new MutableBoundingBox
        {
          X = random.NextDouble() * 1000,
          Y = random.NextDouble() * 2000,
          Width = 100,
          Height = 20,
        };
        var link = _factory.CreateSheetLink(sheetNumber: string.Format("A{0}", i));
        var markup = _factory.CreateLinkMarkup(ProjectId, sheetVersionId, box, link);
        list.Add(markup);
      }

      return list;
    }

    public IReadOnlyList<IMarkup> GetActiveMarkups(string sheetVersionId)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// A call with only a sheet version id binds to the overload without optional parameters, so
    /// this one is reached only when a checkpoint is passed.
    /// </summary>
    public IReadOnlyList<IMarkup> GetMarkups(string sheetVersionId, long? checkpoint = null)
    {
      throw new NotSupportedException();
    }

    public IReadOnlyList<IMarkup> GetActiveMarkups(string sheetVersionId, long? checkpoint = null)
    {
      throw new NotSupportedException();
    }

    public long? GetMarkupCheckpoint()
    {
      throw new NotSupportedException();
    }

    public Task<bool> AddMarkupLink(string pSheetVersionId, Markups.DtoModels.MarkupDto pMarkup)
    {
      throw new NotSupportedException();
    }

    public Task<bool> EditMarkupLinkDestination(string pSheetVersionId, IMarkup pMarkup, string pDestination, MarkupType pType, bool pSwitchType)
    {
      throw new NotSupportedException();
    }

    public Task<bool> EditMarkupLinkLocation(string pSheetVersionId, string pMarkupId, List<double> pLinkRect)
    {
      throw new NotSupportedException();
    }
  }
}
