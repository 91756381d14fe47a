/*
 * Keeps the announcement entries shown to the player and loads an atlas for each one from locally
 * stored asset bundles. Assigning streamReader parses the table and keeps the rows marked shown
 * under slots 0 to n-1. It then starts a coroutine on StateUpdate that loads one slot at a time,
 * advances _curLoadPicIndex, and sets isLoadFinish at the end. loadPass tags each round, so a
 * coroutine from an earlier assignment stops after its download instead of writing into the new
 * entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

#pragma warning disable 0219

public class AnnounceManager : StateManager<AnnounceManager>, ICollectionSingleton {
	private Dictionary<Int32, AnnounceDetail> _AnnounceInfo = new Dictionary<Int32, AnnounceDetail>();

	public Int32 AnnounceIndex;
	public string picName;
	public Int32 GoToState;
	public Int32 order;
	public bool Show;
	public bool isLoadFromLocal;

	/// <summary>
	/// 添加雨林公告的信息.
	/// </summary>
	/// <param name="bySlot"> 下标.</param>
	public void AddChannelInfo(Int32 bySlot, Int32 AnnounceIndex,string picName,Int32 GoToState,Int32 order,bool Show) {
		// Creates the slot on first use; otherwise it overwrites all five values of the existing
		// entry.
		if(!_AnnounceInfo.ContainsKey(bySlot)) {
			_AnnounceInfo[bySlot] = new AnnounceDetail();
		}
		_AnnounceInfo[bySlot].AnnounceIndex = AnnounceIndex;
		_AnnounceInfo[bySlot].picName = picName;
		_AnnounceInfo[bySlot].GoToState = GoToState;
		_AnnounceInfo[bySlot].order = order;
		_AnnounceInfo[bySlot].Show = Show;
	}
	
	public void clear() {
		_AnnounceInfo.Clear();
	}
	
	/// <summary>
	/// 公告详情相关内容.
	/// </summary>
	/// <param name="bySlot">针对每一个.</param>
	public AnnounceDetail this[Int32 bySlot] {
		get { return _AnnounceInfo.ContainsKey(bySlot) ? _AnnounceInfo[bySlot] : null; }
	}

	public class AnnounceDetail {
		public Int32 AnnounceIndex;
		public string picName;
		public Int32 GoToState;
		public Int32 order;
		public bool Show;
		
		public string mine;
		
		private UIAtlas _atlas;
		
		public UIAtlas atlas {
			get { return _atlas; }
			set {_atlas = value;}
		}
	}
	
	public List<Int32> slots {
			get { return new List<Int32>(_AnnounceInfo.Keys); }
	}
	
	/// <summary>
	/// 获取从CMS的数据.
	/// </summary>
	public String streamReader {
		set {
			Dictionary<Int32, AnnounceDetail> shown = new Dictionary<Int32, AnnounceDetail>();
			string[] AnnounceArray = value.Split('\n');
			string[] param = value.Split('\n');
			int indexParam = 0;//AnnounceIndex数组对应的下标
			int picNameParam = 1;//picname数组对应的下标
			int gotoStateParam = 2;
			int orderParam = 3;
			int showParam = 4;
			string[] picNameArray = new string[AnnounceArray.Length - 1];
			
			int slot = 0;
			// Row 0 is a header and reading stops at the first empty line; each row needs at least
			// five comma-separated columns with integers in columns 0, 2 and 4, or the indexing
			// and Parse calls throw.
			for(int i = 1; i != AnnounceArray.Length; i++) {
				if(AnnounceArray[i] == null || AnnounceArray[i] == string.Empty) { break; }
				
				AnnounceDetail item = new AnnounceDetail();

				param = AnnounceArray[i].Split(',');//每行数据都存放在数组param中
				item.AnnounceIndex = Int32.Parse(param[indexParam]);//将该行里的公告编号 存放到AnnounceDetail的AnnounceIndex变量中
				item.picName = param[picNameParam];//将该行的公告资源名称 存放到AnnounceDetail的picName变量中
				picNameArray[i - 1] = item.picName;
				
				item.GoToState = Int32.Parse(param[gotoStateParam]);//将该行的公告跳转的state 存放到AnnounceDetail的GoToState变量中
				// The order column is not read; each entry gets a random order from 0 to 99.
				item.order = UnityEngine.Random.Range(0,100);//随机排序
				item.Show = Int32.Parse(param[showParam]) == 1;
				item.mine = "lalala";

				if(item.Show == true) {
					// Hidden rows take no slot, so shown rows get consecutive keys: rows shown,
					// hidden, shown become slots 0 and 1.
					shown[slot++] = item;
				}
			}
			

				List<KeyValuePair<int, AnnounceDetail>> sortedData = new List<KeyValuePair<int, AnnounceDetail>>(shown);
				// Each pair keeps its slot key through the sort, so a lookup by slot returns the
				// same entry; only the insertion order follows the random order.
				sortedData.Sort((KeyValuePair<int, AnnounceDetail> s1, KeyValuePair<int, AnnounceDetail> s2) => s1.Value.order.CompareTo(s2.Value.order));
				_AnnounceInfo.Clear();
				foreach(var item in sortedData) {
					_AnnounceInfo.Add(item.Key, item.Value);
				}
				// 新数据从槽位0重新加载，仍在加载的旧一轮到此为止
				_curLoadPicIndex = 0;
				isLoadFinish = false;
				loadPass++;
			
				StateUpdate.instance.StartCoroutine(loadBundleAnnouncePic());
		}
	}	
	
	
	/// <summary>
	/// 公告数量.
	/// </summary>
	public Int32 AnnounceCount {
		get { return _AnnounceInfo.Count; }
	}

    public UnityEngine.WWW wwwInfo;
    public bool isLoadFinish = false;
    public int _curLoadPicIndex = 0;
    private int loadPass = 0;
	/// <summary>
	/// 通过WWW下载公告.
	/// </summary>
    private IEnumerator loadBundleAnnouncePic() {
        string url = null;
        string path = null;
        bool isInterNet = false;
        int pass = loadPass;
        if (_curLoadPicIndex >= _AnnounceInfo.Count) { isLoadFinish = true; yield break; } // 没有可显示的公告时不读槽位0
        if (!System.IO.Directory.Exists(UnityEngine.Application.persistentDataPath + "/AnnounceUnity")) {
			System.IO.Directory.CreateDirectory(UnityEngine.Application.persistentDataPath + "/AnnounceUnity");
		}
        // The bundle is read from AnnounceUnity/<picName>.unity3d under persistentDataPath, a
        // folder created above when it is missing.
        url = "file:///" + UnityEngine.Application.persistentDataPath + "/AnnounceUnity/" + _AnnounceInfo[_curLoadPicIndex].picName + ".unity3d";//从已经下载存储的地方找
		path = UnityEngine.Application.persistentDataPath + "/AnnounceUnity/" + _AnnounceInfo[_curLoadPicIndex].picName;//下载并本机存储

		using(UnityEngine.WWW www = new UnityEngine.WWW(url)) {
            wwwInfo = www;
			yield return www;
			
			if(pass != loadPass) { yield break; } // 数据已重新赋值，由新一轮加载
			wwwInfo = null;
			
			if(www.error == null) {
				if(isInterNet) {
					if(System.IO.File.Exists(path)) {
						System.IO.File.Delete(path);
					}
					if(!System.IO.File.Exists(path)) {
						System.IO.File.WriteAllBytes(path + ".unity3d", www.bytes);
					}
				}

				// The atlas inside the bundle is looked up by the same picName as the bundle file.
				UnityEngine.AssetBundleRequest request = www.assetBundle.LoadAsync(_AnnounceInfo[_curLoadPicIndex].picName, typeof(UIAtlas));
				_AnnounceInfo[_curLoadPicIndex].atlas = request.asset as UIAtlas;
				www.assetBundle.Unload(false); // 图集已取出，释放包，下次可再加载
			}
			else {
				LoadFileError();
			}

			// Slots load strictly in sequence: each coroutine starts the next only after its own
			// download, whether that download succeeded or failed.
			_curLoadPicIndex++;
			if(_curLoadPicIndex >= _AnnounceInfo.Count) {
				isLoadFinish = true;
			}
			else {
                StateUpdate.instance.StartCoroutine(loadBundleAnnouncePic());
			}
		}
	}
	
	public string GetCurLoadPicName() {
		// Valid only while _curLoadPicIndex names an existing slot; once loading has passed the
		// last slot, the lookup throws.
		return _AnnounceInfo[_curLoadPicIndex].picName;
	}
	
	public bool isLoadDownFinish() {
		// Once every slot is done, this resets to slot 0, starts another loading round under the
		// same loadPass and reports true; before that it reports false.
		if(_curLoadPicIndex >= _AnnounceInfo.Count) {
			_curLoadPicIndex = 0;
            StateUpdate.instance.StartCoroutine(loadBundleAnnouncePic());
			return true;
		}
		return false;
	}
	
	private void LoadFileError() {

	}
}
