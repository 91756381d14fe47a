// (MSG.enum.cs: a file MSG.cs would clash with Msg.cs where file names ignore case)
/// <summary>
/// Majors of the profile's requests; a reply is its request's major + minor + 1.
/// </summary>
public enum MSG
{
	MSG_SERVER = 600,
	MSG_SOCIAL = 700,
	MSG_ROOM = 1100,
	MSG_FAMILY = 1300,
	MSG_OTHER = 2000,
}
