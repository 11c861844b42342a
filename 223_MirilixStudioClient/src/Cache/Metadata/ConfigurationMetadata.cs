/*
 * Caches name/value configuration pairs and converts them to and from SDK.Data.Configuration.
 * CopyFrom clears and refills the list, Translate projects it back, and Equals compares it in
 * order against a live sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.Cache.Metadata
{
    [Serializable]
    public class ConfigurationMetadata : ITranslatable<IEnumerable<SDK.Data.Configuration>>, IEquatable<IEnumerable<SDK.Data.Configuration>>
    {
        public ConfigurationMetadata()
        {
            ConfigurationItems = new List<ConfigurationItem>();
        }

        public List<ConfigurationItem> ConfigurationItems { get; set; }

        public void CopyFrom(IEnumerable<SDK.Data.Configuration> source)
        {
            this.ConfigurationItems.Clear();

            foreach (SDK.Data.Configuration item in source)
            {
                ConfigurationItems.Add(new ConfigurationItem() { Name = item.Name, Value = item.Value });
            }
        }

        /// <summary>
        /// Select is deferred: the returned sequence reads ConfigurationItems only when enumerated
        /// and creates new Configuration objects on every pass, so later list changes show through.
        /// </summary>
        public IEnumerable<SDK.Data.Configuration> Translate()
        {
            return this.ConfigurationItems.Select(p => new SDK.Data.Configuration
            {
                Name = p.Name,
                Value = p.Value
            });
        }

        /// <summary>
        /// Matches only when the counts agree and each pair matches at the same index. For example,
        /// [a=1, b=2] against [b=2, a=1] is unequal.
        /// </summary>
        public bool Equals(IEnumerable<SDK.Data.Configuration> source)
        {
            if (this.ConfigurationItems.Count == source.Count())
            {
                for (int i = 0; i < ConfigurationItems.Count; i++)
                {
                    if (!(ConfigurationItems[i].Equals(source.ElementAt(i))))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    [Serializable]
    public class ConfigurationItem : IEquatable<SDK.Data.Configuration>
    {
        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Names and values compare by ordinal string equality. A null source throws.
        /// </summary>
        public bool Equals(SDK.Data.Configuration source)
        {
            bool bResult = true;
            bResult = bResult && (this.Name == source.Name);
            bResult = bResult && (this.Value == source.Value);
            return bResult;
        }
    }
}
