// Replacement for Aspose.Words' lists and the paragraph format's tab stops, outline level and baseline
// alignment (only the members the callers use). Lists are read from the .docx's numbering part; a
// paragraph's label is counted over the paragraphs before it in the same list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Aspose.Words
{
    public enum OutlineLevel
    {
        Level1,
        Level2,
        Level3,
        Level4,
        Level5,
        Level6,
        Level7,
        Level8,
        Level9,
        BodyText
    }

    public enum BaselineAlignment
    {
        Top,
        Center,
        Baseline,
        Bottom,
        Auto
    }

    public class TabStop
    {
        /// <summary>Position in points.</summary>
        public TabStop(double position)
        {
            Position = position;
        }

        public double Position { get; }
    }

    public class TabStopCollection : IEnumerable<TabStop>
    {
        private readonly List<TabStop> _stops = new List<TabStop>();

        public int Count => _stops.Count;

        public TabStop this[int index] => _stops[index];

        /// <summary>Adds the stop in position order; a stop at the same position is replaced.</summary>
        public void Add(TabStop tabStop)
        {
            _stops.RemoveAll(s => s.Position == tabStop.Position);
            _stops.Add(tabStop);
            _stops.Sort((a, b) => a.Position.CompareTo(b.Position));
        }

        public IEnumerator<TabStop> GetEnumerator()
        {
            return _stops.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Aspose.Words.Lists
{
    public enum ListTrailingCharacter
    {
        Tab,
        Space,
        Nothing
    }

    public enum NumberStyle
    {
        Arabic,
        UppercaseRoman,
        LowercaseRoman,
        UppercaseLetter,
        LowercaseLetter,
        Bullet,
        None
    }

    public class ListLevel
    {
        /// <summary>The label's text: the characters \u0000 to \u0008 stand for the numbers of levels 1 to 9.</summary>
        public string NumberFormat { get; set; } = string.Empty;

        public NumberStyle NumberStyle { get; set; } = NumberStyle.Arabic;

        public int StartAt { get; set; } = 1;

        /// <summary>Where the label starts, in points from the margin.</summary>
        public double NumberPosition { get; set; }

        public ListTrailingCharacter TrailingCharacter { get; set; } = ListTrailingCharacter.Tab;

        public Font Font { get; } = new Font();

        internal string Format(int number)
        {
            switch (NumberStyle)
            {
                case NumberStyle.UppercaseRoman: return Roman(number);
                case NumberStyle.LowercaseRoman: return Roman(number).ToLowerInvariant();
                case NumberStyle.UppercaseLetter: return Letters(number);
                case NumberStyle.LowercaseLetter: return Letters(number).ToLowerInvariant();
                case NumberStyle.None: return string.Empty;
                default: return number.ToString();
            }
        }

        private static string Roman(int number)
        {
            var values = new[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            var names = new[] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            var text = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                for (; number >= values[i]; number -= values[i])
                    text.Append(names[i]);
            }
            return text.ToString();
        }

        /// <summary>A, B, ... Z, then AA, BB, ... as Word counts letters.</summary>
        private static string Letters(int number)
        {
            if (number <= 0)
                return string.Empty;
            return new string((char)('A' + (number - 1) % 26), (number - 1) / 26 + 1);
        }
    }

    public class ListLevelCollection : IEnumerable<ListLevel>
    {
        private readonly List<ListLevel> _levels = new List<ListLevel>();

        internal void Add(ListLevel level)
        {
            _levels.Add(level);
        }

        public int Count => _levels.Count;

        public ListLevel this[int index] => _levels[index];

        public IEnumerator<ListLevel> GetEnumerator()
        {
            return _levels.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class List
    {
        internal List(int listId)
        {
            ListId = listId;
        }

        public int ListId { get; }

        public ListLevelCollection ListLevels { get; } = new ListLevelCollection();
    }

    public class ListCollection : IEnumerable<List>
    {
        private readonly List<List> _lists = new List<List>();

        internal void Add(List list)
        {
            _lists.Add(list);
        }

        public int Count => _lists.Count;

        public List this[int index] => _lists[index];

        public IEnumerator<List> GetEnumerator()
        {
            return _lists.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ListFormat
    {
        public List List { get; set; }

        public int ListLevelNumber { get; set; }

        public bool IsListItem => List != null;

        public ListLevel ListLevel => List != null && ListLevelNumber < List.ListLevels.Count ? List.ListLevels[ListLevelNumber] : null;
    }

    /// <summary>The label of a list paragraph, counted over the list's paragraphs up to it.</summary>
    public class ListLabel
    {
        private readonly Paragraph _paragraph;

        internal ListLabel(Paragraph paragraph)
        {
            _paragraph = paragraph;
        }

        public Font Font => _paragraph.ListFormat.ListLevel?.Font ?? new Font();

        public string LabelString
        {
            get
            {
                ListFormat format = _paragraph.ListFormat;
                ListLevel level = format.ListLevel;
                if (level == null)
                    return string.Empty;
                CompositeNode root = (CompositeNode)_paragraph.Document ?? _paragraph.ParentNode;
                var counts = new int[format.List.ListLevels.Count];
                var started = new bool[counts.Length];
                IEnumerable<Paragraph> paragraphs = root == null ? new[] { _paragraph } : root.GetChildNodes(NodeType.Paragraph, true).Cast<Paragraph>();
                foreach (Paragraph paragraph in paragraphs)
                {
                    if (paragraph.ListFormat.List != format.List || paragraph.ListFormat.ListLevelNumber >= counts.Length)
                        continue;
                    int number = paragraph.ListFormat.ListLevelNumber;
                    counts[number] = started[number] ? counts[number] + 1 : format.List.ListLevels[number].StartAt;
                    started[number] = true;
                    for (int deeper = number + 1; deeper < counts.Length; deeper++)
                        started[deeper] = false;
                    if (paragraph == _paragraph)
                        break;
                }
                var label = new StringBuilder();
                foreach (char c in level.NumberFormat)
                {
                    if (c <= '\u0008' && c < counts.Length)
                        label.Append(format.List.ListLevels[c].Format(counts[c]));
                    else
                        label.Append(c);
                }
                return label.ToString();
            }
        }
    }
}
