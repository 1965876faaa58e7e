using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The battle-history chart of the analyze panel: one ScorePoint per saved battle of the chosen
/// plane (all planes first, then planes 1..6), left to right by order and up by score; a click on a
/// point shows that battle's record, and the best ranked record is shown beside the chart.
/// </summary>
public class DrawMap : MonoBehaviour {

	public static DrawMap Instance;

	/// <summary>
	/// Inactive template of a point; its parent is the chart, whose origin is the lower left corner.
	/// </summary>
	public ScorePoint pointTemplate;
	public float chartWidth = 600;
	public float chartHeight = 300;

	public UILabel topRankLabel;
	public UILabel topScoreLabel;

	public GameObject recordPanel;
	public UISprite planeSprite;
	public UILabel endTimeLabel;
	public UILabel scoreLabel;
	public UILabel moneyLabel;
	public UILabel gemLabel;
	public UILabel killEnemyLabel;
	public UILabel killTimeLabel;
	public UILabel beHitCountLabel;
	public UISprite beHitMaxSprite;
	public UILabel totalTimeLabel;
	public UILabel lv5TimeLabel;
	public UILabel rankLabel;
	public UISprite beKilledSprite;

	//战绩，下标同GetBattleResult，坏的记录为null
	private List<string[]> records = new List<string[]>();
	private List<ScorePoint> points = new List<ScorePoint>();
	//0 全部战机，1..6 战机0..5
	private int planeFilter;

	private int _clickPointIndex = -1;
	public int clickPointIndex {
		get { return _clickPointIndex; }
		set {
			_clickPointIndex = value;
			ShowRecord();
		}
	}

	void Awake(){
		Instance = this;
		pointTemplate.gameObject.SetActive(false);
	}

	void OnDestroy(){
		Instance = null;
	}

	void OnEnable(){
		planeFilter = 0;
		records.Clear();
		List<string> results = PlayerData.Instance.GetBattleResult();
		for(int i = 0; i < results.Count; i++){
			string[] fields = results[i].Split(',');
			int n;
			bool valid = fields.Length == 13 && int.TryParse(fields[0], out n) && n >= 0
				&& n < GeniusDescription.planeNames.Length && int.TryParse(fields[2], out n);
			records.Add(valid ? fields : null);
		}
		int topRank, topScore;
		PlayerData.Instance.GetTopRecord(out topRank, out topScore);
		topRankLabel.text = topRank == int.MaxValue ? "--" : topRank.ToString();
		topScoreLabel.text = topScore < 0 ? "--" : topScore.ToString();
		Draw();
	}

	public void TurnNextPlane(){
		if(planeFilter < GeniusDescription.planeNames.Length){
			planeFilter++;
			Draw();
		}
	}

	public void TurnPrePlane(){
		if(planeFilter > 0){
			planeFilter--;
			Draw();
		}
	}

	void Draw(){
		List<int> shown = new List<int>();
		int maxScore = 1;
		for(int i = 0; i < records.Count; i++){
			if(records[i] == null){
				continue;
			}
			if(planeFilter > 0 && int.Parse(records[i][0]) != planeFilter - 1){
				continue;
			}
			shown.Add(i);
			maxScore = Mathf.Max(maxScore, int.Parse(records[i][2]));
		}
		Transform chart = pointTemplate.transform.parent;
		for(int i = 0; i < shown.Count; i++){
			if(i == points.Count){
				ScorePoint clone = (ScorePoint)Instantiate(pointTemplate);
				clone.transform.parent = chart;
				clone.transform.localScale = pointTemplate.transform.localScale;
				points.Add(clone);
			}
			ScorePoint point = points[i];
			point.index = shown[i];
			float x = shown.Count > 1 ? chartWidth * i / (shown.Count - 1) : chartWidth / 2;
			float y = chartHeight * int.Parse(records[shown[i]][2]) / maxScore;
			point.transform.localPosition = new Vector3(x, y, 0);
			point.gameObject.SetActive(true);
		}
		for(int i = shown.Count; i < points.Count; i++){
			points[i].gameObject.SetActive(false);
		}
		// The record shown stays only while its point is on the chart.
		if(!shown.Contains(_clickPointIndex)){
			_clickPointIndex = -1;
		}
		ShowRecord();
	}

	void ShowRecord(){
		if(_clickPointIndex < 0 || _clickPointIndex >= records.Count || records[_clickPointIndex] == null){
			recordPanel.SetActive(false);
			return;
		}
		string[] r = records[_clickPointIndex];
		recordPanel.SetActive(true);
		planeSprite.spriteName = GeniusDescription.planeNames[int.Parse(r[0])];
		endTimeLabel.text = r[1];
		scoreLabel.text = r[2];
		moneyLabel.text = r[3];
		gemLabel.text = r[4];
		killEnemyLabel.text = r[5];
		killTimeLabel.text = r[6];
		beHitCountLabel.text = r[7];
		SetBulletSprite(beHitMaxSprite, r[8]);
		totalTimeLabel.text = r[9];
		lv5TimeLabel.text = r[10];
		int rank;
		// "@" until the server's answer; 0 when it gave no rank.
		rankLabel.text = int.TryParse(r[11], out rank) && rank > 0 ? rank.ToString() : "--";
		SetBulletSprite(beKilledSprite, r[12]);
	}

	//子弹id对应的图，没有则隐藏
	void SetBulletSprite(UISprite sprite, string field){
		int id;
		bool valid = int.TryParse(field, out id) && id >= 0 && id < SimpleBullet.bulletSprites.Length;
		sprite.gameObject.SetActive(valid);
		if(valid){
			sprite.spriteName = SimpleBullet.bulletSprites[id];
		}
	}
}
