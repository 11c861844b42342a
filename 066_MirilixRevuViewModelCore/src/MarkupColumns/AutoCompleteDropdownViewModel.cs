/*
 * Drives a text box with an auto-complete dropdown for formula-like expressions. Every item added
 * is kept in a master list and also shown in DropdownCollection, which is filtered, sorted and
 * grouped under generated header rows as the text changes. Setting StringValue compares the new
 * text with the old to place CursorIndex, cuts out the term around that cursor using brackets,
 * parentheses, operators and spaces as the Allow flags direct, and, if the term is worth
 * completing, narrows the list and picks the first matching item as SelectedItem. The three
 * commands step SelectedItem through the visible rows or splice the selected item's text over the
 * current term, which re-enters the StringValue setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns;
using DradeZa.Util;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class AutoCompleteDropdownViewModel<T> : ViewModel, IAutoCompleteDropdownViewModel
    {
        /// <summary>
        /// Visible rows in display order: item rows mixed with AutoCompleteHeaderItem rows created
        /// by SortAndCreateHeaders. It is rebuilt from _allItems whenever filtering runs.
        /// </summary>
        public RangeObservableCollection<IAutoCompleteDropdownItem> DropdownCollection { get; }

        /// <summary>
        /// Master list of every added item. Clear and filtering empty only DropdownCollection, so
        /// items here survive and can reappear when the text changes.
        /// </summary>
        private readonly List<AutoCompleteDropdownItem<T>> _allItems;
        /// <summary>
        /// Last header order passed to SortAndCreateHeaders, reused when it is later called without
        /// one, as the StringValue setter does.
        /// </summary>
        private IEnumerable<string> _headerOrder;
        private AutoCompleteDropdownItem<T> _matchedItem;
        private string _stringValue;

        public AutoCompleteDropdownViewModel()
        {
            _allItems = new List<AutoCompleteDropdownItem<T>>();
            DropdownCollection = new RangeObservableCollection<IAutoCompleteDropdownItem>();
        }

        /// <summary>
        /// When true, '[', ']', '(' and ')' bound a term in the two term scans, and the add command
        /// widens its splice over surrounding square brackets.
        /// </summary>
        public bool AllowParenthesisAndBrackets { get; set; }

        /// <summary>
        /// Changes how spaces and operators delimit a term, turns on the stricter checks in
        /// IsCurrentTermValid, and makes the add command wrap values containing a space or operator
        /// in square brackets.
        /// </summary>
        public bool AllowMultipleTerms { get; set; }

        /// <summary>
        /// When true, an item whose display text contains the term anywhere also counts as a match,
        /// but only after prefix matches.
        /// </summary>
        public bool AllowSubstringMatch { get; set; }

        /// <summary>
        /// When true, a change that shortens the text stops matching, leaving the selection cleared
        /// and, unless non-matching items are shown, the dropdown empty.
        /// </summary>
        public bool IsMatchDisabledOnDeletion { get; set; }

        /// <summary>
        /// When true, typing never filters or re-sorts DropdownCollection; matching then searches
        /// whatever rows it currently holds.
        /// </summary>
        public bool ShouldShowNonMatchingItems { get; set; }

        /// <summary>
        /// Adds an item that carries default(T) and has no header.
        /// </summary>
        public void AddDropdownItem(string pDisplayValue)
        {
            AddDropdownItem(default(T), pDisplayValue);
        }

        /// <summary>
        /// Appends to both the master list and the end of the visible list; SortAndCreateHeaders
        /// must run to place it. A null pHeaderValue puts the item in the group that has no header.
        /// </summary>
        public void AddDropdownItem(T pValue, string pDisplayValue, string pHeaderValue = null)
        {
            var newItem = new AutoCompleteDropdownItem<T>(pValue, pDisplayValue, pHeaderValue);
            _allItems.Add(newItem);
            DropdownCollection.Add(newItem);
        }

        public void Clear()
        {
            DropdownCollection.Clear();
        }

        /// <summary>Sorts all the items by their header value (if they have one), and then sorts them alphabetically by
        /// display value. Also adds the header values before their corresponding items.</summary> 
        public void SortAndCreateHeaders(IEnumerable<string> pHeaderOrder = null)
        {
            // A supplied order is remembered for later calls. Without one, the last remembered
            // order applies. With neither, the headed groups come out in dictionary order.
            IEnumerable<string> headerOrder = null;
            if (pHeaderOrder != null)
            {
                headerOrder = pHeaderOrder;
                _headerOrder = pHeaderOrder;
            }
            else if (_headerOrder != null)
            {
                headerOrder = _headerOrder;
            }


            //Eliminate all the headers, and sort the items
            var itemsWithHeaders = new Dictionary<string, List<AutoCompleteDropdownItem<T>>>();
            var itemsWithoutHeaders = new List<AutoCompleteDropdownItem<T>>();
            // Existing header rows are dropped here and regenerated below, so repeated calls do
            // not duplicate headers.
            foreach (var item in DropdownCollection)
            {
                if (item.IsHeader)
                {
                    continue;
                }
                var newItem = item as AutoCompleteDropdownItem<T>;


                if (newItem.HeaderValue == null)
                {
                    itemsWithoutHeaders.Add(newItem);
                    continue;
                }

                if (!itemsWithHeaders.ContainsKey(newItem.HeaderValue))
                {
                    List<AutoCompleteDropdownItem<T>> newList =
                        new List<AutoCompleteDropdownItem<T>>();
                    newList.Add(newItem);
                    itemsWithHeaders.Add(newItem.HeaderValue, newList);
                    continue;
                }

                List<AutoCompleteDropdownItem<T>> itemList =
                    itemsWithHeaders[newItem.HeaderValue];
                itemList.Add(newItem);
            }

            //Resort the items into the dropdown list collection in their new order
            DropdownCollection.Clear();
            // Items without a header go first, sorted by the items' own comparison, with no header
            // row above them.
            itemsWithoutHeaders.Sort();
            foreach (var item in itemsWithoutHeaders)
            {
                DropdownCollection.Add(item);
            }

            if (headerOrder != null)
            {
                // Each header in the requested order gets a new header row followed by its sorted
                // items, and names with no items produce no row. Removing each key leaves only
                // headers missing from the order for the loop below. Example: order [B, A] with
                // items under A, B and C yields B's group, A's group, then C's group.
                foreach (var key in headerOrder.ToList())
                {
                    List<AutoCompleteDropdownItem<T>> itemsWithin = null;
                    itemsWithHeaders.TryGetValue(key, out itemsWithin);
                    if (itemsWithin != null)
                    {
                        var headerItem = new AutoCompleteHeaderItem<T>(key);
                        DropdownCollection.Add(headerItem);
                        itemsWithin.Sort();
                        foreach (var item in itemsWithin)
                        {
                            DropdownCollection.Add(item);
                        }
                    }
                    itemsWithHeaders.Remove(key);
                }
            }

            // Headers not named in the order follow, in the dictionary's enumeration order.
            foreach (var key in itemsWithHeaders.Keys)
            {
                var headerItem = new AutoCompleteHeaderItem<T>(key);
                DropdownCollection.Add(headerItem);
                itemsWithHeaders[key].Sort();
                foreach (var item in itemsWithHeaders[key])
                {
                    DropdownCollection.Add(item);
                }
            }
        }

        /// <summary>
        /// Best match for the current term, or null. Assigning the same item again raises no
        /// notification.
        /// </summary>
        public AutoCompleteDropdownItem<T> SelectedItem
        {
            get
            {
                return _matchedItem;
            }
            set
            {
                if (_matchedItem != value)
                {
                    _matchedItem = value;
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }

        /// <summary>
        /// Setting this runs the whole matching pass: locate the term at the edit, filter and
        /// regroup the list, then choose SelectedItem. CursorIndex is recomputed from the old and
        /// new text on each change, replacing any value a view set.
        /// </summary>
        public string StringValue
        {
            get
            {
                return _stringValue;
            }
            set
            {
                if (_stringValue != value)
                {
                    // A null old value is treated as empty so the character comparison in
                    // SetCursorIndexAndShouldTryMatching can index into it.
                    var oldExpression = _stringValue ?? string.Empty;

                    _stringValue = value;

                    // IsCurrentTermValid also moves CursorIndex, so the term indices below are
                    // computed against the updated cursor.
                    if (IsCurrentTermValid(oldExpression))
                    {
                        var startingIndex = GetTermStartingIndex();
                        var endingIndex = GetTermEndingIndex();
                        var subStr = StringValue.Substring(startingIndex, endingIndex - startingIndex);
                        // Filtering before sorting rebuilds the header rows for only the surviving
                        // items, and UpdateMatchedItem then picks the first match in that sorted
                        // order.
                        if (!ShouldShowNonMatchingItems)
                        {
                            HideNonMatchingItems(subStr);
                            SortAndCreateHeaders();
                        }
                        UpdateMatchedItem(subStr);
                    }
                    else
                    {
                        // When the term is rejected or deletion disables matching, the selection
                        // is cleared and, with filtering on, the list is emptied entirely.
                        SelectedItem = null;
                        if (!ShouldShowNonMatchingItems)
                        {
                            DropdownCollection.Clear();
                        }
                    }
                    RaisePropertyChanged("StringValue");
                }
            }
        }

        /// <summary>
        /// Position in StringValue where both term scans begin. Only this class can read it, and
        /// SetCursorIndexAndShouldTryMatching sets it on each text change.
        /// </summary>
        public int CursorIndex { private get; set; }

        /// <summary>
        /// Scans left from just before CursorIndex for where the current term begins. A '[', or a
        /// ']' met before any other delimiter, stops the scan with the start just after it; a
        /// parenthesis does likewise unless a delimiter was already found. An operator, or a space
        /// with AllowMultipleTerms on, sets the start just after it but the scan carries on, so a
        /// '[' further left can still widen the term. With nothing found, or CursorIndex 0, the
        /// start is 0. Example: "foo ba" with cursor 6 and multiple terms on gives 4.
        /// </summary>
        private int GetTermStartingIndex()
        {
            bool partOfTerm = false;
            int start = CursorIndex - 1;//Preliminary start before early out
            for (int i = start; i >= 0; i--)
            {
                if (AllowParenthesisAndBrackets && _stringValue[i] == '[')
                {
                    start = i + 1;
                    partOfTerm = true;
                    break;
                }
                else if (AllowParenthesisAndBrackets && _stringValue[i] == ']')
                {
                    if (partOfTerm)
                    {
                        break;
                    }
                    else
                    {
                        start = i + 1;
                        partOfTerm = true;
                        break;
                    }
                }
                else if (AllowParenthesisAndBrackets && (_stringValue[i] == '(' || _stringValue[i] == ')'))
                {
                    if (!partOfTerm)
                    {
                        start = i + 1;
                        partOfTerm = true;
                    }
                    break;
                }
                else if (ExpressionEvaluator.Operators.Contains(_stringValue[i].ToString()) && !partOfTerm)
                {
                    start = i + 1;
                    partOfTerm = true;
                }

                if (_stringValue[i] == ' ' && !partOfTerm && AllowMultipleTerms)
                {
                    start = i + 1;
                    partOfTerm = true;
                }
            }

            if (!partOfTerm)
            {
                //We have reached the beginning of the expression
                start = 0;
            }

            return start;
        }

        /// <summary>
        /// Scans right from CursorIndex for the exclusive end of the term. A ']' is included in the
        /// term and stops the scan, even after an earlier end was marked. An unmatched '[' or
        /// parenthesis ends the term just before itself. Without AllowMultipleTerms, the first
        /// operator or space marks the end but scanning goes on. With it, operators and spaces are
        /// passed over, so the term runs to the next bracket, parenthesis or the end of the text.
        /// Example: "ab cd" with cursor 1 and multiple terms off gives 2.
        /// </summary>
        private int GetTermEndingIndex()
        {
            bool partOfTerm = false;
            int end = CursorIndex;
            for (int i = end; i < StringValue.Length; i++)
            {
                if (AllowParenthesisAndBrackets && _stringValue[i] == '[')
                {
                    if (partOfTerm)
                    {
                        break;
                    }
                    else
                    {
                        end = i;
                        partOfTerm = true;
                        break;
                    }
                }
                else if (AllowParenthesisAndBrackets && _stringValue[i] == ']')
                {
                    end = i + 1;
                    partOfTerm = true;
                    break;
                }
                else if (AllowParenthesisAndBrackets && (_stringValue[i] == '(' || _stringValue[i] == ')'))
                {
                    if (partOfTerm)
                    {
                        break;
                    }
                    else
                    {
                        end = i;
                        partOfTerm = true;
                        break;
                    }
                }
                else if (ExpressionEvaluator.Operators.Contains(_stringValue[i].ToString()) && !partOfTerm)
                {
                    if (AllowMultipleTerms)
                    {
                        continue;
                    }
                    else
                    {
                        end = i;
                        partOfTerm = true;
                    }
                }

                if (_stringValue[i] == ' ' && !partOfTerm && !AllowMultipleTerms)
                {
                    end = i;
                    partOfTerm = true;
                }
            }

            if (!partOfTerm)
            {
                end = StringValue.Length;
            }

            return end;
        }

        /// <summary>
        /// Searches the rows currently in DropdownCollection, so with filtering on, the match comes
        /// from the filtered, sorted list. Both sides are lowercased, and a substring match is
        /// tried only when no prefix match exists.
        /// </summary>
        private void UpdateMatchedItem(string substring)
        {
            if (string.IsNullOrWhiteSpace(substring))
            {
                SelectedItem = null;
                return;
            }

            AutoCompleteDropdownItem<T> matchedItem = DropdownCollection.FirstOrDefault(item => !item.IsHeader && item.DisplayValue.ToLower().StartsWith(substring.ToLower())) as AutoCompleteDropdownItem<T>;

            if (AllowSubstringMatch && matchedItem == null)
            {
                matchedItem = DropdownCollection.FirstOrDefault(item => !item.IsHeader && item.DisplayValue.ToLower().Contains(substring.ToLower())) as AutoCompleteDropdownItem<T>;
            }

            // Clearing first forces a change notification even when the same item is matched
            // again, so listeners refresh on every match pass.
            SelectedItem = null;
            SelectedItem = matchedItem;
        }

        /// <summary>
        /// Length of the text up to and including the value most recently inserted by the add
        /// command.
        /// </summary>
        public int EndOfRecentlyAddedTermIndex { get; private set; }

        /// <summary>Returns true if the current term is a term that auto-complete should consider valid, and attempt to
        /// match to something in the drop-down list. This is false when the current term contains operators (such as "*" or
        /// ")"), or when it is a single literal term (such as a number). Intended use is to check if auto-completion should be
        /// attempted, because if it is performed when they might accept a raw number or parenthesis, it will actually disrupt their
        /// desired input. Additionally, if using this after text is deleted, the item will not be matched, as the AutoCompleteDropdown is
        /// designed to match what the user is in the process of entering. If they remove text, this means that the user is removing text.
        /// To prevent matching, set "IsMatchDisabledOnDeletion" to true.</summary>
        /// <param name="pOldExpression">The previous input string before the change of CursorIndex. Used to
        /// determine if text was added or deleted.</param>
        private bool IsCurrentTermValid(string pOldExpression)
        {
            //Set the cursor index based on where the new text was added from the last processed text (and return whether or not
            //we should continue processing more, as if the text is deleted and "IsMatchDisabledOnDeletion" is false, we want to
            //continue)
            if (!SetCursorIndexAndShouldTryMatching(pOldExpression))
            {
                return false;
            }

            // The term is cut out with the cursor just set, exactly as the StringValue setter does
            // afterwards.
            var startIndex = GetTermStartingIndex();
            var endIndex = GetTermEndingIndex();
            var term = StringValue.Substring(startIndex, endIndex - startIndex);

            // An empty term, such as when the cursor sits beside a delimiter, is never matched.
            if (term.Length == 0)
            {
                return false;
            }

            bool isNotValid = false;
            // These checks apply only with multiple terms on; otherwise any non-empty term is
            // valid. Example: a term of "12.5" parses as a double under the current culture and is
            // rejected, as is any term containing a parenthesis or an operator.
            if (AllowMultipleTerms)
            {
                isNotValid = term.Contains("(") || term.Contains(")");

                isNotValid |= term.Contains(" ") && !AllowParenthesisAndBrackets;

                foreach (var op in ExpressionEvaluator.Operators)
                {
                    isNotValid |= term.Contains(op);
                }

                double d = 0;
                isNotValid |= double.TryParse(term, out d);//Is the entire term a literal term?
            }

            return !isNotValid;
        }

        /// <summary>
        /// Derives CursorIndex from how the new text differs from the old. It returns false only
        /// when the text got shorter and IsMatchDisabledOnDeletion is set. It first finds the first
        /// difference from the front, then the longest common suffix, lining up the old text by the
        /// change in length.
        /// </summary>
        private bool SetCursorIndexAndShouldTryMatching(string pOldExpression)
        {
            int diffIndex = 0;
            //Find the first place where they are different
            while (diffIndex < pOldExpression.Length && diffIndex < StringValue.Length)
            {
                if (StringValue[diffIndex] != pOldExpression[diffIndex])
                {
                    break;
                }
                diffIndex++;
            }

            //This means that there was some sort of deletion.
            if (pOldExpression.Length > StringValue.Length)
            {
                CursorIndex = diffIndex;//Break early and set the cursor index
                if (IsMatchDisabledOnDeletion)
                {
                    return false;
                }
                //Continue processing if deletion doesn't disable auto-match
            }

            if (diffIndex == pOldExpression.Length && pOldExpression.Length == StringValue.Length)
            {
                CursorIndex = StringValue.Length;
            }

            // Suffix scan: i is the length difference, so new index k lines up with old index k -
            // i. Example: "abc" to "abXc" gives i of 1; the 'c' characters match but 'X' and 'b'
            // do not, so the cursor lands at 3, just after the inserted X. For "aa" to "aaa" the
            // scan runs out of old text and gives 1.
            int diffBackIndex = StringValue.Length;

            for (int i = StringValue.Length - pOldExpression.Length; (diffBackIndex - 1 >= 0) && (diffBackIndex - i - 1 >= 0); diffBackIndex--)
            {
                if (StringValue[diffBackIndex - 1] != pOldExpression[diffBackIndex - i - 1])
                {
                    break;
                }
            }

            CursorIndex = diffBackIndex;

            return true;
        }

        /// <summary>
        /// Rebuilds the visible rows from the master list: prefix matches first, then substring
        /// matches if AllowSubstringMatch is on. Every prefix match also contains the term, so the
        /// hash set keeps each item once.
        /// </summary>
        private void HideNonMatchingItems(string substring)
        {
            DropdownCollection.Clear();

            var matchingItems = _allItems.Where(item => !item.IsHeader && item.DisplayValue.ToLower().StartsWith(substring.ToLower()));

            if (AllowSubstringMatch)
            {
                matchingItems = matchingItems.Concat(_allItems.Where(item => !item.IsHeader && item.DisplayValue.ToLower().Contains(substring.ToLower())));
            }

            var hashSet = new HashSet<IAutoCompleteDropdownItem>();
            foreach (var item in matchingItems)
            {
                if (hashSet.Add(item))
                {
                    DropdownCollection.Add(item);
                }
            }
        }

        private IBBCommand _addTermToExpressionCommand;

        /// <summary>
        /// Created once on first read and always executable; the other two command properties
        /// follow the same pattern.
        /// </summary>
        public IBBCommand AddTermToExpressionCommand
        {
            get { return _addTermToExpressionCommand ?? (_addTermToExpressionCommand = new RelayCommand<object>(OnAddTermToExpressionCommand, arg => true)); }
        }

        private IBBCommand _moveSelectedToNextItemCommand;

        public IBBCommand MoveSelectedToNextItemCommand
        {
            get { return _moveSelectedToNextItemCommand ?? (_moveSelectedToNextItemCommand = new RelayCommand<object>(MoveSelectedToNextItem, arg => true)); }
        }

        private IBBCommand _moveSelectedToPreviousItemCommand;

        public IBBCommand MoveSelectedToPreviousItemCommand
        {
            get { return _moveSelectedToPreviousItemCommand ?? (_moveSelectedToPreviousItemCommand = new RelayCommand<object>(MoveSelectedToPreviousItem, arg => true)); }
        }

        /// <summary>
        /// Replaces the term around CursorIndex with the selected item's text. With multiple terms
        /// on, values containing a space or an operator are wrapped in square brackets so later
        /// scans treat them as one term. With brackets allowed, an opening '[' just before the term
        /// is replaced as well. Example: "x ab" with cursor 4, multiple terms on and "abc def"
        /// selected becomes "x [abc def]", with EndOfRecentlyAddedTermIndex 11.
        /// </summary>
        private void OnAddTermToExpressionCommand(object arg)
        {
            if (SelectedItem == null) { return; }

            bool containsMultipleTerms = SelectedItem.DisplayValue.Contains(" ");
            foreach (var op in ExpressionEvaluator.Operators)
            {
                containsMultipleTerms |= SelectedItem.DisplayValue.Contains(op);
            }

            //If the selected value has spaces, and we need to avoid that space counting as separation for the next term, append brackets
            string newStringValue = "";
            if (containsMultipleTerms && AllowMultipleTerms)
            {
                newStringValue += "[";
            }

            newStringValue += SelectedItem.DisplayValue;

            if (containsMultipleTerms && AllowMultipleTerms)
            {
                newStringValue += "]";
            }

            //If the term is enclosed within brackets, add those in as well
            var startingIndex = GetTermStartingIndex();
            if (AllowParenthesisAndBrackets && startingIndex - 1 >= 0 && StringValue[startingIndex - 1] == '[')
            {
                startingIndex--;
            }

            var front = StringValue.Substring(0, startingIndex);

            var endingIndex = GetTermEndingIndex();
            // With brackets allowed, a ']' one character past the term end is also left out of the
            // kept tail.
            if (AllowParenthesisAndBrackets && endingIndex + 1 < StringValue.Length && StringValue[endingIndex + 1] == ']')
            {
                endingIndex++;
            }

            var back = StringValue.Substring(endingIndex);

            // Assigning StringValue runs the full matching pass on the new text before the end
            // index below is recorded.
            StringValue = front + newStringValue + back;
            EndOfRecentlyAddedTermIndex = (front + newStringValue).Length;
        }

        private enum DropdownMoveDirection
        {
            Up = 0, Down = 1
        }

        private void MoveSelectedToNextItem(object arg)
        {
            MoveToNextItemInList(DropdownMoveDirection.Down);
        }

        private void MoveSelectedToPreviousItem(object arg)
        {
            MoveToNextItemInList(DropdownMoveDirection.Up);
        }

        /// <summary>
        /// Moves SelectedItem to the nearest AutoCompleteDropdownItem&lt;T&gt; entry above or below
        /// it in DropdownCollection, without wrapping; at either end the selection stays. With
        /// nothing selected, the first such entry is chosen in either direction. If the selection
        /// is not in the visible list, IndexOf gives -1, so Down picks the first entry and Up finds
        /// none.
        /// </summary>
        private void MoveToNextItemInList(DropdownMoveDirection pDirection)
        {
            AutoCompleteDropdownItem<T> nextItem = null;

            if (this.SelectedItem != null)
            {
                var index = this.DropdownCollection.IndexOf(this.SelectedItem);
                switch (pDirection)
                {
                    case DropdownMoveDirection.Up:
                        nextItem = this.DropdownCollection.Take(index).LastOrDefault(x => (x is AutoCompleteDropdownItem<T>)) as AutoCompleteDropdownItem<T>;
                        break;

                    case DropdownMoveDirection.Down:
                        nextItem = this.DropdownCollection.Skip(index + 1).FirstOrDefault(x => (x is AutoCompleteDropdownItem<T>)) as AutoCompleteDropdownItem<T>;
                        break;
                }
            }
            else
            {
                nextItem = this.DropdownCollection.FirstOrDefault(x => (x is AutoCompleteDropdownItem<T>)) as AutoCompleteDropdownItem<T>;
            }
            if (nextItem != null)
            {
                this.SelectedItem = nextItem;
            }
        }
    }
}
