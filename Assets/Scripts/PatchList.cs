using UnityEngine;

/// <summary>
/// The server list panel (StateLogin.PanelPatchList): one row per server of the list (Patch0,
/// Patch1...) with the server's name; a row's click makes that server the one the game connects
/// to, shows its name on the login screen and closes the panel.
/// </summary>
public class PatchList : MonoBehaviour
{
	void Start ()
	{
		for (int i = 0; i < UserMgr.getInstance.PatchCount; i++) {
			GameObject row = new GameObject ("Patch" + i);
			row.transform.parent = transform;
			row.AddComponent<BoxCollider> ();
			row.AddComponent<UILabel> ().text = UserMgr.getInstance.ReadPatchInfo (i).name;
			UIButtonMessage click = row.AddComponent<UIButtonMessage> ();
			click.target = gameObject;
			click.functionName = "OnPatch";
		}
	}

	void OnPatch (GameObject row)
	{
		UserMgr.PatchInfo info = UserMgr.getInstance.ReadPatchInfo (int.Parse (row.name.Substring ("Patch".Length)));
		Msg.name = info.name;
		Msg.address = info.address;
		Msg.port = info.port [0];
		Msg.serverID = info.serverID;
		StateLogin.instance.web.text = Msg.name;
		gameObject.SetActive (false);
	}
}
