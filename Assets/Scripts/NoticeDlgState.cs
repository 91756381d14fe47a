/// <summary>
/// Which buttons the notice dialog shows.
/// </summary>
public enum NoticeDlgState
{
	STATE_OK_CANCEL,
	STATE_OK_ONLY
}
