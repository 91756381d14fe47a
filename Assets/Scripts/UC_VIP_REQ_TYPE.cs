/// <summary>
/// The minors of GameProtocol.CG_VIP_UC_REQ (0 asks for the VIP info): the UC VIP gift claims.
/// </summary>
public enum UC_VIP_REQ_TYPE
{
	UC_VIP_REQ_TYPE_SPECIFIC_REWARD = 2,
	UC_VIP_REQ_TYPE_FIRST_PAY = 4,
}
