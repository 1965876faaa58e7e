/*
 * Runs a shooter's battle scene as a singleton. It holds the player's level, experience, score,
 * coins, jewels and bomb counts, and mirrors them into UI labels and sliders. It also decides
 * which enemy waves, boss combinations, meteorite showers and item drops come out of the object
 * pools. Start picks the flow from gameMode: modes 1 to 3 spawn a mode controller, and mode 4 runs
 * a scripted tutorial driven by dialog and pickup callbacks. RemoveObj prunes enemyList and, once
 * it is empty, chains the next wave, boss reward or background switch through delayed Invoke
 * calls. damageLevel, derived from score, scales drop rates and which boss combinations can
 * appear.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class GameControl : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; other scripts and SetBatteryIndexes reach the battle
    /// state through it.
    /// </summary>
    public static GameControl instance;

    public BillingResult br;

    public bool DEBUG;

	public int gameMode;
    
    /// <summary>
    /// One plane slot of a Combination. type minus one indexes enemyNames, and SpawnSpecialEnemy
    /// hands the whole object to the spawned Enemy through planeData.
    /// </summary>
    public class PlaneData {
        /// <summary>
        /// Back-reference filled in by the Combination constructor, not by PlaneData itself.
        /// </summary>
        public Combination combination;
        public int type;
        public int[] batterys;
        public PlaneData(int type, int[] batterys) {
            this.type = type;
            this.batterys = batterys;
        }
    }

    /// <summary>
    /// 组合
    /// 类型1：横排一架“4火小深度60°*2火小深度*2”
    /// 类型2：竖排三架“2火小*2+2深度*1+2深度*1”
    /// 类型3：横排三架“3火小深度*3+3火小深度*3”
    /// 类型4：横排单机“4火小深度*3“
    /// 类型5：横排单机“4火小梅花60°出*3+5近出*1”
    /// 类型6：横排单机“4火小梅花60°出*3+4火小深度60°出*1”
    /// 类型7：竖排三架“3火小梅花60°出*2+3火小梅花60°出*1+3火小深度60°出*1”
    /// 类型8：竖排三架“3火小梅花60°出*2+3火小深度60°出*2”
    /// 类型9：横排单机“4火小梅花60°出*5”
    /// 类型10：横排单机“4火小梅花60°出*6"
    /// 类型11：竖排三架“3火小深度60°*3+3火小梅花60°出*2”
    /// 类型12：竖排三架“3火小梅花60°出*2+3火小梅花60°出*1+卡出（120°*2梯形）*1”
    /// </summary>
    public class Combination {
        public int type;
        public PlaneData[] planes;
        /// <summary>
        /// Points every plane back to this combination. The array is stored as given, so each enemy
        /// spawned from the same combination receives the same PlaneData instances.
        /// </summary>
        public Combination(int type, PlaneData[] planes) {
            this.type = type;
            this.planes = planes;
            for (int i = 0; i < this.planes.Length; i++) {
                this.planes[i].combination = this;
            }
        }
    }

    /// <summary>
    /// Every event below carries one int: the new hit count, the destroyed battery count, the
    /// number of enemies still alive, or the player plane index.
    /// </summary>
    public delegate void GameDataChange(int data);
    public event GameDataChange onHitCountChange;
    public event GameDataChange onDestoryBattery;
    public event GameDataChange onDestoryPlane;
    public event GameDataChange onPlayerChange;

    /// <summary>
    /// Indexed directly by type 1 to 12, with slot 0 left null so that combinations[type] lines up.
    /// SpawnBossWave and SpawnEnemyMode3 draw the type from specialTypes.
    /// </summary>
    protected Combination[] combinations = {
        null,
        new Combination(1, new PlaneData[]{new PlaneData(4, new int[]{0, 0, 0, 0, 2, 2})}),
        new Combination(2, new PlaneData[]{new PlaneData(2, new int[]{6, 6}), new PlaneData(2, new int[]{6, 6}), new PlaneData(2, new int[]{9, 9})}),
        new Combination(3, new PlaneData[]{new PlaneData(3, new int[]{3, 3, 3}), new PlaneData(3, new int[]{3, 3, 3})}),
        new Combination(4, new PlaneData[]{new PlaneData(4, new int[]{1, 1, 1})}),
        new Combination(5, new PlaneData[] { new PlaneData(4, new int[] { 8, 8, 8, 7 }) }),
        new Combination(6, new PlaneData[] { new PlaneData(4, new int[] { 7, 7, 7, 4 }) }),
        new Combination(7, new PlaneData[] { new PlaneData(3, new int[] { 9, 9 }), new PlaneData(3, new int[] { 9, 6 }) }),
        new Combination(8, new PlaneData[] { new PlaneData(3, new int[] { 9, 9 }), new PlaneData(3, new int[] { 4, 4 }) }),
        new Combination(9, new PlaneData[] { new PlaneData(4, new int[] { 4, 4,4, 4, 4 }) }),
        new Combination(10, new PlaneData[] { new PlaneData(4, new int[] { 4,4, 4, 4,4,4 }) }),
        new Combination(11, new PlaneData[] { new PlaneData(3, new int[] { 4,4,4 }), new PlaneData(3, new int[] { 3,3 }) }),
        new Combination(12, new PlaneData[] { new PlaneData(3, new int[] { 11,11 }), new PlaneData(3, new int[] { 11,3 }) }),
    };

    /// <summary>
    /// Four mode 3 set pieces, one of which is picked at random once mode3TriggerCount spawns have
    /// passed. For 103 and 104, SpawnCTCEnemy also sets enableBatteryCount on each plane.
    /// </summary>
    private Combination[] CTCs = {
        new Combination(101, new PlaneData[]{new PlaneData(3, new int[]{3,3,3}), new PlaneData(3, new int[]{3,3,3})}),
        new Combination(102, new PlaneData[]{new PlaneData(3, new int[]{3,3,3}), new PlaneData(3, new int[]{3,3,3})}),
        new Combination(103, new PlaneData[]{new PlaneData(4, new int[]{3,3,3})}),
        new Combination(104, new PlaneData[]{new PlaneData(4, new int[]{3,3,3})}),
    };

    /// <summary>
    /// Tutorial waves, spawned in this order. 401 comes from Start, 402 after the fourth exp
    /// pickup, 403 on each bomb pickup, and 404 from DelaySpawn. For 404 the variant offset is
    /// forced to 2, so its type 4 plane becomes enemyNames[5].
    /// </summary>
    private Combination[] mode4Combs = {
        new Combination(401, new PlaneData[]{new PlaneData(1, new int[]{6}), new PlaneData(1, new int[]{3}), new PlaneData(1, new int[]{3}), new PlaneData(1, new int[]{2})}),
        new Combination(402, new PlaneData[]{new PlaneData(2, new int[]{4,4})}), 
        new Combination(403, new PlaneData[]{new PlaneData(3, new int[]{13,7,7})}),
        new Combination(404, new PlaneData[]{new PlaneData(4, new int[]{6,6,8,8,4,4})}),
    };

    private int whichDebug = -1;

    /// <summary>
    /// Ranges 1 to 5 from the thresholds in SetDLV, and is used minus one as an index into
    /// galaxyShieldCounts and specialTypeLength.
    /// </summary>
    public int damageLevel = 1;

    private int _playerLevel = 1;
    public int playerLevel {
        get { return _playerLevel; }
        // The exp setter level-up uses playerLevel++, which runs this setter, so the level label
        // refreshes on every level-up as well as on direct assignment.
        set {
            lvLabel.text = "Lv" + value;
            _playerLevel = value;
             }
    }

    private int _coinCount;
    public int coinCount {
        get { return _coinCount; }
        set {
            _coinCount = value;
            coinLabel.text = value.ToString();
            }
    }

    private int _jewelCount;
    public int jewelCount {
        get { return _jewelCount; }
        set { 
            _jewelCount = value;
            jewelLabel.text = value.ToString();
        }
    }

    public int destroyPlaneCount = 0;
    public float lv5Time = 0;

    public int galaxyShieldCount = 0;
    /// <summary>
    /// Indexed by damageLevel - 1; for example, damageLevel 3 gives each regular mode 1 wave 2
    /// galaxy shields.
    /// </summary>
    private int[] galaxyShieldCounts = { 0, 1, 2, 2, 3 };

    public int[] enemyHits = new int[15];

    public int lastHitId;

    /// <summary>
    /// Next score threshold for a jewel roll in SpawnJewel, raised by one million each time it is
    /// crossed.
    /// </summary>
    private int jewelTrigger = 1000000;

    /// <summary>
    /// SpawnHPItem stops dropping HP items once this reaches 10; nothing in this class changes it.
    /// </summary>
    public int hpItemCount = 0;

    private int _hitCount;
    public int hitCount {
        get { return _hitCount; }
        // Raises onHitCountChange on every assignment, even when the value is unchanged.
        set {
            _hitCount = value;
            if (onHitCountChange != null) {
                onHitCountChange(value);
            }
        }
    }



    private int _destroyBatteryCount = 0;
    public int destroyBatteryCount {
        get { return _destroyBatteryCount; }
        // Each assignment forwards the new total through OnDestroyBattery to onDestoryBattery
        // subscribers.
        set { _destroyBatteryCount = value;
        OnDestroyBattery(_destroyBatteryCount);
        }
    }
    

    //Battery and planes
    public List<GameObject> enemyList;
    public List<GameObject> batteryList;
    
    
    public GameObject lastBattery;

    /// <summary>
    /// Reallocated as 14 zeros before each ordinary mode 3 spawn.
    /// </summary>
    public int[] batteryTypeCount;

    public GameObject player;
    public UISlider hpSlider;
    public UISlider expSlider;

    public UILabel scoreLabel;
    public UILabel lvLabel;
    public UILabel coinLabel;
    public UILabel jewelLabel;

    /// <summary>
    /// Minimum score for damage levels 1 to 5, in ascending order, as SetDLV's downward scan
    /// requires.
    /// </summary>
    private int[] DLVScores = { 0, 35000, 250000, 1000000, 2000000 };

    private int _score;
    public int score {
        get { return _score; }
        // Only mode 3 recomputes damageLevel and rolls for a jewel on every score change; other
        // modes update damageLevel only when a battle level starts.
        set {
            _score = value;
            scoreLabel.text = "Score:" + _score;
            if (gameMode == 3) {
                SetDLV();
                SpawnJewel();
            }
        }
    }

    private int _exp;
    /// <summary>
    /// LVExps[n] is the exp needed to leave level n; index 5 serves only as the slider divisor at
    /// level 5, where exp is pinned to 0.
    /// </summary>
    private int[] LVExps = { 0, 100, 150, 200, 250, 250 };
    public int exp {
        get { return _exp; }
        set { 
            _exp = value;
            // At most one level is gained per assignment. At level 1 with 90 exp, adding 70 gives
            // 160 ≥ 100, so 60 carries into level 2 and the slider shows 60 / 150 = 0.4.
            if (_exp >= LVExps[playerLevel]) {
				_exp = _exp - LVExps[playerLevel++];
				SpawnLVUPFX();
                LevelChange();
            }
            // Level 5 is the cap for experience: exp is held at 0 there, so the slider reads
            // empty.
            if (playerLevel == 5) {
                _exp = 0;
            }
            expSlider.value = (float)_exp / LVExps[playerLevel];
        }
    }

    //UI
    public CoolDownManager cdManager;
    public TimeManager tm;
    public ReviveControl reviveControl;
    public ResultControl resultControl;
    public MoveBackGround mbg;

    //player related
    private string[] playerNames = { "Player_Wind", "Player_Light", "Player_Knife", "Player_Star", "Player_Shadow", "Player_Ghost" };
    /// <summary>
    /// Indices 0 to 2 are enemy types 1 to 3. Indices 3 to 6 are variants of type 4, chosen by
    /// adding a random 0 to 3 to index 3.
    /// </summary>
    private string[] enemyNames = { "EnemyType1", "EnemyType2", "EnemyType3", "EnemyType41", "EnemyType42", "EnemyType43", "EnemyType44" };
    private SpawnPool playerPool;
    /// <summary>
    /// Nulled in Awake; while null, SpawnHPItem never drops an HP ball. Otherwise its four entries
    /// are the ball chances for the four HP bands.
    /// </summary>
    public float[] HPBallRates;
    /// <summary>
    /// Reset to 0 at every SpawnEnemy call; GetPlaneZ then hands out 5, 10, 15 and so on.
    /// </summary>
    protected float planeZ;

    /// <summary>
    /// Six flags filled in Start from PlayerData.useDaoju. Flag 0 raises the HP drop chance and 1
    /// the bomb chance. Flags 2 and 3 add repeating shadow planes every 4 and 10 seconds. Flag 4
    /// starts at level 5 with a rush, and flag 5 adds a rush worth half the high score.
    /// </summary>
    public bool[] enableItems = new bool[6];

    /// <summary>
    /// Next playerNames index that SwitchPlayer will spawn; it wraps around after the last name.
    /// </summary>
    private int index;
    //Boss related

    private int[] specialTypes = { 1, 12, 7, 2, 3, 4, 11, 10, 9, 8, 6, 5 };
    /// <summary>
    /// At damageLevel n, boss types are drawn from the first specialTypeLength[n-1] entries of
    /// specialTypes. Level 1 can only give type 1, and level 2 the first six.
    /// </summary>
    private int[] specialTypeLength = { 1, 6, 12, 12, 12 };
    /// <summary>
    /// Ordinary mode 3 spawns left before a CTC set piece; re-rolled to 8, 9 or 10 each time it
    /// fires.
    /// </summary>
    private int mode3TriggerCount;
    private int spawnedCountMode3;

    public bool mode3ItemATrigger;

    //traditional lv
    public int battleLV;
    // battle system;
    private string[] waveTypes = {
        "1*3~5",
        "1*2~4,2*1~1",
        "2*2~2",
        "3*1~1",
        "1*2~2,3*1~1",
        "2*1~1,3*1~1",
        "4*1~1"
    };
    /// <summary>
    /// Each entry is one wave index, and its digits are 1-based indices into waveTypes. Entries of
    /// waveTypes read "type*min~max", with groups separated by commas. Wave 3's "256" chooses among
    /// waveTypes[1], [4] and [5]. With waveCount at most 9, regular waves reach index 7 at most,
    /// which is the last entry here.
    /// </summary>
    private string[] waveCombina = {
        "1",
        "1256",
        "1256",
        "256",
        "23456",
        "34",
        "347",
        "7",
    };

    /// <summary>
    /// Waves in the current battle level (7 to 9); the last one, nowWave == waveCount - 1, is the
    /// boss wave.
    /// </summary>
    private int waveCount;
    private int nowWave;
	/// <summary>
	/// Rolled 1 to 3 per battle level; selects the battery pattern in SetBatteryIndexes.
	/// </summary>
	public int blvShooterType;
    public bool bossWave;
    public int spawnedCount;
    /// <summary>
    /// Meteorite rounds already spawned in this battle level; after 3, SpawnMeteorite schedules the
    /// closing meteorite instead.
    /// </summary>
    private int meteoriteWave;
    private bool meteoriteFlag;

    public ShakeCamera sCamera;

    public GameObject meteoriteWarning;
    public GameObject bossWarning;

    //item
    private int _frmBombCount;
    private int frmBombCount {
        get { return _frmBombCount; }
        // Setter updates the label only; the count is written back to PlayerData in FRMBomb.
        set { 
            _frmBombCount = value;
            frmBombCountLabel.text = value.ToString();
        }
    }
	public DialogController dialogController;
	public TipsControl tipsController;
	public UIWidget frmWidget;
	public UILabel frmBombCountLabel;
	public GameObject buyFrmPanel;
	public GameObject bombButton; 
	public UIWidget reviveButton;
	public UIWidget bombWidget;
    public GameObject maxFrmTips;

    /// <summary>
    /// FRM bombs used in this battle; FRMBomb refuses further use at 5.
    /// </summary>
    private int useFrmCount = 0;

    /// <summary>
    /// Spawn point for every player plane, from SwitchPlayer and Revive.
    /// </summary>
    private Vector3 cachedPos = new Vector3(0, -40, -1);

    /// <summary>
    /// Tutorial pickup counters checked by the Mode4Eat methods.
    /// </summary>
    private int eatExpCount = 0;
    private int eatHpCount = 0;
    private int eatCoinCount = 0;

    /// <summary>
    /// Refilled by SetBatteryIndexes before each regular or boss wave in modes other than 3.
    /// </summary>
    public List<int> batteryIndexes = new List<int>();

    /// <summary>
    /// Runs before any Start, so instance and gameMode are ready when other objects start.
    /// </summary>
    void Awake() {
        instance = this;
        HPBallRates = null;
		gameMode = PlayerData.Instance.GameMode;
    }

    void OnDestroy() {
        instance = null;
    }

    void PlayBGM()
    {
        MediaPlayer.PlayBGM("打飞机战斗3-2");
    }

	/// <summary>
	/// The order matters here. Mode 4 returns early and skips items. Otherwise items are read
	/// before the player spawns, and AddBLVWithNoMeteorite raises battleLV from 0 to 1 before the
	/// first SpawnEnemy.
	/// </summary>
	void Start () {
        if (DEBUG) {
            PlayerData.guideNo = 1;
            PlayerData.Instance.ResetAllPlaneLevel();
        }
        MediaPlayer.Instance.musicPlayer.loop = false;
        InvokeRepeating("PlayBGM", 0, 45);
        Debug.Log(PlayerData.guideNo);
		// Guide step 1 forces the tutorial whatever mode PlayerData stored.
		if (PlayerData.guideNo == 1) {
			gameMode = 4;
			PlayerData.Instance.dialogNo = 1;
		}
        frmBombCount = PlayerData.Instance.GetFRMCount();
        playerPool = PoolManager.Pools["Planes"];
        index = PlayerData.Instance.curPlane;
        switch (gameMode) {
            case 1:
                PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Mode1Controller"]);
                break;
            case 2:
				PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Mode2Controller"]);
                break;
            case 3:
                PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Mode3Controller"]);
                mode3TriggerCount = Random.Range(8, 11);
                break;
            // Tutorial setup: plane index 1, level 3, preset gem and money values, and the first
            // tutorial combination. The player is made mode3Invincible, and the first dialog
            // starts after half a second.
            case 4:
                index = 1;
                playerLevel = 3;
                PlayerData.gem = 20;
                PlayerData.money = 1000;
                SwitchPlayer();
                SpawnSpecialEnemy(mode4Combs[0]);
                player.GetComponent<Player>().hp.mode3Invincible = true;
                dialogController.onFinish += OnDialogFinished;
                Invoke("Dialog", 0.5f);
                return;
        }
        // The item list is applied and then cleared, so purchased items last one battle.
        List<int> items = PlayerData.Instance.useDaoju;
        for (int i = 0; i < items.Count; i++ ) {
            enableItems[items[i]] = true;
        }
        PlayerData.Instance.useDaoju.Clear();
        // Item 4's rush is ended by AddBLVWithNoMeteorite once battleLV passes 1, which also
        // grants a score bonus.
        if (enableItems[4]) {
            playerLevel = 5;
            resultControl.useItem = true;
        }
        // Item 5 delays normal waves by 5 seconds. In mode 3, assigning half the high score also
        // sets damageLevel from that score.
        if (enableItems[5]) {
            mbg.SetSpeed(2);
            playerLevel = 5;
            SwitchPlayer();
            score = PlayerPrefs.GetInt("HighScore") / 2;
            Invoke("Items5", 5);
            resultControl.useItem = true;
        }
        else {
            // The battle level is set before spawning, so the first wave uses a fresh waveCount
            // and blvShooterType.
            AddBLVWithNoMeteorite();
            SwitchPlayer();
            SpawnEnemy();

            if (enableItems[2]) {
                InvokeRepeating("SpawnShadowForItem2", 1f, 4f);
            }
            if (enableItems[3]) {
                InvokeRepeating("SpawnShadowForItem3", 1f, 10f);
            }
        }
        // Either rush item shows the rush effect and moves the new plane to y = 20.
        if (enableItems[4] || enableItems[5]) {
            player.GetComponent<Player>().SetRushFX(true);
            player.transform.position = new Vector3(0, 20, -1);
        }
	}

	void Update () {
        // Counts seconds spent at level 5.
        if (playerLevel == 5)
            lv5Time += Time.deltaTime;
	}

    /// <summary>
    /// Ends item 5's rush and starts the first battle level. If item 4 is also active, the rush
    /// stays on until AddBLVWithNoMeteorite ends it after battleLV passes 1.
    /// </summary>
    private void Items5() {
        mbg.SetSpeed(0.2f);
        if (!enableItems[4]) {
            Player player1 = player.GetComponent<Player>();
            player1.SetRushFX(false);
            player1.ReAttack();
        } 
        AddBLVWithNoMeteorite();
        SpawnEnemy();
        if (enableItems[2]) {
            InvokeRepeating("SpawnShadowForItem2", 1f, 4f);
        }
        if (enableItems[3]) {
            InvokeRepeating("SpawnShadowForItem3", 1f, 10f);
        }
    }

    /// <summary>
    /// Called after a boss wave. From battle level 3 on, there is a 15% chance that the next level
    /// is a meteorite shower.
    /// </summary>
    void AddBLV() {
       AddBLVWithNoMeteorite();
       if (battleLV > 2)
            meteoriteFlag = Random.Range(0f, 1f) < 0.15f;
    }

    /// <summary>
    /// Starts a battle level with 7 to 9 waves (Random.Range's int upper bound is exclusive), a new
    /// shooter type, and a recomputed damageLevel.
    /// </summary>
    void AddBLVWithNoMeteorite() {
        battleLV++;
        waveCount = Random.Range(7, 10);
        blvShooterType = Random.Range(1, 4);
        nowWave = 0;
        bossWave = false;
        SetDLV();
        // Ends item 4's rush on reaching the second battle level. It grants 90,000 to 110,000
        // score and 3 seconds of invincibility, and clears the flag so this runs once.
        if (battleLV > 1 && enableItems[4]) {
            Player player1 = player.GetComponent<Player>();
            player1.SetRushFX(false);
            player1.ReAttack();
            enableItems[4] = false;
            mbg.SetSpeed(0.2f);
            score += (int)(100000 * Random.Range(0.9f, 1.1f));
            player1.hp.statusEffects.SetInvincible(3);
        }
    }

    /// <summary>
    /// Scans from the highest threshold down and stops at the first one reached. A score of 300000
    /// meets 250000 at index 2, giving damageLevel 3.
    /// </summary>
    private void SetDLV() {
        for (int i = DLVScores.Length - 1; i >= 0; i--) {
            if (DLVScores[i] <= score) {
                damageLevel = i + 1;
                return;
            }
        }
        // Reached only when score is below the lowest threshold of 0.
        damageLevel = 5;
    }

    void OnDestroyBattery(int num) {
        if (onDestoryBattery != null) {
            onDestoryBattery(num);
        }
    }

    /// <summary>
    /// Counts kills and passes the number of enemies still alive to onDestoryPlane.
    /// </summary>
    void OnDestroyPlane(int num) {
        destroyPlaneCount++;
        if (onDestoryPlane != null) {
            onDestoryPlane(num);
        }
    }

    public void LevelChange() {
        player.GetComponent<Player>().Init();
    }
    
    /// <summary>
    /// Removes a dead enemy and, when none remain, chooses the next step. The normal path waits 1
    /// second and spawns the next wave.
    /// </summary>
    public void RemoveObj(GameObject go) {
        
        enemyList.Remove(go);
        OnDestroyPlane(enemyList.Count);
        if (enemyList.Count == 0) {
            switch (gameMode) {
                // Clearing a CTC set piece switches the background, and SwitchBG schedules the
                // next spawn. Otherwise mode 3 falls through to the 1-second respawn.
                case 3: {
                    if (Mode3Controller.instance.CTCBossAlive) {
                        Mode3Controller.instance.SetCTCBossStae(false);
                        mbg.SetSpeed(1f);
                        Invoke("SwitchBG", 1.5f);
                        return;
                    }
                }
                    break;
                // The tutorial never spawns by itself; pickups and DelaySpawn drive it.
                case 4:
                    return;
                default:
                    // Boss cleared: a new battle level starts, rewards drop where the last enemy
                    // died, and the background changes before the next wave.
                    if (bossWave) {
                        AddBLV();
                        SpawnBossItems(go.transform);
                        mbg.SetSpeed(1f);
                        Invoke("SwitchBG", 1.5f);
                        return;
                    }
                    break;
            }
            Invoke("SpawnEnemy", 1f);
        }
    }

    /// <summary>
    /// Slows the scroll and picks scene 0, 1 or 2. The next wave comes 7 seconds later, with the
    /// meteorite warning at 4 seconds if this level is a shower.
    /// </summary>
    void SwitchBG() {
        mbg.SetSpeed(0.2f);
        mbg.GetComponent<ScenesManager>().SetScenes(Random.Range(0, 3), 6);
        Invoke("SpawnEnemy", 7f);
        if (meteoriteFlag)
            Invoke("ShowWarning", 4f);
    }

    void ShowWarning() {
        meteoriteWarning.SetActive(true);
        Invoke("HideWarning", 3);
    }

    void ShowBossWarning() {
        bossWarning.SetActive(true);
        Invoke("HideWarning", 3);
    }

    /// <summary>
    /// Hides both warnings, whichever one was shown.
    /// </summary>
    void HideWarning() {
        meteoriteWarning.SetActive(false);
        bossWarning.SetActive(false);
    }

    /// <summary>
    /// Drops the battery from the targeting list and keeps it as lastBattery.
    /// </summary>
    public void DestroyBattery(GameObject go) {
        batteryList.Remove(go);
        lastBattery = go;
        
    }

    void SpawnLVUPFX() {
        Transform clone = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["LVUPFX"]);
        clone.parent = player.transform;
        clone.localPosition = Vector3.zero;
        MediaPlayer.PlaySound("powerup");
    }

    /// <summary>
    /// A single roll decides the reward: 30% one jewel, 40% thirty coins, 30% one bomb plus five HP
    /// items. The Vector2 cast sets z to 0.
    /// </summary>
    private void SpawnBossItems(Transform tran) {
        float n = Random.Range(0f, 1f);
        if (n < 0.3f){
            Transform clone9 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["JewelItem"]);
            clone9.position = (Vector2)tran.position;
        }
        else if(n< 0.7f) {
            for(int i = 0; i < 30; i++) {
                Transform clone10 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["CoinItem"]);
                clone10.position = (Vector2)tran.position;
            }
        }
        else {
            Transform clone11 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["BombItem"]);
            clone11.position = (Vector2)tran.position;
            for(int i = 0; i < 5; i++) {
                Transform clone12 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["HPItem"]);
                clone12.position = (Vector2)tran.position;
            }
        }

    }

    /// <summary>
    /// When score passes the next million, there is a 20% jewel chance within radius 30 of the
    /// origin. The threshold rises before the roll, so a failed roll is not retried, and a jump
    /// over several millions uses one threshold per call.
    /// </summary>
    private void SpawnJewel() {
        if (score > jewelTrigger){
            jewelTrigger += 1000000;
            float rate = 0.2f;
            if (Random.Range(0f, 1f) < rate) {
                Transform clone9 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["JewelItem"]);
                clone9.position = Random.insideUnitCircle * 30;
            }
        }
    }

    public void SpawnExpItem(Transform tran) {
        if (playerLevel == 5)
            return;
        // Ranges from 0.5 at damageLevel 1 to 0.75 at level 5; level 3 gives 0.5 × 1.25 = 0.625.
        float rate1 = 0.5f * (1f + (damageLevel - 1) * 0.125f);
        if (Random.Range(0f, 1f) < rate1) {
            Transform clone = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["ExpItem"]);
            clone.position = (Vector2)tran.position;
        }
    }

    public void SpawnBombItem(Transform tran) {
        if (gameMode == 3)
            return;
        // Ranges from 0.07 at damageLevel 1 to 0.04 at level 5; item 1 adds 0.03.
        float rate2 = 0.07f - (damageLevel - 1) * 0.0075f;
        if (enableItems[1]) {
            rate2 += 0.03f;
        }
        if (Random.Range(0f, 1f) < rate2) {
            Transform clone2 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["BombItem"]);
            clone2.position = (Vector2)tran.position;
        }
    }
   

    /// <summary>
    /// Drops nothing at nearly full HP or once hpItemCount reaches 10. Otherwise the HP band sets
    /// the chance and item count. At slider 0.6 the result is a 0.1 chance of 5 items, or 0.2 with
    /// item 0.
    /// </summary>
    public void SpawnHPItem(Transform tran) {
		if (hpSlider.value > 0.99f) return;
        if (hpItemCount >= 10) return;

        float rate = 0;
        float ballRate = 0;
        int num = 0;
        if (hpSlider.value >= 0.8f) {
            rate = 0.05f;
            num = 3;
            if (HPBallRates != null)
                ballRate = HPBallRates[0];
        }
        else if (hpSlider.value >= 0.5f) {
            rate = 0.1f;
            num = 5;
            if (HPBallRates != null)
                ballRate = HPBallRates[1];
        }
        else if (hpSlider.value >= 0.2f) {
            rate = 0.15f;
            num = 6;
            if (HPBallRates != null)
                ballRate = HPBallRates[2];
        }
        else if (hpSlider.value >= 0f) {
            rate = 0.2f;
            num = 10;
            if (HPBallRates != null)
                ballRate = HPBallRates[3];
        }
        if (enableItems[0])
        {
            rate += 0.1f;
        }
        if (Random.Range(0f, 1f) < rate) {
            for (int i = 0; i < num; i++) {
                Transform clone3 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["HPItem"]);
                clone3.position = (Vector2)tran.position;
            }
        }
        // The HP ball is rolled separately from the HP items, so both can drop from one kill.
        if (Random.Range(0f, 1f) < ballRate) {
            Transform clone4 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["HPItemBall"]);
            clone4.position = (Vector2)tran.position;
        }

    }
    

    /// <summary>
    /// Targets the first live enemy. With no enemies during a meteorite level, it targets the first
    /// battery instead, or null.
    /// </summary>
    public Transform GetTargetEnermy() {
        return enemyList.Count > 0 ? enemyList[0].transform : (meteoriteFlag && batteryList.Count>0) ? batteryList[0].transform : null;
    }

    /// <summary>
    /// Picks a random battery, or null if none.
    /// </summary>
    public Transform GetTargetBattery() {
        return batteryList.Count > 0 ? batteryList[Random.Range(0, 
            batteryList.Count)].transform : null;
    }
    
    /// <summary>
    /// Saves index as the current plane in PlayerData, spawns it, notifies listeners, then advances
    /// index cyclically: 5 wraps to 0.
    /// </summary>
    public void SwitchPlayer() {
		PlayerData.Instance.curPlane = index;
        Transform clone = playerPool.Spawn(playerPool.prefabs[playerNames[index]]);
        clone.position = cachedPos;
        if (onPlayerChange != null) {
            onPlayerChange(index);
        }
        index = (index + 1) % playerNames.Length;
    }


    /// <summary>
    /// Revive comes back at level 5 with empty exp, the saved plane, and 3 seconds of
    /// invincibility.
    /// </summary>
    public void Revive() {
        playerLevel = 5;
        exp = 0;
        Transform clone = playerPool.Spawn(playerPool.prefabs[playerNames[PlayerData.Instance.curPlane]]);
        clone.position = cachedPos;
        player.GetComponent<Player>().hp.statusEffects.SetInvincible(3);
    }


    private void SpawnEnemyDebug() {
        Transform clone6 = playerPool.Spawn(playerPool.prefabs[enemyNames[3]]);
    }

    private void SpawnShadowForItem2() {
        SpawnShadowPlane("ShadowGreen2");
    }

    private void SpawnShadowForItem3() {
        SpawnShadowPlane("ShadowBlue2");
    }

    private void SpawnShadowPlane(string name) {
        Transform clone6 = playerPool.Spawn(playerPool.prefabs[name]);
    }

    /// <summary>
    /// Draws a boss combination allowed at the current damageLevel; at level 2 the index 0..5 gives
    /// types 1, 12, 7, 2, 3 or 4. bossWave tells RemoveObj to treat the next empty list as a boss
    /// kill.
    /// </summary>
    void SpawnBossWave() {
        int type = specialTypes[Random.Range(0, specialTypeLength[damageLevel - 1])];

        mbg.SetSpeed(0.4f);
        SpawnSpecialEnemy(combinations[type]);
        bossWave = true;
        Debug.Log("SpecialType: C" + type);
    }

    /// <summary>
    /// Checks run in this order: mode 3 takes over fully, then a meteorite level; otherwise
    /// batteries and shields are set before the wave.
    /// </summary>
    protected virtual void SpawnEnemy() {
        planeZ = 0;
        spawnedCount++;
        if (gameMode == 3) {
            SpawnEnemyMode3();
            return;
        }
        if (meteoriteFlag) {
            SpawnMeteorite();
            return;
        }
        SetBatteryIndexes();
        // The galaxy heart's mode: each wave's batteries take this many galaxy shields.
        if (gameMode == 1) {
            galaxyShieldCount = galaxyShieldCounts[damageLevel - 1];
        }
        // The last wave is the boss: a warning at 1 second and the boss at 4 seconds. nowWave
        // still advances.
        if (nowWave == waveCount - 1) {
            Invoke("SpawnBossWave", 4f);
            Invoke("ShowBossWarning", 1);
        }
        else {
            string str;
            char[] chars = waveCombina[nowWave].ToCharArray();
            // Turns a digit character into a 0-based index: '5' is 53, so 53 - 48 - 1 = 4.
            int charIndex = chars[Random.Range(0, chars.Length)] - 48 - 1;
            str = waveTypes[charIndex];
            // "1*2~4,2*1~1" splits into two groups: 2 to 4 type-1 enemies and one type-2 enemy.
            string[] strs = str.Split(',');
            for (int i = 0; i < strs.Length; i++) {
                string[] strs2 = strs[i].Split('*');
                int type = int.Parse(strs2[0]) - 1;
                int add = 0;
                // Type 4 (index 3) gets one random variant per group, shared by all its copies.
                if (type == 3) {
                    add = Random.Range(0, 4);
                }
                string[] strs3 = strs2[1].Split('~');
                // Random.Range's int upper bound is exclusive, so +1 makes the max inclusive.
                int count = Random.Range(int.Parse(strs3[0]), int.Parse(strs3[1]) + 1);
                for (int j = 0; j < count; j++) {
                    int index = type + add;
                    Transform clone2 = playerPool.Spawn(playerPool.prefabs[enemyNames[index]]);
                }
            }

        }
        nowWave++;
    }

    /// <summary>
    /// Each meteorite level runs three spawner rounds, with MeteoriteFinished scheduling each next
    /// call. The fourth call schedules the closing meteorite instead.
    /// </summary>
    private void SpawnMeteorite() {
        if (meteoriteWave >= 3) {
            Invoke("SpawnMeteoriteEnd", 2f);
            return;
        }

        MeteoriteSpawner.MeteoriteSpawnArgs[] args = MeteoriteSpawner.argsList[Random.Range(0, 6)];
        for (int i = 0; i < args.Length; i++) {
            Transform clone = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["MeteoriteSpawner"]);
            // Spawners are spaced 5 apart in z, and only the first has notify set.
            clone.position = new Vector3(0, 0, i * 5);
            MeteoriteSpawner spawner = clone.GetComponent<MeteoriteSpawner>();
            spawner.StartSpawn(args[i]);
            if (i == 0)
                spawner.notify = true;
            else
                spawner.notify = false;
        }
        meteoriteWave++;
    }

    /// <summary>
    /// The closing meteorite enters from y = 60, rotated 180 degrees, with 500 hp. OnMeteoriteEnd
    /// resumes normal play.
    /// </summary>
    private void SpawnMeteoriteEnd() {
        Transform clone = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["MeteoriteEnd"]);
        clone.position = new Vector3(0, 60);
        clone.eulerAngles = new Vector3(0, 0, 180);
        Meteorite meteorite = clone.GetComponent<Meteorite>();
        meteorite.type = 5;
        meteorite.angleSpeed = Random.Range(0, 10);
        meteorite.fxName = 0;
        meteorite.speed = 18;
        meteorite.hp = 500;
        meteorite.damage = 10;
        meteorite.Init();

    }

    public void MeteoriteFinished() {
        Invoke("SpawnEnemy", 0.5f);
    }

    /// <summary>
    /// Starts a new battle level without a meteorite roll and resets the shower state. SwitchBG
    /// then schedules the next wave.
    /// </summary>
    public void OnMeteoriteEnd() {
        AddBLVWithNoMeteorite();
        meteoriteFlag = false;
        meteoriteWave = 0;
        mbg.SetSpeed(1);
        Invoke("SwitchBG", 1.5f);
    }

    /// <summary>
    /// Reward for the closing meteorite. It gives exp items unless the player is at level 5, HP
    /// items unless HP is full, and always 30 coins, a jewel and a bomb.
    /// </summary>
    public void SpawnMeteoriteItem(Transform tran) {
        Debug.Log("Spawn item");
        if (playerLevel < 5) {
            for (int i = 0; i < 5; i++) {
                Transform clone = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["ExpItem"]);
                clone.position = (Vector2)tran.position;
            }
        }
        if (hpSlider.value < 1) {
            for (int i = 0; i < 10; i++) {
                Transform clone = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["HPItem"]);
                clone.position = (Vector2)tran.position;
            }
        }

        for (int i = 0; i < 30; i++) {
            Transform clone = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["CoinItem"]);
            clone.position = (Vector2)tran.position;
        }

        Transform clone2 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["JewelItem"]);
        clone2.position = (Vector2)tran.position;

        Transform clone3 = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["BombItem"]);
        clone3.position = (Vector2)tran.position;

    }

    /// <summary>
    /// Counts ordinary mode 3 spawns. Once the rolled trigger is reached, it spawns a random CTC
    /// set piece and re-rolls the trigger.
    /// </summary>
    protected virtual void SpawnEnemyMode3() {
        spawnedCountMode3++;
        if (spawnedCountMode3 >= mode3TriggerCount) {
            spawnedCountMode3 = 0;
            mode3TriggerCount = Random.Range(8, 11);
            int which = Random.Range(0, 4);
            SpawnCTCEnemy(CTCs[which]);
            return;
        }
        // At damageLevel 1 special combinations never appear; above it the chance is 15%.
        bool special = damageLevel > 1 ? Random.Range(0f, 1f) < 0.15f :false;
        
        
        if(special) {
            int type = specialTypes[Random.Range(0, specialTypeLength[damageLevel - 1])];
            SpawnSpecialEnemy(combinations[type]);
            Debug.Log("SpecialType: C" + type);
        }
        else {
            batteryTypeCount = new int[14];
            // At damageLevel 1 only types 1 and 2 appear; above it types 1 to 4, with type 4
            // taking a random variant.
            int which = Random.Range(0, damageLevel == 1 ? 2 : 4);
            int add = 0;
            if (which == 3) {
                add = Random.Range(0, 4);
            }
            // The plane count comes from GameData.GetPlaneNum for the 1-based type.
            int count = GameData.GetPlaneNum(which + 1);

            for (int i = 0; i < count; i++) {

                int index = which + add;
                Transform clone2 = playerPool.Spawn(playerPool.prefabs[enemyNames[index]]);
            }
        }
    }
    

    /// <summary>
    /// Spawns each plane of the combination and attaches its PlaneData. Type 4 planes get a random
    /// variant unless the combination is 404.
    /// </summary>
    protected void SpawnSpecialEnemy(Combination c) {
            for (int i = 0; i < c.planes.Length; i++) {
                int index = c.planes[i].type - 1;
                int add = 0;
                if (index == 3) {
                    add = Random.Range(0, 4);
                }
                if (c.type == 404) {
                    add = 2;
                }
                index += add;
                Transform clone = playerPool.Spawn(playerPool.prefabs[enemyNames[index]]);
                Enemy enemy = clone.GetComponent<Enemy>();
                enemy.planeData = c.planes[i];
            }
    }
    /// <summary>
    /// Marks the CTC boss as alive, so RemoveObj switches the background when it is cleared, and
    /// sets mode3ItemATrigger.
    /// </summary>
    private void SpawnCTCEnemy(Combination c) {
        Mode3Controller.instance.SetCTCBossStae(true);
		mode3ItemATrigger = true;
        Debug.Log("CTC - " + c.type);
        for (int i = 0; i < c.planes.Length; i++) {
            int index = c.planes[i].type - 1;
            int add = 0;
            if (index == 3) {
                add = Random.Range(0, 4);
            }
            index += add;
            Transform clone = playerPool.Spawn(playerPool.prefabs[enemyNames[index]]);
            Enemy enemy = clone.GetComponent<Enemy>();
            switch (c.type) {
                case 103:
                    enemy.enableBatteryCount = 5;
                    break;
                case 104:
                    enemy.enableBatteryCount = 6;
                    break;
            }
        }
    }


    //battery
    private void SetBatteryIndexes() {
        // Shooter type 1: a 30% chance of one index of 1 or 2, 15% of two, and none otherwise.
        // Type 2 uses the same odds with indices 0 or 2. Type 3 always adds two 2s.
        batteryIndexes.Clear();
        float r = Random.Range(0f, 1f);
        switch (instance.blvShooterType) {
            case 1:
                if (r < 0.3f) {
                    batteryIndexes.Add(Random.Range(1, 3));
                } else if(r < 0.45f) {
                    batteryIndexes.Add(Random.Range(1, 3));
                    batteryIndexes.Add(Random.Range(1, 3));
                }
                break;
            case 2:
                if (r < 0.3f) {
                    batteryIndexes.Add(Random.Range(0, 2) * 2);
                }
                else if (r < 0.45f) {
					batteryIndexes.Add(Random.Range(0, 2) * 2);
                    batteryIndexes.Add(Random.Range(0, 2) * 2);
                }
                break;
            case 3:
                batteryIndexes.Add(2);
                batteryIndexes.Add(2);
                break;
        }
    }
    
    /// <summary>
    /// Each call adds 5, so objects within one wave get distinct depths.
    /// </summary>
    public float GetPlaneZ() {
        planeZ += 5;
        return planeZ;
    }

    /// <summary>
    /// Clears mode3Invincible on every listed enemy and battery.
    /// </summary>
    public void CancleMode3Invicible() {
        for (int i = 0; i < enemyList.Count; i++) {
            enemyList[i].GetComponent<Health>().mode3Invincible = false;
        }
        for (int i = 0; i < batteryList.Count; i++) {
            batteryList[i].GetComponent<Health>().mode3Invincible = false;
        }
    }

    /// <summary>
    /// 教学部分
    /// </summary>
    private void Dialog() {
	    // Pauses time while a dialog plays. OnDialogFinished or the tip handlers unpause it.
	    dialogController.Play();
		tm.Pause(true);
    }

    private void OnDialogFinished() {
		switch (PlayerData.Instance.dialogNo) {
			// The game stays paused until a two-finger touch or the bomb button calls
			// OnTwoFingerTouch.
			case 2:
				TouchControl.onTwoFingerTouchStart += OnTwoFingerTouch;
				tipsController.frontWidget = bombWidget;
				tipsController.ShowPositive2("或者这里", new Vector3(-180, 0, 0));
				break;
			case 3:
				tipsController.frontWidget = reviveButton;
				tipsController.ShowPositive("免费的啦舰长~", new Vector3(-200, 50, 0));
				break;
			// Grants one FRM bomb. The pause lasts until FRMBomb, in mode 4, unpauses and hides
			// the tip.
			case 4:
				tipsController.frontWidget = frmWidget;
				tipsController.ShowHighLight("那龟波气功在左下角啊舰长~");
				frmBombCount++;
				break;
			// Ends the tutorial: it sets guide step 2, unsubscribes, and loads the loading scene
			// aimed at the menu.
			case 5:
				PlayerData.guideNo = 2;
				tm.Pause(false);
				PlayerData.Instance.dialogNo = 6;
				dialogController.onFinish -= OnDialogFinished;
				SceneLoading.TargetSence = "Menu";
				Application.LoadLevel("Load");
				break;
			default:
				tm.Pause(false);
				break;
		}
			
	}

    /// <summary>
    /// Unsubscribes itself, so it acts once per subscription.
    /// </summary>
    private void OnTwoFingerTouch() {
		TouchControl.onTwoFingerTouchStart -= OnTwoFingerTouch;
        tm.Pause(false);
        tipsController.Hide();
	}

    /// <summary>
    /// Use is capped at 5 per battle. Otherwise a bomb is spent, the count is saved and the bomb
    /// spawned; with none left, the game pauses and the shop panel opens.
    /// </summary>
    public void FRMBomb() {
        if (useFrmCount >= 5) {
            maxFrmTips.SetActive(true);
            tm.Pause(true);
        }
        else if (frmBombCount > 0) {
            frmBombCount--;
            useFrmCount++;
            PlayerData.Instance.SetFRMCount(frmBombCount);
            PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["FRMBomb"]);
            if (gameMode == 4) {
                tm.Pause(false);
                tipsController.Hide();
            }
        }
        else {
            tm.Pause(true);
            buyFrmPanel.SetActive(true);
        }
    }

    public void HideMaxFRMPanel() {
        maxFrmTips.SetActive(false);
        tm.Pause(false);
    }

    public void Mode4EatExp() {
        if (gameMode != 4)
            return;
        eatExpCount++;
        // The exact comparison spawns the second tutorial wave once, on the fourth exp pickup.
        if (eatExpCount == 4) {
            SpawnSpecialEnemy(mode4Combs[1]);
        }
    }

    public void Mode4EatBomb() {
        if (gameMode != 4)
            return;
        // Every bomb pickup spawns the third tutorial wave and queues the next dialog.
        SpawnSpecialEnemy(mode4Combs[2]);

		PlayerData.Instance.dialogNo++;
		Invoke("Dialog", 3);
    }

    public void Mode4EatHP() {
        if (gameMode != 4)
            return;
        eatHpCount++;
        // Both counts must equal exactly 5 and 10; whichever pickup completes the pair starts
        // dialog 5. Counts past those values never match again.
        if (eatHpCount == 5 && eatCoinCount == 10) {
			PlayerData.Instance.dialogNo = 5;
			Invoke("Dialog", 1);
        }
    }

    public void Mode4EatCoin() {
        if (gameMode != 4)
            return;
        eatCoinCount++;
        if (eatHpCount == 5 && eatCoinCount == 10) {
			PlayerData.Instance.dialogNo = 5;
			Invoke("Dialog", 1);
        }
    }

    public void Mode403Dead() {
        Invoke("DelaySpawn", 3);
    }

    public void HideFRMPanel() {
        buyFrmPanel.SetActive(false);
        tm.Pause(false);
    }

    /// <summary>
    /// Sets the pay code and sends the order; BuyFRMSuccess adds 4 bombs and closes the panel.
    /// </summary>
    public void BuyFRM() {
        br.payCode = "PAY_CODE_PLACEHOLDER";
        br.SendReOrder();
    }

    public void BuyFRMSuccess() {
        frmBombCount += 4;
        HideFRMPanel();
    }

    public void OnBombButton() {
        player.GetComponent<Player>().OnBombButton();
        // During the tutorial, the bomb button also ends the two-finger step.
        if (PlayerData.guideNo == 1) {
            OnTwoFingerTouch();
        }

    }

    /// <summary>
    /// Drops the player's invincibility, spawns the last tutorial wave, and sets every PlaneLight
    /// laser's damage to 0.
    /// </summary>
    private void DelaySpawn() {
        player.GetComponent<Player>().hp.mode3Invincible = false;
        SpawnSpecialEnemy(mode4Combs[3]);
        SimpleLaser[] lasers = player.GetComponent<PlaneLight>().lasers;
        for (int i = 0; i < lasers.Length; i++) {
            lasers[i].damage = 0;
        }
    }
}
