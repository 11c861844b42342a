namespace Mirilix.Windows.Tabs.Markup
{
	/// <summary>
	/// The kind of list a markup filter state belongs to.
	/// </summary>
	public enum MarkupTabType
	{
		Standard
	}
}
