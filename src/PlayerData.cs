/*
 * Lazily created singleton holding player progress, stored through PlayerPrefs. Per-plane levels,
 * exps and spent genius are loaded once in Init, and each setter writes both the array and
 * PlayerPrefs; all of them are indexed by curPlane, so curPlane must be set first. Static gem,
 * money, guideNo and guideFinish read PlayerPrefs on first access and write only when the value
 * changes. Battle results are saved as escaped comma-joined strings under numbered keys, with the
 * rank patched in later by SaveBattle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class PlayerData {
	/// <summary>
	/// Current Unity activity, fetched once through UnityPlayer.currentActivity and reused by every
	/// Android-bound member.
	/// </summary>
	private AndroidJavaObject jo;
	static PlayerData _instance;
	
	public static int spendMoney;
	public static int spendGem;
	
	public int dialogNo;
	public List<string[]> allDialogStrings;
	
	public static string[] planeNames = new string[]{"风翼","光翼","剑翼","星翼","花翼","幽翼"};

	public int GameMode;
	public int difficulty;
	public int curPlane;
	
	/// <summary>
	/// Size of the per-plane arrays; ResetCanGameCount and ResetAllPlaneLevel loop to 6 directly,
	/// which matches this value.
	/// </summary>
	public int planeNum = 6;
	private	int[] levels;
	public int[] maxExps;
	/// <summary>
	/// Six rows by fourteen columns, one row per plane and one column per use_genius slot. Each
	/// entry is a string of comma-separated indices or "-1".
	/// </summary>
	public string[,] preGenius;
	private int[] curExps;
	private List<int[]> useGenius;
	public List<int> useDaoju;
	
	private string battleResultStr;
	
	/// <summary>
	/// Cached under "Product". Only a read that finds the key empty calls the Java getProduct
	/// method and then stores the result. onlyID below follows the same pattern with "onlyid".
	/// </summary>
	public string productName{
		get{
			string productName = PlayerPrefs.GetString("Product",string.Empty);
			if(productName.Equals(string.Empty)){
				Debug.Log("This is not editor");
				Debug.Log("android platform");
				if(jo == null){
					AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				productName = jo.Call<string>("getProduct");
				PlayerPrefs.SetString("Product", productName);
			}else{
				Debug.Log("first get productName not null");
			}
			return productName;
		}
	}
	
	public string onlyID{
		get{
			string id = PlayerPrefs.GetString("onlyid",string.Empty);
			if(id.Equals(string.Empty)){
				Debug.Log("This is not editor");
				Debug.Log("android platform");
				if(jo == null){
					AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				id = jo.Call<string>("getOnlyID");
				PlayerPrefs.SetString("onlyid", id);
			}else{
				Debug.Log("first get onlyID not null");
			}
			return id;
		}
	}
	
	/// <summary>
	/// Asks the activity's isNetConnected only when Unity reports NotReachable; any other
	/// reachability returns true at once.
	/// </summary>
	public bool networkReachable{
		get{
			if(Application.internetReachability != NetworkReachability.NotReachable){
				return true;
			}
			Debug.Log("android platform");
			if(jo == null){
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return jo.Call<bool>("isNetConnected");
		}
	}
	
	public void ShowToast(string str){
		Debug.Log("android platform");
		if(jo == null){
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		jo.Call("showToast",str);
	}
	
	/// <summary>
	/// Plane 0 always counts as owned. Other planes read 1 once SetPlane has run, and 0 before that
	/// or after ResetAllPlane.
	/// </summary>
	public int GetPlane(int planeNo){
		if(planeNo == 0){
			return 1;
		}
		return PlayerPrefs.GetInt("plane"+planeNo,0);
	}
	
	public void SetPlane(int planeNo){
		PlayerPrefs.SetInt("plane"+planeNo, 1);
	}
	
	public int GetCanBuyPlane(int planeNo){
		if(planeNo == 0){
			return 1;
		}
		return PlayerPrefs.GetInt("planecanbuy"+planeNo, 0);
	}
	
	public void SetCanBuyPlane(int planeNo){
		PlayerPrefs.SetInt("planecanbuy"+planeNo, 1);
	}
	
	public int GetCanGameCount(int planeNo){
		return PlayerPrefs.GetInt("planecangamecount"+planeNo, 0);
	}
	
	public void SetCanGameCount(int planeNo, int count){
		// Saved counts are capped at 10; there is no lower bound.
		if(count > 10){
			count = 10;
		}
		PlayerPrefs.SetInt("planecangamecount"+planeNo, count);
	}
	
	public void ResetCanGameCount(){
		for(int i=0;i<6;i++){
			PlayerPrefs.SetInt("planecangamecount"+i, 0);
		}
	}
	
	public int GetFRMCount(){
		return PlayerPrefs.GetInt("frmcount", 0);
	}
	
	public void SetFRMCount(int count){
		PlayerPrefs.SetInt("frmcount", count);
	}
	
	public int GetLevel(){
		return levels[curPlane];
	}
	
	public void SetLevel(int level){
		levels[curPlane] = level;
		PlayerPrefs.SetInt("level"+curPlane,level);
	}
	
	/// <summary>
	/// Clears level and all fourteen genius slots for six planes, in memory and in PlayerPrefs.
	/// Exps are left as they are, and curPlane goes back to 1.
	/// </summary>
	public void ResetAllPlaneLevel(){
		for(int i=0;i<6;i++){
			levels[i] = 0;
			PlayerPrefs.SetInt("level"+i,0);
			for(int j=0;j<useGenius[i].Length;j++){
				useGenius[i][j] = 0;
				PlayerPrefs.SetInt(i+"use_genius"+j, 0);
			}
		}
		curPlane = 1;
	}
	
	private void ResetAllPlane(){
		for(int i=1;i<6;i++){
			PlayerPrefs.SetInt("plane"+i, 0);
		}
	}
	
	public int GetCurExp(){
		return curExps[curPlane];
	}
	
	public void SetCurExp(int exp){
		curExps[curPlane] = exp;
		PlayerPrefs.SetInt("exp"+curPlane,exp);
	}
	
	public bool enableMusic{
		get{
			return PlayerPrefs.GetInt("enableMusic",1)==1;
		}
		set{
			PlayerPrefs.SetInt("enableMusic", value?1:0);
		}
	}
	
	public bool enableSound{
		get{
			return PlayerPrefs.GetInt("enableSound",1)==1;
		}
		set{
			PlayerPrefs.SetInt("enableSound", value?1:0);
		}
	}
	
	/// <summary>
	/// Free points are the level minus the sum of the current plane's slots; for example, level 6
	/// with slots 2 and 1 spent leaves 3.
	/// </summary>
	public int GetRemainGenius(){
		int level = levels[curPlane];
		int useCount = 0;
		for(int i=0;i<useGenius[curPlane].Length;i++){
			useCount += useGenius[curPlane][i];
		}
		return level - useCount;
	}
	
	public int GetUseGenius(int index){
		return useGenius[curPlane][index];
	}
	
	public void SetUseGenius(int index, int genius){
		useGenius[curPlane][index] = genius;
		PlayerPrefs.SetInt(curPlane+"use_genius"+index, genius);
	}
	
	public void ResetUseGenius(){
		for(int i=0;i<useGenius[curPlane].Length;i++){
			useGenius[curPlane][i] = 0;
			PlayerPrefs.SetInt(curPlane+"use_genius"+i, 0);
		}
	}
	
	/// <summary>
	/// Builds 13 comma-separated fields, with "@" at index 11 as a rank placeholder. The record is
	/// stored escaped under battleResult plus the current battleNo, which is then incremented. The
	/// raw string is kept in battleResultStr so that SaveBattle can patch it.
	/// </summary>
	public void SaveBattleResult(int planeType,string endTime,int score,int money,int gem,
		int killEnemy,int killTimeAverage,int beHitCount,string beHitMax,string totalTime,string lv5Time,int rank,
		string beKilledBy){
		int battleNo = PlayerPrefs.GetInt("battleNo",0);
		StringBuilder sb = new StringBuilder();
		sb.Append(planeType);
		sb.Append(",");
		sb.Append(endTime);
		sb.Append(",");
		sb.Append(score);
		sb.Append(",");
		sb.Append(money);
		sb.Append(",");
		sb.Append(gem);
		sb.Append(",");
		sb.Append(killEnemy);
		sb.Append(",");
		sb.Append(killTimeAverage);
		sb.Append(",");
		sb.Append(beHitCount);
		sb.Append(",");
		sb.Append(beHitMax);
		sb.Append(",");
		sb.Append(totalTime);
		sb.Append(",");
		sb.Append(lv5Time);
		sb.Append(",");
		sb.Append("@");
		sb.Append(",");
		sb.Append(beKilledBy);
		battleResultStr = sb.ToString();
		PlayerPrefs.SetString("battleResult"+battleNo,WWW.EscapeURL(sb.ToString()));
		PlayerPrefs.SetInt("battleNo",battleNo+1);
	}
	
	/// <summary>
	/// Replaces "@" with the socket's rank and rewrites the newest record (battleNo - 1). Because
	/// battleResultStr lives only in memory, this must follow SaveBattleResult within the same
	/// session.
	/// </summary>
	public void SaveBattle(){
		int battleNo = PlayerPrefs.GetInt("battleNo",0);
		battleResultStr = battleResultStr.Replace("@", FJSocket.Instance.myRank.ToString());
		PlayerPrefs.SetString("battleResult"+(battleNo-1),WWW.EscapeURL(battleResultStr));
	}

	/// <summary>
	/// Reads records 0..battleNo-1 and reverses the URL escaping; a missing key comes back empty.
	/// </summary>
	public List<string> GetBattleResult(){
		List<string> results = new List<string>();
		int battleNo = PlayerPrefs.GetInt("battleNo",0);
		for(int i=0;i<battleNo;i++){
			results.Add(WWW.UnEscapeURL(PlayerPrefs.GetString("battleResult"+i,string.Empty)));
		}
		return results;
	}
	
	public int GetResultCount(){
		return PlayerPrefs.GetInt("battleNo",0);
	}
	
	/// <summary>
	/// Only resets the counter; the old battleResult keys remain until later saves overwrite them.
	/// </summary>
	public void ResetResult(){
		PlayerPrefs.SetInt("battleNo",0);
	}
	
	/// <summary>
	/// Picks the smallest positive rank at field 11 and returns the score from field 2 of that
	/// record. Records that are short, or still hold "@", are skipped. For example, ranks 3, "@"
	/// and 1 give rank 1 with the third record's score; on a tie the first record is kept. With no
	/// ranked record it returns int.MaxValue and -1.
	/// </summary>
	public void GetTopRecord(out int rank, out int score){
		PlayerData playerData = PlayerData.Instance;
		List<string> results = playerData.GetBattleResult();
		List<string[]> resultList = new List<string[]>();
		for(int i=0;i<results.Count;i++){
			resultList.Add(results[i].Split(new char[]{','}));
		}
		int topScore = -1;
		int topRank = int.MaxValue;
		for(int i=0;i<results.Count;i++){
			int r;
			if(resultList[i].Length <= 11 || !int.TryParse(resultList[i][11], out r)){
				continue;
			}
			if(r > 0 && r < topRank){
				topScore = int.Parse(resultList[i][2]);
				topRank = r;
				Debug.Log("--------topScore="+topScore+",topRank="+topRank);
			}
		}
		rank = topRank;
		score = topScore;
	}

	/// <summary>
	/// Created and initialised on first access; after that, every caller shares the same instance.
	/// </summary>
	public static PlayerData Instance{
		get {
			if(_instance == null){
				_instance = new PlayerData();
				_instance.Init();
			}
			return _instance;
		}
	}
	
	static bool gemLoaded = false;
	static int mGem = 0;
	/// <summary>
	/// Setting a value marks it loaded, so later reads use the cached value without touching
	/// PlayerPrefs. money, guideNo and guideFinish work the same way.
	/// </summary>
	public static int gem{
		get{
			if(!gemLoaded){
				gemLoaded = true;				
				mGem = PlayerPrefs.GetInt("gem",0);
			}
			return mGem;
		}
		set{
			if(mGem != value){
				gemLoaded = true;
				mGem = value;
				PlayerPrefs.SetInt("gem",value);
			}
		}
	}
	
	static bool moneyLoaded = false;
	static int mMoney = 0;
	public static int money{
		get{
			if(!moneyLoaded){
				moneyLoaded = true;				
				mMoney = PlayerPrefs.GetInt("money",0);
			}
			return mMoney;
		}
		set{
			if(mMoney != value){
				moneyLoaded = true;
				mMoney = value;
				PlayerPrefs.SetInt("money",value);
			}
		}
	}
	
	static bool guideNoLoaded = false;
	static int mGuideNo = 0;
	public static int guideNo{
		get{
			if(!guideNoLoaded){
				guideNoLoaded = true;				
				mGuideNo = PlayerPrefs.GetInt("guide_no",0);
			}
			return mGuideNo;
		}
		set{
			if(mGuideNo != value){
				Debug.Log("set guideNo "+value);
				guideNoLoaded = true;
				mGuideNo = value;
				PlayerPrefs.SetInt("guide_no",value);
			}
		}
	}
	
	static bool guideFinishLoaded = false;
	static int mGuideFinish = 0;
	public static int guideFinish{
		get{
			if(!guideFinishLoaded){
				guideFinishLoaded = true;				
				mGuideFinish = PlayerPrefs.GetInt("guide_finish",0);
			}
			return mGuideFinish;
		}
		set{
			if(mGuideFinish != value){
				guideFinishLoaded = true;
				mGuideFinish = value;
				PlayerPrefs.SetInt("guide_finish",value);
			}
		}
	}
	
	/// <summary>
	/// For each of planeNum planes, reads level, exp and fourteen genius slots from PlayerPrefs
	/// into the in-memory arrays. maxExps holds 21 rising values.
	/// </summary>
	private void Init(){
		levels = new int[planeNum];
		curExps = new int[planeNum];
		useGenius = new List<int[]>();
		useDaoju = new List<int>();
		for(int i=0;i<planeNum;i++){
			levels[i] = PlayerPrefs.GetInt("level"+i,0);
			curExps[i] = PlayerPrefs.GetInt("exp"+i,0);
			int[] ugs = new int[14];
			for(int j=0;j<ugs.Length;j++){
				ugs[j] = PlayerPrefs.GetInt(i+"use_genius"+j,0);
			}
			useGenius.Add(ugs);
		}
		
		maxExps = new int[]{
			70200,
			121600,
			175400,
			232800,
			295000,
			363200,
			438600,
			522400,
			615800,
			720000,
			836200,
			965600,
			1109400,
			1268800,
			1445000,
			1639200,
			1852600,
			2086400,
			2341800,
			2620000,
			2922200};
		
		preGenius = new string[,]{
			{"-1",	"-1",	"0",	"1",	"1",	"2",	"2",	"3,4",	"5",	"6",	"7",	"8",	"9,10",	"10"},
			{"-1",	"-1",	"0",	"0",	"1",	"2",	"3",	"4",	"5",	"6",	"6,7",	"8,9",	"9",	"10"},
			{"-1",	"-1",	"0",	"0",	"1",	"2",	"3",	"4",	"5",	"5,6",	"7",	"8,9",	"9",	"9,10"},
			{"-1",	"-1",	"0",	"1",	"1",	"2",	"3",	"4",	"5,6",	"6",	"6,7",	"8",	"9",	"10"},
			{"-1",	"-1",	"0",	"1",	"1",	"2",	"3",	"4",	"5,6",	"6",	"6,7",	"8",	"9",	"10"},
			{"-1",	"0",	"0",	"1",	"1",	"2",	"3",	"4",	"5",	"6",	"7,8",	"8",	"-1",	"-1"},
		};
		allDialogStrings = new List<string[]>();
		allDialogStrings.Add(DialogStrings.dialog1);
		allDialogStrings.Add(DialogStrings.dialog2);
		allDialogStrings.Add(DialogStrings.dialog3);
		allDialogStrings.Add(DialogStrings.dialog4);
		allDialogStrings.Add(DialogStrings.dialog5);
		allDialogStrings.Add(DialogStrings.dialog6);
		allDialogStrings.Add(DialogStrings.dialog7);
		allDialogStrings.Add(DialogStrings.dialog8);
		allDialogStrings.Add(DialogStrings.dialog9);
		allDialogStrings.Add(DialogStrings.dialog10);
		allDialogStrings.Add(DialogStrings.dialog11);
		allDialogStrings.Add(DialogStrings.dialog12);
		allDialogStrings.Add(DialogStrings.dialog13);
		// dialogNo is not saved; it is derived from guideNo, so a guide resumes at the start of
		// its stage: 0 → 0, 1 → 1, 2 → 6, 3 → 9. Above 3 it stays 0.
		if(PlayerData.guideNo == 0){
			dialogNo = 0;
		}else if(PlayerData.guideNo == 1){
			dialogNo = 1;
		}else if(PlayerData.guideNo == 2){			
			dialogNo = 6;
		}else if(PlayerData.guideNo == 3){			
			dialogNo = 9;
		}
		Debug.Log("PlayerData Init finish");
	}
}
