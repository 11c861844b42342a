using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;

namespace Mirilix.Tests.StudioData
{
    /// <summary>
    /// A table of the studio context kept as a list in memory: queries, adds and removes work on its rows.
    /// </summary>
    internal class ListSet<T> : DbSet<T>, IQueryable<T> where T : class
    {
        public readonly List<T> Rows;
        public ListSet(params T[] rows) { Rows = rows.ToList(); }
        private IQueryable<T> Query { get { return Rows.AsQueryable(); } }
        Expression IQueryable.Expression { get { return Query.Expression; } }
        Type IQueryable.ElementType { get { return typeof(T); } }
        IQueryProvider IQueryable.Provider { get { return Query.Provider; } }
        IEnumerator<T> IEnumerable<T>.GetEnumerator() { return Rows.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Rows.ToList().GetEnumerator(); }
        public override T Add(T entity) { Rows.Add(entity); return entity; }
        public override T Remove(T entity) { Rows.Remove(entity); return entity; }
        public override IEnumerable<T> RemoveRange(IEnumerable<T> entities) { var gone = entities.ToList(); Rows.RemoveAll(gone.Contains); return gone; }
        public override DbQuery<T> AsNoTracking() { return this; }
    }
}
