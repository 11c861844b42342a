/*
 * Builds sample issue view models filled with randomly chosen text and dates. GenerateItems
 * creates one MutableIssue per consecutive number, fills its title, assignee and due date through
 * the Get helpers, and wraps each in an IssueItemViewModel inside a keyed collection. Every helper
 * draws from one shared Random, so results differ between calls and between processes.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Services.IssuesCache;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// Helper for generating dummy issue data.
    /// </summary>
    public static class IssueDummyDataHelper
    {
        /// <summary>
        /// Generate the specified number of dummy issue items, numbered from the start id
        /// </summary>
        public static RangeObservableCollectionKeyed<IIssueItemViewModel> GenerateItems(int total, int startId = 0)
        {
            var items = new List<IIssueItemViewModel>();
            // Runs total times, so ids go from startId to startId + total - 1; GenerateItems(3, 5)
            // yields 5, 6 and 7, and a total of zero or less gives an empty collection.
            for (var i = startId; i < total + startId; i++)
            {
                // D8 pads the number to eight digits, so 5 becomes "00000005", and these ids
                // become the item keys.
                var issue = new MutableIssue { Id = i.ToString("D8"), Title = GetTitle(), AssignedTo = GetAssignee(), DueOn = GetDueDate() };
                var viewModel = new IssueItemViewModel(issue);
                items.Add(viewModel);
            }
            
            return new RangeObservableCollectionKeyed<IIssueItemViewModel>(items);
        }

        /// <summary>
        /// Gets a random title
        /// </summary>
        public static string GetTitle()
        {
            // Joins one random root with one random suffix, e.g. "Aqua" plus "phobia" gives
            // "Aquaphobia", so titles can repeat across items.
            return _roots[_rng.Next(_roots.Length)] + _suffixes[_rng.Next(_suffixes.Length)];
        }

        /// <summary>
        /// Gets a random assignee.
        /// </summary>
        public static string GetAssignee()
        {
            return _assignees[_rng.Next(_assignees.Length)];
        }

        /// <summary>
        /// Gets a random status.
        /// </summary>
        public static string GetStatus()
        {
            return _statuses[_rng.Next(_statuses.Length)];
        }

        /// <summary>
        /// Gets a random priority.
        /// </summary>
        public static string GetPriority()
        {
            return _priorities[_rng.Next(_priorities.Length)];
        }
        
        /// <summary>
        /// Gets a random due date.
        /// </summary>
        public static DateTimeOffset? GetDueDate()
        {
            // Next(range.Days) returns from 0 up to one less than the whole days between _start
            // and _end, so the date falls on or after _start and before _end.
            var range = _end - _start; 
            var randomDays = _rng.Next(range.Days);

            // The DateTime result converts implicitly to DateTimeOffset, and because its Kind is
            // unspecified the local time zone offset is applied.
            return _start.AddDays(randomDays);
        }

        /// <summary>
        /// Seeded from a new Guid's hash so each process starts from a different sequence.
        /// </summary>
        private static readonly Random _rng = new Random(Guid.NewGuid().GetHashCode());
        private static readonly DateTime _start = new DateTime(2018, 10, 19);
        private static readonly DateTime _end = new DateTime(2118, 10, 19);

        private static readonly string[] _roots = { "Acro", "Acoustico", "Aero", "Aichmo", "Alektoro", "Aqua", "Arachno", "Carcino", "Chero", "Chrono", "Copro", "Coulro", "Cyber", "Decido", "Dento", "Emeto", "Globo", "Halito", "Hypno", "Ichthyo", "Myso", "Necro", "Nycto", "Oneiro", "Osmo", "Phasmo", "Phobo", "Phono", "Pogono", "Pyro", "Spectro", "Thalasso", "Thanato", "Tetra", "Toxi", "Triskaideka", "Trypo" };
        private static readonly string[] _suffixes = { "phobia", "philia", "phagia", "gnosia", "ism", "itis", "lepsy", "lytic", "lysis", "pathy", "plasia", "sis", "spasm", "stasis" };
        private static readonly string[] _statuses = { "Accepted", "Approved", "Confirmed", "Examined", "Inactive", "New", "Planned", "Resolved", "Verified", "Completed", "Fixed", "Implemented", "Invalid", "Rejected", "Unresolved", "Won't Fix", "Works For Me" };
        private static readonly string[] _priorities = { "Minor", "Normal", "Major", "Critical", "Showstopper" };
        private static readonly string[] _assignees = { "Hannibal Lecter", "Jonathan Crane", "Hari Seldon", "Egon Spengler", "Peter Venkman", "Ray Stanz", "Yuri Zhivago", "Henry Jekyll", "Anton Phibes", "Henry Frankenstein", "Peyton Westlake", "Abraham Van Helsing", "Steven Strange", "Samuel Loomis", "Beverly Crusher", "Leonard McCoy", "Julian Bashir", "Michaela Quinn", "Frasier Crane", "John Zoidberg", "Gregory House", "Shivakamini Somakandakram", "Jack Shepard", "Julius Hibbert" }; 
    }
}
