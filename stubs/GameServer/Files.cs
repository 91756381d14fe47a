// Stand-in game server, file part: the file server of photos, voice signs and head pictures. An
// HTTP POST stores its body under the path (each player's files under /SocialDir/<user id>/), a GET
// of that path serves it back (a stored album photo or voice sign is told to its player, see
// Profile.cs); head pictures are under /HeadIcon/.
using System.Collections.Generic;

public partial class GameServer
{
	public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]> ();

	void ServeFiles ()
	{
		HttpHandler file = (path, query, body) => {
			if (body.Length > 0) {
				files [path] = body;
				Uploaded (path, body);
				return new byte[0];
			}
			byte[] found;
			return files.TryGetValue (path, out found) ? found : null;
		};
		OnHttp ("/SocialDir/", file);
		OnHttp ("/HeadIcon/", file);
	}
}
