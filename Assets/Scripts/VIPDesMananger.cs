/// <summary>
/// Which VIP tier's description shows: VIPType is the tier (0-3, 4 for the UC tab), VIPOldType the
/// tier to go back to when the UC tab closes.
/// </summary>
public class VIPDesMananger
{
	public int VIPType;
	public int VIPOldType;
}
