/*
 * Contract for the API catalogue store: seeding from defaults, listing, lookup by id, and adding,
 * updating or deleting single entries.
 */
using System.Collections.Generic;
using Mirilix.Studio.Discovery.Models;

namespace Mirilix.Studio.Discovery.Repository
{
    public interface IApiRepository
    {
        void AddMissingEntries();
        IEnumerable<Api> GetAll();
        Api Get(string id);
        void Add(Api api);
        void Update(Api api);
        void Delete(Api api);
    }
}
