/// <summary>
/// The minors of GameProtocol.CG_PACKAGE: the payment requests.
/// </summary>
public enum PACKAGE_TYPE
{
	PACKAGE_TYPE_REFRESH_TOKEN_REQ = 0,
	PACKAGE_TYPE_XG_APP_STORE_PAY_REQ = 2,
	PACKAGE_TYPE_XG_PAY_ORDER_CHECK_REQ = 4,
}
