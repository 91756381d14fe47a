using UnityEngine;

public class TaskText : MonoBehaviour {
	
	public void Start ()
	{
		// 初始化WebPlayer资源打包路径
		Singleton<AssetManager<TextAsset>>.instance.folder = "Data";

		Singleton<AssetManager<TextAsset>>.instance.LoadAsset(this, "Task", OnTextLoadFinish, new object[] {});
	}
	
	private string str = string.Empty;
	
	void OnTextLoadFinish (TextAsset asset, params object[] args)
	{
		TextAsset t =  asset;
		
		str = t.text;
		
		importCSVStreamReader(str);
		
		t = null;

		Singleton<AssetManager<TextAsset>>.instance.Unload("Task", OnTextLoadFinish);
	}
	
	void OnGUI()
	{
	}
	
	void OnDestroy()
	{
		Singleton<AssetManager<TextAsset>>.instance.Unload("Task", OnTextLoadFinish);
	}
	
	public void importCSVStreamReader(string str)
	{
		if (str != string.Empty) 
		{
		    // Lines split on '\n' keep any '\r' in their last field; empty lines are dropped.
		    string[] messageByLine = str.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		
			// Row 0 is skipped as the header.
			for (int i = 0; i < messageByLine.Length; i++) 
			{
				string[] row = messageByLine[i].Split(',');
				// A comment row ("//" in its first cell) is skipped before its id is parsed.
				if (i > 0 && row[0].IndexOf("//") < 0) 
				{
					// int.Parse throws on a non-numeric first column, which stops the import at
					// that row.
					readLine(row, int.Parse(row[0]));
				}
			}
		}
	}
	
	void readLine(string[] discreteInfo, int index)
	{
        // Comment rows are skipped by the caller; if an id repeats, the first row wins.
        if (!TaskMgr.getInstance._discreteInfo.ContainsKey(index))
		{
			TaskMgr.getInstance._discreteInfo.Add(index, discreteInfo);
		}
	}
}
