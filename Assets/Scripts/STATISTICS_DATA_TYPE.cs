/// <summary>
/// The minors of GameProtocol.GET_STATISTICS_DATA_REQ: what a statistics record counts.
/// </summary>
public enum STATISTICS_DATA_TYPE
{
	STATISTICS_DATA_TYPE_RECHARGE_REQ = 0,
	STATISTICS_DATA_TYPE_RECHARGE_REQ_SUM = 2,
}
