/*
 * Keeps the talent points of the current plane in a private points array, loaded from saved data
 * whenever the panel is enabled and written back only when the save question is answered yes.
 * RemainPoint works out the free points from the saved remainder minus each unsaved increase, so
 * clicks never touch PlayerData. Ask stores which question is open in askType, and AskYes acts on
 * it. Leaving by Back or Escape keeps nothing, since the next OnEnable reloads the saved values.
 */
using UnityEngine;

/// <summary>
/// The talent screen of PlayerData.Instance.curPlane, opened from a storage cabinet: one GeniusTree
/// per plane. Clicked points are kept here until saved; a point goes in when one remains, the talent
/// is below 5 and every prerequisite in preGenius holds a point. Save, reset (100 gems) and full
/// level (a billing order) each ask first on askPanel.
/// </summary>
public class GeniusController : MonoBehaviour {

	public static GeniusController Instance;

	public GameObject panel_genius;
	public GameObject panel_storage;
	public GameObject storage2;
	public GameObject panel_dialog;

	public GeniusTree[] trees;

	public UILabel planeLabel;
	public UILabel levelLabel;
	public UILabel remainLabel;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UISprite selectSprite;

	public GameObject askPanel;
	public UILabel askLabel;
	public UILabel tipLabel;

	public BillingResult billing;

	private string[][] geniusNames = {
		GeniusDescription.geniusName1, GeniusDescription.geniusName2, GeniusDescription.geniusName3,
		GeniusDescription.geniusName4, GeniusDescription.geniusName5, GeniusDescription.geniusName6
	};
	private string[][] geniusTexts = {
		GeniusDescription.genius1, GeniusDescription.genius2, GeniusDescription.genius3,
		GeniusDescription.genius4, GeniusDescription.genius5, GeniusDescription.genius6
	};

	private const int maxPoint = 5;
	private const int resetPrice = 100;

	//点数，保存前只在这里
	private int[] points = new int[14];
	private GeniusTree tree;
	//0 保存 1 重置 2 满级
	private int askType;

	void Awake(){
		Instance = this;
	}

	void OnDestroy(){
		Instance = null;
	}

	void OnEnable(){
		int plane = PlayerData.Instance.curPlane;
		for(int i = 0; i < trees.Length; i++){
			trees[i].gameObject.SetActive(i == plane);
		}
		// Every later method indexes this tree by talent, so the loop above shows only this one.
		tree = trees[plane];
		planeLabel.text = GeniusDescription.planeNames[plane];
		levelLabel.text = "Lv" + PlayerData.Instance.GetLevel();
		nameLabel.text = string.Empty;
		descriptionLabel.text = string.Empty;
		tipLabel.text = string.Empty;
		selectSprite.gameObject.SetActive(false);
		askPanel.SetActive(false);
		// Must come after tree is set, because it redraws that tree's nodes.
		LoadPoints();

		// Tutorial: the talent dialog, then saving moves dialogNo to 9.
		if(PlayerData.guideNo < 4 && PlayerData.Instance.dialogNo == 8){
			panel_dialog.SetActive(true);
			panel_dialog.GetComponent<DialogController>().Play();
		}
	}

	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			Back();
		}
	}

	void LoadPoints(){
		for(int i = 0; i < points.Length; i++){
			points[i] = PlayerData.Instance.GetUseGenius(i);
		}
		for(int i = 0; i < tree.allGenius.Length; i++){
			tree.allGenius[i].UpdatePoint(points[i]);
		}
		remainLabel.text = RemainPoint().ToString();
	}

	/// <summary>
	/// Example: 3 saved free points, and a talent saved at 1 clicked up to 3, gives 3 - (3 - 1) =
	/// 1.
	/// </summary>
	int RemainPoint(){
		int remain = PlayerData.Instance.GetRemainGenius();
		for(int i = 0; i < points.Length; i++){
			remain -= points[i] - PlayerData.Instance.GetUseGenius(i);
		}
		return remain;
	}

	bool CanAdd(int index){
		if(RemainPoint() <= 0 || points[index] >= maxPoint){
			return false;
		}
		// The entry is a comma list of talent indexes, and a negative index means no prerequisite.
		// "-1" always passes, while "2,5" needs points in both talents 2 and 5, counting unsaved
		// ones.
		string[] pres = PlayerData.Instance.preGenius[PlayerData.Instance.curPlane, index].Split(',');
		for(int i = 0; i < pres.Length; i++){
			int pre = int.Parse(pres[i]);
			if(pre >= 0 && points[pre] == 0){
				return false;
			}
		}
		return true;
	}

	public void ClickGenius(int index, Transform point){
		int plane = PlayerData.Instance.curPlane;
		selectSprite.gameObject.SetActive(true);
		selectSprite.transform.position = point.position;
		tipLabel.text = string.Empty;
		// The talent is selected and described even when no point can go in.
		if(CanAdd(index)){
			points[index]++;
			tree.allGenius[index].UpdatePoint(points[index]);
			remainLabel.text = RemainPoint().ToString();
		}
		nameLabel.text = geniusNames[plane][index];
		// Shows the pending level, and level 1 for a talent with no points yet.
		descriptionLabel.text = geniusTexts[plane][index].Replace("LVcur", "LV" + Mathf.Max(1, points[index]));
	}

	void Ask(int type, string text){
		askType = type;
		// Puts the current plane's name where the question text says "Name".
		askLabel.text = text.Replace("Name", GeniusDescription.planeNames[PlayerData.Instance.curPlane]);
		askPanel.SetActive(true);
	}

	public void Save(){
		Ask(0, GeniusDescription.saveAsk);
	}

	public void ResetGenius(){
		Ask(1, GeniusDescription.ResetGenius);
	}

	public void MaxLv(){
		Ask(2, GeniusDescription.MaxLv);
	}

	public void AskYes(){
		askPanel.SetActive(false);
		switch(askType){
		case 0:
			// Only the talents of the shown tree are written back.
			for(int i = 0; i < tree.allGenius.Length; i++){
				PlayerData.Instance.SetUseGenius(i, points[i]);
			}
			if(PlayerData.guideNo < 4 && PlayerData.Instance.dialogNo == 8){
				PlayerData.Instance.dialogNo = 9;
			}
			break;
		case 1:
			if(PlayerData.gem < resetPrice){
				tipLabel.text = "舰长，您的宝石不足啦~";
				// The ask panel is already closed, and the pending points stay as they were.
				return;
			}
			PlayerData.gem -= resetPrice;
			PlayerData.Instance.ResetUseGenius();
			// The reset clears the saved points, so reloading also drops any unsaved clicks.
			LoadPoints();
			break;
		case 2:
			billing.payCode = "PAYCODE_PLACEHOLDER_13";
			billing.SendOrder();
			break;
		}
	}

	public void AskNo(){
		askPanel.SetActive(false);
	}

	//回到仓库，未保存的点数不要
	public void Back(){
		panel_genius.SetActive(false);
		panel_storage.SetActive(true);
		storage2.SetActive(true);
	}
}
