namespace DradeZa.JavaScript
{
    /// <summary>
    /// The commit key value tells us why the field is being commited, by mouse click, tab out, key pressed...
    /// </summary>
    public enum CommitKeyEnu
    {
        /// <summary>
        /// The later members follow implicitly: CommittedMouse is 1, CommittedEnter is 2 and
        /// CommittedTab is 3.
        /// </summary>
        NotCommitted = 0,
        CommittedMouse,
        CommittedEnter,
        CommittedTab,
        SpellCheck
    }
}
