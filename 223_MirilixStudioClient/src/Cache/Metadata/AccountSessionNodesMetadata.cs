/*
 * Caches a list of session nodes and converts them to and from SDK.Data.SessionNode by copying ten
 * fields each way. FromSessionNode builds each cached node from a live one, and Translate builds
 * fresh SDK nodes from the cached ones. Equals checks the cached list against a live sequence
 * element by element. CopyFrom clears and refills the list the constructor creates, so anyone
 * holding SessionNodes sees the new contents.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.Cache.Metadata
{
    [Serializable]
    public class AccountSessionNodesMetadata : ITranslatable<IEnumerable<SDK.Data.SessionNode>>, IEquatable<IEnumerable<SDK.Data.SessionNode>>
    {
        /// <summary>
        /// Starting with an empty list lets CopyFrom, Translate and Equals run on a fresh instance
        /// without a null check.
        /// </summary>
        public AccountSessionNodesMetadata()
        {
            SessionNodes = new List<AccountSessionNode>();
        }

        /// <summary>
        /// The public setter lets XML deserialization fill the list. Assigning null here makes
        /// CopyFrom, Translate and Equals throw.
        /// </summary>
        public List<AccountSessionNode> SessionNodes { get; set; }

        public void CopyFrom(IEnumerable<SDK.Data.SessionNode> source)
        {
            // Clearing first makes this a full replace: copying three nodes onto a cache of five
            // leaves exactly three.
            SessionNodes.Clear();

            foreach (SDK.Data.SessionNode item in source)
            {
                SessionNodes.Add(AccountSessionNode.FromSessionNode(item));
            }
        }

        /// <summary>
        /// Builds an eager list, so the result is a snapshot that later changes to SessionNodes do
        /// not affect.
        /// </summary>
        public IEnumerable<SDK.Data.SessionNode> Translate()
        {
            List<SDK.Data.SessionNode> oCacheToReturn = new List<SDK.Data.SessionNode>();

            foreach (AccountSessionNode oAccountSessionNode in SessionNodes)
            {
                SDK.Data.SessionNode oSession = new SDK.Data.SessionNode()
                {
                    Name = oAccountSessionNode.Name,
                    PublicID = oAccountSessionNode.PublicID,
                    Owner = oAccountSessionNode.Owner,
                    LastConnected = oAccountSessionNode.LastConnected,
                    LastActivity = oAccountSessionNode.LastActivity,
                    ExpirationDate = oAccountSessionNode.ExpirationDate,
                    AttendeeName = oAccountSessionNode.AttendeeName,
                    Status = oAccountSessionNode.Status,
                    StatusMessage = oAccountSessionNode.StatusMessage,
                    Version = oAccountSessionNode.Version
                };

                oCacheToReturn.Add(oSession);
            }

            return oCacheToReturn;
        }

        /// <summary>
        /// Order matters: the same nodes in a different order compare unequal. source is counted
        /// once and then walked again by ElementAt for each index, so it must yield the same items
        /// on every enumeration. A null source throws from Count.
        /// </summary>
        public bool Equals(IEnumerable<SDK.Data.SessionNode> source)
        {
            if (this.SessionNodes.Count == source.Count())
            {
                for (int i = 0; i < SessionNodes.Count; i++)
                {
                    if (!(SessionNodes[i].Equals(source.ElementAt(i))))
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
    public class AccountSessionNode : IEquatable<SDK.Data.SessionNode>
    {
        public string Name { get; set; }
        public string PublicID { get; set; }
        public int Owner { get; set; }
        public long LastConnected { get; set; }
        public long LastActivity { get; set; }
        public long? ExpirationDate { get; set; }

        /// <summary>
        /// Follows the XmlSerializer ShouldSerialize convention, so ExpirationDate is left out of
        /// the XML when it has no value.
        /// </summary>
        public bool ShouldSerializeExpirationDate()
        {
            return this.ExpirationDate.HasValue;
        }

        public string AttendeeName { get; set; }
        public int Status { get; set; }
        public string StatusMessage { get; set; }
        public int? Version { get; set; }

        /// <summary>
        /// Same convention, applied to Version.
        /// </summary>
        public bool ShouldSerializeVersion()
        {
            return this.Version.HasValue;
        }

        /// <summary>
        /// Compares all ten copied fields. Strings compare by ordinal value, and nullable fields
        /// match only when both are null or both hold the same value.
        /// </summary>
        public bool Equals(SDK.Data.SessionNode source)
        {
            bool bResult = true;
            bResult = bResult && (this.Name == source.Name);
            bResult = bResult && (this.PublicID == source.PublicID);
            bResult = bResult && (this.Owner == source.Owner);
            bResult = bResult && (this.LastConnected == source.LastConnected);
            bResult = bResult && (this.LastActivity == source.LastActivity);
            bResult = bResult && this.ExpirationDate == source.ExpirationDate;
            bResult = bResult && (this.AttendeeName == source.AttendeeName);
            bResult = bResult && (this.Status == source.Status);
            bResult = bResult && (this.StatusMessage == source.StatusMessage);
            bResult = bResult && this.Version == source.Version;
            return bResult;
        }

        /// <summary>
        /// Copies field for field, mirroring Translate. A null item throws NullReferenceException.
        /// </summary>
        public static AccountSessionNode FromSessionNode(SDK.Data.SessionNode item)
        {
            AccountSessionNode oAccountSessionNode = new AccountSessionNode()
            {
                Name = item.Name,
                PublicID = item.PublicID,
                Owner = item.Owner,
                LastConnected = item.LastConnected,
                LastActivity = item.LastActivity,
                ExpirationDate = item.ExpirationDate,
                AttendeeName = item.AttendeeName,
                Status = item.Status,
                StatusMessage = item.StatusMessage,
                Version = item.Version
            };
            return oAccountSessionNode;
        }
    }
}
