/*
 * Keeps the catalogue in a process-local concurrent dictionary keyed by Api.Id and seeded from the
 * base-class defaults at construction. Nothing is persisted, so each new instance starts from the
 * defaults again.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Mirilix.Studio.Discovery.Models;
using log4net;

namespace Mirilix.Studio.Discovery.Repository
{
    public class InMemoryApiRepository : ApiRepositoryBase, IApiRepository
    {
        readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ConcurrentDictionary<string, Api> _repo = new ConcurrentDictionary<string, Api>();

        #region Constructor

        public InMemoryApiRepository()
        {
            AddMissingEntries();
            _log.Info("In memory API repository initialized.");
        }

        #endregion

        #region Public Methods

        public void AddMissingEntries()
        {
            Dictionary<string, Api> repo = PopulateRepository();
            foreach (var item in repo)
            {
                // Overwrites existing keys, so calling this again resets the seeded entries to
                // their defaults and leaves other ids untouched.
                _repo[item.Key] = item.Value;
            }
        }

        public IEnumerable<Api> GetAll()
        {
            return _repo.Values;
        }

        public Api Get(string id)
        {
            Api item;

            // An unknown id gives null rather than throwing, while a null id makes TryGetValue
            // throw ArgumentNullException.
            if (!_repo.TryGetValue(id, out item))
            {
                return null;
            }

            return item;
        }

        public void Add(Api api)
        {
            // An existing entry with the same Id is replaced, which gives the same effect as
            // Update.
            _repo.AddOrUpdate(api.Id, api, (string s, Api oldValue) => api);
        }

        public void Update(Api api)
        {
            _repo[api.Id] = api;
        }

        public void Delete(Api api)
        {
            Api apiToDelete;
            // Removal goes by Id alone, and a missing id is ignored.
            _repo.TryRemove(api.Id, out apiToDelete);
        }

        #endregion
    }
}
