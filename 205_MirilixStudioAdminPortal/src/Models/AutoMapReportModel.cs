/*
 * Holds names and counts for an automatic user-mapping report; each count property returns its
 * list's size whenever that list has entries, and a stored number only while the list is empty.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.AdminPortal.Models
{
    /// <summary>
    /// Holds all the information required to build the 
    /// Automatically Mapped Domain Users Report
    /// </summary>
    public class AutoMapReportModel
    {
        private int _mappedCount;
        private int _unmappedStudioCount;
        private int _unmappedDomainUsersCount;

        /// <summary>
        /// Creating all three lists here keeps the count getters from reading Count on null.
        /// </summary>
        public AutoMapReportModel()
        {
            MappedUsers = new List<string>();
            RemainingStudioUsers = new List<string>();
            RemainingDomainUsers = new List<string>();
        }

        public List<String> MappedUsers { get; set; }
        public List<String> RemainingStudioUsers { get; set; }
        public List<String> RemainingDomainUsers { get; set; }
        public DateTime Created { get; set; }

        public string ReportLocation { get; set; }

        /// <summary>
        /// Example: with MappedUsers holding 3 names, setting 10 is ignored and 3 is returned; with
        /// the list empty, setting 10 makes the getter return 10.
        /// </summary>
        public int MappedCount 
        {
            get
            {
                if (MappedUsers.Count == 0) return _mappedCount;
                else return MappedUsers.Count;
            }

            set 
            {
                // A stored value is shadowed once names are added: set 10 while the list is empty,
                // add one name, and the getter returns 1.
                if (MappedUsers.Count == 0) _mappedCount = value;
            }
        }

        public int UnmappedStudioCount 
        {
            get 
            {
                if (RemainingStudioUsers.Count == 0) return _unmappedStudioCount;
                else return RemainingStudioUsers.Count;
            }

            set 
            {
                if (RemainingStudioUsers.Count == 0) _unmappedStudioCount = value;
            }
        }

        public int RemainingDomainCount
        {
            get
            {
                if (RemainingDomainUsers.Count == 0) return _unmappedDomainUsersCount;
                else return RemainingDomainUsers.Count;
            }

            set
            {
                if (RemainingDomainUsers.Count == 0) _unmappedDomainUsersCount = value;
            }
        }
    }
}
