/// <summary>
/// One row in a folder tree list: it wraps a ShellFolderNode with an indent depth and a checked
/// flag that starts cleared.
/// </summary>
class TreeLine
{
    private ShellFolderNode mItem;
    
    private int mIndent = 0;

    // current checked status
    private bool mChecked = false;

    public TreeLine(ShellFolderNode pTne, int pIndent)
    {
        this.mItem = pTne;
        mIndent = pIndent;
        mChecked = false;
    }

    public void SetIndentLevel(int pIndent)
    {
        mIndent = pIndent;
    }

    public bool IsMarked()
    {
        return mChecked;
    }

    public void SetMarked(bool pChecked)
    {
        mChecked = pChecked;
    }

    public string GetFullPath()
    {
        return mItem.FullPath;
    }

    public string GetNodeText()
    {
        return mItem.FolderPath();
    }

    public string GetIndentedText()
    {
        // Each indent level adds two spaces, so level 3 gives six leading spaces.
        return new string(' ', mIndent * 2) + mItem.Text;
    }

    public string GetText()
    {
        return mItem.Text;
    }

    public ShellFolderNode GetNode()
    {
        return mItem;
    }

	public override string ToString()
	{
        return mItem.FullPath + " - " + mItem.Text;
	}
}
