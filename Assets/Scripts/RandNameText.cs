/*
 * Loads the "Random_name" text asset from the "Data" folder, parses its comma-separated rows into
 * TaskMgr's _discreteRandName table, then asks the StateNewPlayer component on the same object to
 * pick a random player name. The callback parses, unloads the asset and only then calls
 * RandPlayerName, so the table is filled before any name is drawn.
 */
using UnityEngine;

public class RandNameText : MonoBehaviour {

	private string str = string.Empty;
	public void Start(){

		Singleton<AssetManager<TextAsset>>.instance.folder = "Data";
		Singleton<AssetManager<TextAsset>>.instance.LoadAsset(this, "Random_name", OnTextLoadFinish);
		
		}

	void OnTextLoadFinish(TextAsset asset, params object[] args)
	{
		
		TextAsset textAsset = asset;	
		str = textAsset.text;
		importCSVStreamReader(str);
		textAsset = null;


		// Unloading here and again in OnDestroy is harmless, as the existing comment says.
		Singleton<AssetManager<TextAsset>>.instance.Unload("Random_name", OnTextLoadFinish);

		//随机名字
		gameObject.GetComponent<StateNewPlayer>().RandPlayerName();
	}
	void OnGUI()
	{
			

		
	}
	void OnDestroy()
	{
		//前面已经调用，这里多清理没有关系
	
		Singleton<AssetManager<TextAsset>>.instance.Unload(

			"Random_name"
			
			, OnTextLoadFinish);
	}



    public void importCSVStreamReader(string str)
    {

        if (str != string.Empty)
        {
            // Example: "h1\nh2\n5,Ann\n" splits to four parts; the loop stops before the trailing
            // empty part and skips the two header lines, so only key 5 is stored.
            string[] discreteLines = str.Split('\n');
           
            for (int i = 0; i < discreteLines.Length - 1; i++)
            {

                if (i > 1)
                {
                    string[] discreteInfo = discreteLines[i].Trim().Split(',');
                    // The key is parsed before readLine's "//" check, so every row from the third
                    // on needs an integer first field.
                    int index = int.Parse(discreteLines[i].Split(',')[0]);
                    readLine(discreteInfo, index);
                }
               
              
            }

        }
    }
    private void readLine(string[] discreteInfo, int index)
    {
        // Rows whose first field holds "//" are skipped, and a repeated key keeps its first row.
        if (discreteInfo[0].IndexOf("//") < 0)
        {
            if (!TaskMgr.getInstance._discreteRandName.ContainsKey(index))
            {
               
                TaskMgr.getInstance._discreteRandName.Add(index, discreteInfo);
            }
        }
    }
}
