// Stand-in of the Unity player (scenes built in code): the five scenes of the game, Start, Load, Menu,
// Main and Demo, as tables of objects. A line is "path | components | settings": the object at that
// path (parents made as needed) with those components; settings are `off` (starts inactive), `tag=`,
// `layer=`, `pos=x,y,z`, `[Class.]member=value` (a field or property of the object's component),
// `member=@path;@path` (scene objects, found by the end of their path) and `member=[n]` (an array of n
// empty slots for the wiring to fill). Then Wiring fills what is left, as the editor would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityPlayerHost
{
	public static class Scenes
	{
		const string Cam = "MainCamera | Camera | tag=MainCamera pos=0,0,-100";
		const string UI = "UIRoot/Camera | Camera UICamera | pos=0,0,0";
		const string P = "UIRoot/Camera/";

		static IEnumerable<string> Range(int n, Func<int, string> line) { return Enumerable.Range(0, n).Select(line); }

		// Designer texts of the coin packs (gems -> coins, as BuyYes pays them) and the gem packs (paid orders).
		static readonly string[] BuyPrices = { "25", "50", "250", "500", "6", "30", "68", "128" };
		static readonly string[] BuyGoods = { "16500", "37500", "198000", "412500", "50", "330", "860", "1800" };

		// DrawMap's record of one battle, inside its record panel.
		static readonly string[] RecordFields =
		{
			"planeSprite | UISprite", "endTimeLabel | UILabel", "scoreLabel | UILabel", "moneyLabel | UILabel", "gemLabel | UILabel",
			"killEnemyLabel | UILabel", "killTimeLabel | UILabel", "beHitCountLabel | UILabel", "beHitMaxSprite | UISprite",
			"totalTimeLabel | UILabel", "lv5TimeLabel | UILabel", "rankLabel | UILabel", "beKilledSprite | UISprite",
		};

		static readonly Dictionary<string, string[]> Specs = new Dictionary<string, string[]>
		{
			["Start"] = new[] { Cam, UI, P + "ResourceLoader | ResourceLoader" },

			["Load"] = new[] { Cam, UI, P + "SceneLoading | SceneLoading" },

			["Menu"] = new[]
			{
				Cam, "MediaPlayer | MediaPlayer | soundToggle=@soundToggle musicToggle=@musicToggle",
				"BillingResult | BillingResult",
				"PlaneCamera | Camera UIViewport | pos=0,0,-100", "PlaneCamera/topLeft | | pos=-20,30,100",
				"PlaneCamera/bottomRight | | pos=20,-10,100",
				UI,
				P + "panel_menu | MenuController PlayFillSprite | sprites=@titleFill",
				P + "panel_menu/title | UISprite | spriteName=title", P + "panel_menu/titleFill | UISprite | spriteName=titlefill fillAmount=0",
				P + "panel_menu/allFX", P + "panel_menu/allFX/startParticle | ParticleSystem UIParticle | loop=false duration=2",
				P + "panel_menu/allFX/titleParticle | ParticleSystem UIParticle | loop=false duration=2",
				P + "panel_menu/allFX/titleParticle2 | ParticleSystem UIParticle | loop=false duration=2",
			}.Concat(Range(3, i => P + $"panel_menu/allFX/starParticles_{i} | ParticleSystem")).Concat(new[]
			{
				P + "panel_menu/allButton", P + "panel_menu/allButton/startSprite | UISprite BoxCollider | spriteName=start",
				P + "panel_menu/allButton/storageSprite | UISprite BoxCollider | spriteName=storage",
				P + "panel_menu/allButton/rankSprite | UISprite BoxCollider | spriteName=rank",
				P + "panel_menu/allButton/analyzeSprite | UISprite BoxCollider | spriteName=analyze",
				P + "panel_menu/allButton/challengeButton | UISprite BoxCollider | spriteName=challenge",
				P + "panel_menu/allButton/exitButton | UISprite BoxCollider | spriteName=exit",
				P + "panel_menu/allButton/soundToggle | UIToggle UISprite BoxCollider | spriteName=sound",
				P + "panel_menu/allButton/musicToggle | UIToggle UISprite BoxCollider | spriteName=music",
				P + "panel_menu/grayCover | UISprite | off", P + "panel_menu/guideTip1 | UISprite | off",
				P + "panel_menu/guideTip2 | UISprite | off", P + "panel_menu/guideTip3 | UISprite | off",

				P + "panel_ready | ReadyController | off price=@notBuy3Panel/price djDesTweenPosition=@djDesPanel djDesTweenAlpha=@djDesPanel",
				P + "panel_ready/moneyLabel | UILabel", P + "panel_ready/gemLabel | UILabel",
				P + "panel_ready/startBn | UISprite BoxCollider | spriteName=startbn", P + "panel_ready/startBn/shiwanLabel | UILabel | off",
				P + "panel_ready/startBg | UISprite | off", P + "panel_ready/playFillSprite1 | PlayFillSprite",
				P + "panel_ready/playFillSprite2 | PlayFillSprite", P + "panel_ready/grayCover | UISprite | off",
				P + "panel_ready/daojuScrollView | UIScrollView", P + "panel_ready/daojuScrollView/gridDaoju | UIGrid",
			}).Concat(Range(6, i => P + $"panel_ready/daojuScrollView/gridDaoju/daoju{i + 1} | UISprite BoxCollider | spriteName=daoju{i + 1}"))
			.Concat(new[]
			{
				P + "panel_ready/djDesPanel | UISprite TweenPosition TweenAlpha | off TweenPosition.from=0,0,0 TweenPosition.to=0,60,0 " +
					"TweenPosition.duration=1.5 TweenAlpha.from=1 TweenAlpha.to=0 TweenAlpha.duration=1.5",
				P + "panel_ready/djDesPanel/djDesLabel | UILabel", P + "panel_ready/panel_money",
			}).Concat(Range(8, i => P + $"panel_ready/panel_money/{(i < 4 ? "BuyMoney" : "BuyGem")}{i % 4} | BuyMoney UISprite BoxCollider | index={i % 4} rmb={i >= 4}"))
			.Concat(Range(8, i => P + $"panel_ready/panel_money/{(i < 4 ? "BuyMoney" : "BuyGem")}{i % 4}/price | UILabel | text={BuyPrices[i]}"))
			.Concat(Range(8, i => P + $"panel_ready/panel_money/{(i < 4 ? "BuyMoney" : "BuyGem")}{i % 4}/goods | UILabel | text={BuyGoods[i]}"))
			.Concat(new[]
			{
				P + "panel_storage | StorageController | off", P + "storage2 | | off",
				P + "storage2/plane2Sprite | UISprite BoxCollider | spriteName=cabinet2 depth=3",
				P + "panel_genius | GeniusController | off", P + "panel_genius/askPanel | UISprite | off",
				P + "panel_genius/askPanel/askLabel | UILabel",
			}).Concat(Range(6, i => P + $"panel_genius/trees_{i} | GeniusTree | allGenius=[{(i == 5 ? 12 : 14)}]"))
			.Concat(new[]
			{
				P + "panel_rank | RankController | off", P + "panel_analyze | AnalyzeController | off",
				P + "panel_analyze/drawMap | DrawMap", P + "panel_analyze/drawMap/pointTemplate | ScorePoint UISprite BoxCollider | spriteName=point",
				P + "panel_analyze/drawMap/recordPanel | UISprite",
			}).Concat(RecordFields.Select(f => P + "panel_analyze/drawMap/recordPanel/" + f)).Concat(new[]
			{
				P + "panel_challenge | ChallengeController | off",
				P + "root3 | | off", P + "root3/panel_gift3 | GiftController UISprite | off", P + "root3/panel_gift4 | GiftController UISprite | off",
				P + "root3/notBuy2Panel | UISprite | off", P + "root3/notBuy2Panel/planeName | UILabel", P + "root3/notBuy2Panel/lastLabel | UILabel",
				P + "root3/notBuy2Panel/notBuy2Text1", P + "root3/notBuy2Panel/notBuy2Text1/text1TargetPlane | UISprite",
				P + "root3/notBuy2Panel/notBuy2Text2", P + "root3/notBuy2Panel/notBuy2Text2/text2PrePlane1 | UISprite",
				P + "root3/notBuy2Panel/notBuy2Text2/text2PrePlane2 | UISprite", P + "root3/notBuy2Panel/notBuy2Text2/text2TargetPlane | UISprite",
				P + "root3/notBuy3Panel | UISprite | off", P + "root3/notBuy3Panel/name1 | UILabel", P + "root3/notBuy3Panel/name2 | UILabel",
				P + "root3/notBuy3Panel/price | UILabel", P + "root3/notBuy3Panel/notBuy3TargetPlane | UISprite",
				P + "root3/notBuy3Panel/notBuy3Price | UISprite",
				P + "root3/buyConfirmPanel | UISprite | off", P + "root3/buyConfirmPanel/buyConfirmPrice | UILabel",
				P + "root3/buyConfirmPanel/buyConfirmGoods | UILabel", P + "root3/buyConfirmPanel/buyConfirmText1",
				P + "root3/buyConfirmPanel/buyConfirmText1/buyConfirmText1Price | UISprite",
				P + "root3/buyConfirmPanel/buyConfirmText1/buyConfirmText1Goods | UISprite", P + "root3/buyConfirmPanel/buyConfirmText2",
				P + "root3/buyConfirmPanel/buyConfirmText2/buyConfirmText2Price | UISprite",
				P + "root3/buyConfirmPanel/buyConfirmText2/buyConfirmText2Goods | UISprite",
				P + "root3/buyTipPanel | UISprite | off", P + "root3/buyTipPanel/buyTipLabel | UILabel",
				P + "root3/buyTipPanel/buyTipSprite | UISprite", P + "root3/tipPanel | UISprite | off",
				P + "panel_dialog | DialogController UISprite BoxCollider | off",
			}).ToArray(),

			["Main"] = new[]
			{
				"MainCamera | Camera ShakeCamera TweenPosition | tag=MainCamera pos=-0.5,0,-100 tp=@MainCamera TweenPosition.enabled=false",
				"MediaPlayer | MediaPlayer", "BillingResult | BillingResult", "MessageHandler | MessageHandler",
				"GameControl | GameControl TimeManager | hpSlider=@HUD/hpSlider expSlider=@HUD/expSlider scoreLabel=@HUD/scoreLabel " +
					"coinLabel=@HUD/coinLabel jewelLabel=@HUD/jewelLabel bombWidget=@HUD/bombButton frmWidget=@HUD/frmButton",
				"BackGround | MoveBackGround ScenesManager | pos=0,0,10 fx=@SceneFX sprites=@BackGround/bg;@BackGround/mask;@objs_0;@objs_1;@objs_2;@objs_3",
				"BackGround/bg | tk2dSprite | pos=0,0,20", "BackGround/mask | tk2dSprite | pos=0,0,15",
				"BackGround/objs_0 | tk2dSprite | pos=0,113.6,0", "BackGround/objs_1 | tk2dSprite | pos=0,113.6,0",
				"BackGround/objs_2 | tk2dSprite | pos=0,0,0", "BackGround/objs_3 | tk2dSprite | pos=0,0,0",
				"SceneFX | ParticleSystem | off",
				UI,
				P + "HUD/hpSlider | UISlider", P + "HUD/expSlider | UISlider | value=0", P + "HUD/scoreLabel | UILabel",
				P + "HUD/lvLabel | UILabel", P + "HUD/coinLabel | UILabel", P + "HUD/jewelLabel | UILabel",
				P + "HUD/cdManager | CoolDownManager", P + "HUD/bombButton | UISprite BoxCollider | off spriteName=bombbn",
				P + "HUD/frmButton | UISprite BoxCollider | spriteName=frmbn", P + "HUD/frmButton/frmBombCountLabel | UILabel",
				P + "TouchArea | TouchControl BoxCollider",
				P + "meteoriteWarning | UISprite | off spriteName=meteoritewarning", P + "bossWarning | UISprite | off spriteName=bosswarning",
				P + "tips | TipsControl | off",
				P + "panel_dialog | DialogController UISprite BoxCollider | off",
				P + "panel_revive | ReviveControl UISprite | off", P + "panel_revive/reviveButton | UISprite BoxCollider | spriteName=revivebn",
				P + "panel_result | ResultControl RewardControl UISprite | off", P + "panel_result/scoreLabel | UILabel TweenNum | TweenNum.enabled=false text=0",
				P + "panel_result/coinLabel | UILabel", P + "panel_result/jewelLabel | UILabel", P + "panel_result/expSlider | UISlider",
				P + "panel_result/resultFX | UIPlayParticle",
				P + "buyFrmPanel | UISprite | off", P + "maxFrmTips | UISprite | off",
			},

			["Demo"] = new[]
			{
				Cam, "OnCreatedDelegateExample | OnCreatedDelegateExample",
				"DemoPrefabs | | off", "DemoPrefabs/Explosion | ParticleSystem ParticleAutoDestruction | loop=false duration=1 startLifetime=1",
				"DemoPrefabs/Fire | ParticleSystem", "DemoPrefabs/Sparks | ParticleSystem ParticleAutoDestruction | loop=false duration=2 startLifetime=0.5",
				"DemoPrefabs/AudioPrefab | AudioSource OnSpawnedExample", "DemoPrefabs/ParticlePrefab | ParticleSystem OnSpawnedExample | loop=false duration=0.5 startLifetime=0.5",
				"Demo | Demo | effects=@Explosion;@Fire;@Sparks",
				"Audio | SpawnPool ReallySimpleAudioSpawner | poolName=Audio prefab=@AudioPrefab",
				"Particles | SpawnPool | poolName=Particles",
				"ParticleSpawner | ReallySimpleParticleSpawner | pos=10,0,0 prefab=@ParticlePrefab",
				"ParticleWaitTest | ParticleWaitTest | particleSystemPrefab=@ParticlePrefab",
				"AutoSpawnItem | AutoSpawnItem",
			},
		};

		/// Sound names the code plays; AutoPlaySound and SoundTrigger names of the scene's objects are added.
		static readonly string[] Sounds =
		{
			"burning", "机体残骸爆炸音效1", "hugeEnemyP-explode", "打飞机战斗3-2", "powerup", "electricArea",
			"UR (os) aether drum 01c", "ghost-waves", "ghostWing-1", "剑翼主剑刃的音效", "剑翼副剑刃的音效", "剑翼-光锤",
			"swordWing-1", "花翼子弹33", "花翼子弹1", "花翼子弹2", "rush-3", "子母弹", "指向",
		};

		/// Builds the named scene's objects in the current (empty) scene.
		public static void Build(string name)
		{
			if (!Specs.TryGetValue(name, out string[] spec)) throw new ArgumentException("no scene " + name);
			// Pools first: the controllers spawn from them as soon as they start.
			if (name == "Menu" || name == "Main" || name == "Demo") Prefabs.AddPools();
			var b = new Builder();
			foreach (string line in spec) b.Line(line);
			b.Finish(() => Extras(name, b));
		}

		/// What a table can't say: clips, toggle and tween targets.
		static void Extras(string name, Builder b)
		{
			foreach (MediaPlayer mp in b.All<MediaPlayer>()) mp.clips = Clips();
			if (name == "Menu")
			{
				MediaPlayer mp = b.All<MediaPlayer>().First();
				b.Get("soundToggle").GetComponent<UIToggle>().onChange.Add(new EventDelegate(mp, "OnEnableSound"));
				b.Get("musicToggle").GetComponent<UIToggle>().onChange.Add(new EventDelegate(mp, "OnEnableBGM"));
				b.Get("djDesPanel").GetComponent<TweenPosition>().onFinished.Add(
					new EventDelegate(b.Get("panel_ready").GetComponent<ReadyController>(), "TipLabelPlayOver"));
			}
			// The demo's audio prefab gets a silent half-second clip (22050 samples at 44100 Hz)
			// built in code, rather than an imported audio asset as in Unity.
			if (name == "Demo") b.Get("AudioPrefab").GetComponent<AudioSource>().clip = AudioClip.Create("demo-blip", 22050, 1, 44100, false, false);
		}

		static AudioClip[] Clips()
		{
			var names = new List<string>(Sounds);
			foreach (GameObject root in PlayerLoop.Roots())
				foreach (Component c in root.GetComponentsInChildren<Component>(true))
					if (c is AutoPlaySound || c is SoundTrigger)
						foreach (var f in c.GetType().GetFields().Where(f => f.FieldType == typeof(string)))
							if (f.GetValue(c) is string s && s.Length > 0) names.Add(s);
			// Each clip here is a silent, one-channel clip of 4410 samples at 44100 Hz (0.1 s)
			// made from its name alone, unlike a Unity scene, where clips come from the project's
			// audio assets with their real sound and length.
			return names.Distinct().Select(n => AudioClip.Create(n, 4410, 1, 44100, false, false)).ToArray();
		}

		/// Makes the declared objects of one scene, then settings, wiring and activation.
		internal sealed class Builder
		{
			readonly List<GameObject> objs = new List<GameObject>();
			readonly Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
			readonly List<KeyValuePair<GameObject, string>> settings = new List<KeyValuePair<GameObject, string>>();
			readonly List<GameObject> roots = new List<GameObject>(), off = new List<GameObject>();

			public void Line(string line)
			{
				string[] p = line.Split('|');
				GameObject go = Obj(p[0].Trim());
				if (p.Length > 1)
					foreach (string c in p[1].Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
					{
						Type t = Wiring.FindType(c);
						// A component type named twice for one object, or already on it, is added
						// only once here, unlike Unity's AddComponent, which adds another instance
						// of most component types each time it is called.
						if (go.GetComponent(t) == null) go.AddComponent(t);
					}
				if (p.Length > 2) settings.Add(new KeyValuePair<GameObject, string>(go, p[2]));
			}

			GameObject Obj(string path)
			{
				if (byPath.TryGetValue(path, out GameObject go)) return go;
				int slash = path.LastIndexOf('/');
				string name = path.Substring(slash + 1);
				if (slash < 0)
				{
					go = new GameObject(name);
					go.SetActive(false);   // activated once the whole scene is wired
					roots.Add(go);
				}
				else go = Wiring.NewChild(Obj(path.Substring(0, slash)), name);
				byPath[path] = go;
				objs.Add(go);
				return go;
			}

			public GameObject Get(string path)
			{
				var found = byPath.Where(kv => kv.Key == path || kv.Key.EndsWith("/" + path)).Select(kv => kv.Value).ToList();
				if (found.Count != 1) throw new ArgumentException("scene object '" + path + "': " + found.Count + " found");
				return found[0];
			}

			public IEnumerable<T> All<T>() { return objs.Select(o => o.GetComponent<T>()).Where(c => c != null); }

			public void Finish(Action extras)
			{
				foreach (GameObject go in objs)
					foreach (Component c in go.GetComponents<Component>()) if (c.GetType().Assembly == typeof(GameControl).Assembly) Wiring.ApplyDefaults(c);
				foreach (var kv in settings)
					foreach (string s in kv.Value.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Apply(kv.Key, s);
				extras();
				Wiring.Wire(objs);
				Wiring.EmptyStrings(PlayerLoop.Roots());
				foreach (GameObject go in off) go.SetActive(false);
				foreach (GameObject go in roots) if (!off.Contains(go)) go.SetActive(true);
			}

			void Apply(GameObject go, string s)
			{
				if (s == "off") { off.Add(go); return; }
				int eq = s.IndexOf('=');
				string key = s.Substring(0, eq), val = s.Substring(eq + 1);
				switch (key)
				{
					case "tag": go.tag = val; return;
					case "layer": go.layer = int.Parse(val); return;
					case "pos": go.transform.localPosition = (Vector3)Wiring.Convert(val, typeof(Vector3)); return;
				}
				object target = null;
				string member = key;
				int dot = key.IndexOf('.');
				if (dot > 0)
				{
					target = go.GetComponent(Wiring.FindType(key.Substring(0, dot)));
					member = key.Substring(dot + 1);
				}
				else target = go.GetComponents<Component>().FirstOrDefault(c => !(c is Transform) && Wiring.HasMember(c, member));
				if (target == null) throw new ArgumentException(go.name + ": nothing has " + key);
				var ft = target.GetType().GetField(member)?.FieldType;
				if (val.StartsWith("@"))
				{
					if (ft.IsArray)
					{
						string[] paths = val.Split(';');
						Array a = Array.CreateInstance(ft.GetElementType(), paths.Length);
						for (int i = 0; i < paths.Length; i++) a.SetValue(Wiring.Component(Get(paths[i].Substring(1)), ft.GetElementType()), i);
						ft = null;
						target.GetType().GetField(member).SetValue(target, a);
					}
					else target.GetType().GetField(member).SetValue(target, Wiring.Component(Get(val.Substring(1)), ft));
				}
				else if (val.StartsWith("[") && ft != null && ft.IsArray)
					target.GetType().GetField(member).SetValue(target, Array.CreateInstance(ft.GetElementType(), int.Parse(val.Trim('[', ']'))));
				else Wiring.SetMember(target, member, val);
			}
		}
	}
}
