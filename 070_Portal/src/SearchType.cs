/// <summary>
/// Whether a list's search panel is on, as its header keeps it in the session (0 off, 1 on).
/// </summary>
public enum SearchType
{
    e_NotActive = 0,
    e_Active = 1
}
