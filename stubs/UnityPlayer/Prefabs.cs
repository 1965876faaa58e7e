// Stand-in of the Unity player's prefabs, built in code: the five PoolManager pools of the game scenes and every prefab the game's code spawns from them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using PathologicalGames;

namespace UnityPlayerHost
{
	/// <summary>
	/// AddPools puts the pools Planes, Shooters, Bullets, Items and FX into the current scene. A prefab is a
	/// template object kept under an inactive holder (so its components never wake), carrying the components
	/// its code reads with the values a prefab asset would hold; a pool copies it on Spawn.
	/// Layers: 9 the player's side and its shields (the enemies' bullets and beams stop at them, the
	/// player's shots pass), 10 enemy planes, 11 batteries and meteorites, 12 the galaxy heart, 13 the
	/// big rock of meteor wave 5, which SimpleBullet.CanBeHitMeteorite moves there.
	/// Bullets, effects and pickups stay on layer 0, which no mask of the code holds.
	/// </summary>
	public static class Prefabs
	{
		const int PlayerSide = 9, EnemyPlane = 10, Battery = 11, Heart = 12;
		const float BatteryRadius = 1.5f;

		static Transform holder;

		public static void AddPools()
		{
			holder = new GameObject("Prefabs").transform;
			holder.gameObject.SetActive(false);
			AddPool("Planes", Planes());
			AddPool("Shooters", Shooters());
			AddPool("Bullets", Bullets());
			AddPool("Items", Items());
			AddPool("FX", Effects());
		}

		static void AddPool(string poolName, IEnumerable<GameObject> prefabs)
		{
			var go = new GameObject(poolName + "Pool");
			go.SetActive(false);
			SpawnPool pool = go.AddComponent<SpawnPool>();
			pool.poolName = poolName;
			go.SetActive(true);
			foreach (GameObject prefab in prefabs)
			{
				Serialized(prefab);
				pool.AddPrefab(prefab.transform);
			}
		}

		/// As the editor saves a prefab: a public string, array or list field of the game's components
		/// that was left null holds an empty one (e.g. a shooter's hitFXName is "", not null).
		static void Serialized(GameObject prefab)
		{
			foreach (Component c in prefab.GetComponentsInChildren<Component>(true))
			{
				if (c.GetType().Assembly != typeof(Player).Assembly) continue;
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (f.IsInitOnly || f.GetValue(c) != null) continue;
					Type t = f.FieldType;
					if (t == typeof(string)) f.SetValue(c, "");
					else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
				}
			}
		}

		// ------------------------------------------------------------------ Planes

		static readonly string[] Menu = { "", "(Menu)" };

		/// name, type, subType: EnemyType41..44 are type 4 with subtypes 1..4 (Enemy.SetAddition).
		static readonly (string name, int type, int subType)[] EnemyTable =
		{
			("EnemyType1", 1, 0), ("EnemyType1(Menu)", 1, 0), ("EnemyType2", 2, 0), ("EnemyType3", 3, 0),
			("EnemyType41", 4, 1), ("EnemyType42", 4, 2), ("EnemyType43", 4, 3), ("EnemyType44", 4, 4),
		};

		/// Per enemy type 1..4: body radius, battery slots (as many as the code ever fills: one, two, three,
		/// six for type 4's random 4..6 and the six of combination 404) and the rects burning effects take.
		/// The slots hang under the body, apart from it by more than a shot's reach, so a shot from below
		/// that reaches a battery hits it before the body.
		static readonly float[] EnemyRadius = { 0, 3, 4, 5, 8 };
		static readonly float[][] EnemySlots =
		{
			null,
			new float[] { 0, -6.5f },
			new float[] { -3, -7, 3, -7 },
			new float[] { -5, -7, 0, -8.5f, 5, -7 },
			new float[] { -10, -6, -6, -10, -2, -11.5f, 2, -11.5f, 6, -10, 10, -6 },
		};
		static readonly Rect[][] EnemyAreas =
		{
			null,
			new Rect[] { new Rect(-2, -2, 4, 4) },
			new Rect[] { new Rect(-4, -3, 8, 6) },
			new Rect[] { new Rect(-6, -4, 12, 8) },
			new Rect[] { new Rect(-11, -4, 8, 6), new Rect(3, -4, 8, 6), new Rect(-4, -8, 8, 10) },
		};

		static IEnumerable<GameObject> Planes()
		{
			foreach (string m in Menu)
			{
				yield return Wind("Player_Wind" + m);
				yield return Light("Player_Light" + m);
				yield return Knife("Player_Knife" + m);
				yield return Star("Player_Star" + m);
				yield return Flower("Player_Shadow" + m);
				yield return Ghost("Player_Ghost" + m);
			}
			foreach (var e in EnemyTable) yield return EnemyPlaneOf(e.name, e.type, e.subType);

			ShadowGreen green = Escort<ShadowGreen>("ShadowGreen", 1);
			green.shooters = new SimpleShooter[] { EscortGun(green, -1.5f), EscortGun(green, 1.5f) };
			yield return green.gameObject;
			yield return Escort<ShadowBlue>("ShadowBlue", 2).gameObject;
			ShadowRed red = Escort<ShadowRed>("ShadowRed", 3);
			red.hp = red.gameObject.AddComponent<Health>();
			red.radius = 3;
			red.speed = 40;
			Circle(red.gameObject, 2);
			yield return red.gameObject;
			ShadowBlack black = Escort<ShadowBlack>("ShadowBlack", 4);
			black.shootPoint = new Transform[] { Obj("ShootL", black.transform, -2, 1, 20).transform, Obj("ShootR", black.transform, 2, 1, -20).transform };
			yield return black.gameObject;
			ShadowGreenItem green2 = Escort<ShadowGreenItem>("ShadowGreen2", 1);
			green2.shooter = EscortGun(green2, 0);
			yield return green2.gameObject;
			ShadowBlueItem blue2 = Escort<ShadowBlueItem>("ShadowBlue2", 2);
			blue2.duration = 10;
			yield return blue2.gameObject;
		}

		/// The player's plane: the Plane* class on the root with its sprite, Health, StatusEffects and hit
		/// circle; layer 9, tag Player (SimpleStar spares that tag).
		static T PlayerPlane<T>(string name) where T : Player
		{
			GameObject go = Template(name, PlayerSide, "Player");
			T p = go.AddComponent<T>();
			p.sprite = Sprite(go, "plane");
			p.hp = go.AddComponent<Health>();
			p.hp.statusEffects = go.AddComponent<StatusEffects>();
			Circle(go, 1.5f);
			return p;
		}

		/// A gun of the player's side: shoots from its own place along its own up.
		static T Gun<T>(Component owner, string name, float x, float y, float angle, string bullet, float wait, float speed, int bulletId) where T : SimpleShooter
		{
			T s = Obj(name, owner.transform, x, y, angle).AddComponent<T>();
			s.bulletName = bullet;
			s.waitTime = wait;
			s.speed = speed;
			s.bulletId = bulletId;
			s.hitFXName = "BulletHit";
			return s;
		}

		static GameObject Wind(string name)
		{
			PlaneWind p = PlayerPlane<PlaneWind>(name);
			// Slots 0..3 as InitShooters indexes them: 0 the main pair, 1..3 wider and turned outwards.
			p.leftShooters = new SimpleShooter[4];
			p.rightShooters = new SimpleShooter[4];
			for (int i = 0; i < 4; i++)
			{
				p.leftShooters[i] = Gun<SimpleShooter>(p, "Left" + i, -1.2f - 1.2f * i, 2 - 0.6f * i, 6 * i, "PlayerBullet", 0.1f, 96, 16);
				p.rightShooters[i] = Gun<SimpleShooter>(p, "Right" + i, 1.2f + 1.2f * i, 2 - 0.6f * i, -6 * i, "PlayerBullet", 0.1f, 96, 16);
			}
			p.bigShooter = Gun<SimpleShooter>(p, "Big", 0, 3, 0, "PlayerBullet", 1, 110, 30);
			return p.gameObject;
		}

		static GameObject Light(string name)
		{
			PlaneLight p = PlayerPlane<PlaneLight>(name);
			// Slot 0 is the pooled main laser (Laser1..5) that Init spawns; 1 and 2 the side lasers, off
			// until level 3 with talent 3.
			p.lasers = new SimpleLaser[]
			{
				null,
				Laser(Obj("LaserL", p.transform, -3, 1, 0), "Enemy", 50, 1200, "LaserHit", 0),
				Laser(Obj("LaserR", p.transform, 3, 1, 0), "Enemy", 50, 1200, "LaserHit", 0),
			};
			p.lasers[1].gameObject.SetActive(false);
			p.lasers[2].gameObject.SetActive(false);
			return p.gameObject;
		}

		static GameObject Knife(string name)
		{
			PlaneKnife p = PlayerPlane<PlaneKnife>(name);
			p.line = Obj("Line", p.transform).AddComponent<tk2dSlicedSprite>();
			p.line.SetSprite("knifeLine");
			// Talent 11: a missile turret that fires while a battery or rock is within reach.
			GameObject t = Obj("Trigger", p.transform, 0, 2, 0);
			p.trigger = t.AddComponent<ShooterTrigger>();
			p.trigger.radius = 60;
			p.trigger.enabled = false;
			MissileShooter ms = t.AddComponent<MissileShooter>();
			ms.bulletName = "KnifeMissile";
			ms.waitTime = 0.6f;
			ms.speed = 70;
			ms.damage = 60;
			ms.hitFXName = "BulletHit";
			p.trigger.shooter = ms;
			return p.gameObject;
		}

		static GameObject Star(string name)
		{
			PlaneStar p = PlayerPlane<PlaneStar>(name);
			// PlaneStar fires its stars itself; its shooter field holds a star gun nobody starts.
			p.shooter = Gun<StarShooter>(p, "Shooter", 0, 3, 0, "Star1", 1.5f, 0, 0);
			return p.gameObject;
		}

		static GameObject Flower(string name)
		{
			PlaneShadow p = PlayerPlane<PlaneShadow>(name);
			p.shooter = Gun<FlowerShooter>(p, "Shooter", 0, 3, 0, "PlayerBullet", 0.11f, 100, 20);
			p.fShooter = Gun<FlowerShooter>(p, "FShooter", 0, 2, 0, "PlayerBullet", 0.25f, 100, 14);
			return p.gameObject;
		}

		static GameObject Ghost(string name)
		{
			PlaneGhost p = PlayerPlane<PlaneGhost>(name);
			GhostShooter g = Gun<GhostShooter>(p, "Shooter", 0, 3, 0, "GhostBullet1", 0.25f, 100, 15);
			g.superBullet = "SuperBullet";
			p.shooter = g;
			// 0: the energy shot ahead, 1 and 2: the side missiles.
			p.energyShootPoints = new Transform[]
			{
				Obj("Energy0", p.transform, 0, 4, 0).transform,
				Obj("Energy1", p.transform, -3, 1, 40).transform,
				Obj("Energy2", p.transform, 3, 1, -40).transform,
			};
			return p.gameObject;
		}

		/// An enemy plane: Enemy, Health and SimpleAI on the root (layer 10, tag Enemy) and battery slots
		/// facing down, whose place and turn the Shooters pool's batteries take.
		static GameObject EnemyPlaneOf(string name, int type, int subType)
		{
			GameObject go = Template(name, EnemyPlane, "Enemy");
			Enemy e = go.AddComponent<Enemy>();
			e.type = type;
			e.subType = subType;
			e.hp = go.AddComponent<Health>();
			e.ai = go.AddComponent<SimpleAI>();
			// Keeps the whole body and its batteries on the 64-unit wide screen; the ready screen's preview camera sees x -20..20,
			// y -10..30 above the plane shown at (0, 10).
			float[] s = EnemySlots[type];
			float half = 30 - Math.Max(EnemyRadius[type], s.Where((v, i) => i % 2 == 0).Max(v => Math.Abs(v)) + BatteryRadius);
			e.ai.area = name.EndsWith("(Menu)") ? new Rect(-15, 18, 30, 8) : new Rect(-half, 10, 2 * half, 30);
			if (name.EndsWith("(Menu)")) e.ai.startY = 40;
			Sprite(go, "enemy" + type);
			Circle(go, EnemyRadius[type]);
			e.areas = EnemyAreas[type];
			e.batterys = new Transform[s.Length / 2];
			for (int i = 0; i < e.batterys.Length; i++)
				e.batterys[i] = Obj("Battery" + i, go.transform, s[2 * i], s[2 * i + 1], 180).transform;
			return go;
		}

		static T Escort<T>(string name, int type) where T : ShadowPlane
		{
			GameObject go = Template(name, PlayerSide, "Player");
			T s = go.AddComponent<T>();
			s.tpye = type;
			Sprite(go, "shadow" + type);
			return s;
		}

		static SimpleShooter EscortGun(Component escort, float x)
		{
			return Gun<FlowerShooter>(escort, "Shooter" + (x < 0 ? "L" : x > 0 ? "R" : ""), x, 2, 0, "PlayerBullet", 0.2f, 100, 14);
		}

		// ------------------------------------------------------------------ Shooters (enemy batteries)

		/// Each battery shoots its own bullet prefab, so the acceleration and fading one kind sets never
		/// reach another kind's bullets.
		static readonly (string name, Type type, string bullet)[] BatteryTable =
		{
			("OneShooter", typeof(OneShooter), "OneBullet"),
			("ShotShooter", typeof(ShotShooter), "ShotBullet"),
			("MultiShooter", typeof(MultiShooter), "MultiBullet"),
			("ScatterShooter", typeof(ScatterShooter), "ScatterBullet"),
			("PointShooter", typeof(PointShooter), "PointBullet"),
			("DisappearShooter", typeof(DisappearShooter), "DisappearBullet"),
			("LaserShooter", typeof(LaserShooter), ""),
			("ShrapnelShooter", typeof(ShrapnelShooter), "ShrapnelBullet"),
			("CircleShooter", typeof(CircleShooter), "CircleBullet"),
			("MineShooter", typeof(MineShooter), "MineBullet"),
			("RegularShooter", typeof(RegularShooter), "RegularBullet"),
			("PartitionShooter", typeof(PartitionShooter), "PartitionBullet"),
			("ShapeShooter", typeof(ShapeShooter), "ShapeBullet"),
			// No pattern class of its own: a plain SimpleShooter.
			("TaiJiShooter", typeof(SimpleShooter), "TaiJiBullet"),
		};

		static IEnumerable<GameObject> Shooters()
		{
			foreach (var b in BatteryTable)
			{
				GameObject go = Template(b.name, Battery, "Enemy");
				var s = (SimpleShooter)go.AddComponent(b.type);
				s.hp = go.AddComponent<Health>();
				s.bulletName = b.bullet;
				s.shootPoint = Obj("ShootPoint", go.transform, 0, 2, 0).transform;
				s.waitTime = 1;
				Sprite(go, "battery");
				Circle(go, BatteryRadius);
				if (s is CircleShooter) ((CircleShooter)s).num = 16;
				if (s is LaserShooter)
				{
					var ls = (LaserShooter)s;
					ls.line = Obj("Line", go.transform);
					Sprite(ls.line, "laserLine");
					ls.laser = Laser(Obj("Laser", go.transform), "Player", 20, 1200, "", 6).gameObject;
					ls.line.SetActive(false);
					ls.laser.SetActive(false);
				}
				if (b.name == "TaiJiShooter")
				{
					// A steady stream down its barrel, with a firing sound.
					s.speed = 40;
					s.waitTime = 0.3f;
					s.bulletId = 13;
					s.soundTrigger = go.AddComponent<SoundTrigger>();
					s.soundTrigger.soundName = "指向";
				}
				yield return go;
			}
		}

		// ------------------------------------------------------------------ Bullets

		static IEnumerable<GameObject> Bullets()
		{
			// The enemies' bullets, one prefab a battery kind (hitId sprites as the shooters set them).
			yield return EnemyBullet<SimpleBullet>("OneBullet", 0).gameObject;
			yield return EnemyBullet<SimpleBullet>("ShotBullet", 1).gameObject;
			yield return EnemyBullet<SimpleBullet>("MultiBullet", 2).gameObject;
			yield return EnemyBullet<SimpleBullet>("ScatterBullet", 3).gameObject;
			SimpleBullet point = EnemyBullet<SimpleBullet>("PointBullet", 4);
			TraceBullet trace = point.gameObject.AddComponent<TraceBullet>();
			trace.bullet = point;
			trace.delayTrace = 0.6f;
			yield return point.gameObject;
			SimpleBullet fading = EnemyBullet<SimpleBullet>("DisappearBullet", 5);
			fading.gameObject.AddComponent<DisappearBullet>().sprite = fading.sprite;
			yield return fading.gameObject;
			yield return EnemyBullet<ShrapnelBullet>("ShrapnelBullet", 7, b => b.bulletName = "ShrapnelPiece").gameObject;
			yield return EnemyBullet<SimpleBullet>("ShrapnelPiece", 7).gameObject;
			yield return EnemyBullet<SimpleBullet>("CircleBullet", 8).gameObject;
			yield return EnemyBullet<MineBullet>("MineBullet", 9, b => b.bulletName = "Mine").gameObject;
			yield return Mine();
			yield return EnemyBullet<SimpleBullet>("RegularBullet", 10).gameObject;
			yield return EnemyBullet<SimpleBullet>("PartitionBullet", 11).gameObject;
			yield return EnemyBullet<SimpleBullet>("ShapeBullet", 12).gameObject;
			yield return EnemyBullet<SimpleBullet>("TaiJiBullet", 13).gameObject;

			// The player's side.
			yield return PlayerBullet<SimpleBullet>("PlayerBullet", 16, 1).gameObject;
			yield return PlayerBullet<SimpleBullet>("GhostBullet1", 16, 1).gameObject;
			yield return PlayerBullet<SimpleBullet>("GhostBullet2", 17, 1.3f).gameObject;
			yield return PlayerBullet<SimpleBullet>("GhostBullet3", 18, 1.6f).gameObject;
			yield return PlayerBullet<SuperBullet>("SuperBullet", 30, 2.5f).gameObject;
			yield return PlayerBullet<SimpleBullet>("EnergyBullet", 30, 3, b => { b.speed = 80; b.distance = 200; }).gameObject;
			yield return PlayerBullet<SimpleBullet>("RainBullet", 22, 1.5f).gameObject;
			yield return Missile("MissileEnergy", 0.3f);
			yield return Missile("MissileSideEnergy", 0.2f);
			yield return Missile("MissileBlack", 0.3f);
			yield return Missile("KnifeMissile", 0.4f);
			foreach (string n in new[] { "Laser1", "Laser2", "Laser3", "Laser5" })
				yield return Laser(Template(n), "Enemy", 50, 1200, "LaserHit", 0).gameObject;

			// Stars and blades: SimpleStar hurts what its circle touches during attackTime, then goes back.
			yield return Star("Star1", 8, 0.5f, 0.1f).gameObject;
			for (int i = 1; i <= 3; i++)
			{
				yield return StarBulletOf("StarBullet" + i, "StarHit" + i, 3 + 2 * i);
				yield return StarHit("StarHit" + i, 4 + 2 * i, 3 + 2 * i);
			}
			yield return Star("knife1", 2.5f, 0.3f, 0.05f).gameObject;
			SimpleStar red = Star("knife2", 2.5f, 0.3f, 0.05f);
			red.gameObject.AddComponent<KnifeRed>();
			yield return red.gameObject;
			yield return Star("knife3", 3, 0.3f, 0.05f).gameObject;
			yield return Star("hammer", 4, 0.4f, 0.1f).gameObject;
			yield return Star("bigSword", 10, 0.6f, 0.2f).gameObject;
			// The light sword (no attack step spawns it: PlaneKnife's light strike does): a blade that cuts
			// what it touches and hides after its time.
			GameObject light = Template("lightSword");
			Sprite(light, "lightSword");
			Circle(light, 4);
			SimpleKnife sk = light.AddComponent<SimpleKnife>();
			sk.damage = 100;
			sk.duration = 0.4f;
			yield return light;

			// Bombs and the star wing's energy bombs.
			yield return Blast("FRMBomb", "hugeEnemyP-explode").AddComponent<FRMHurt>().gameObject;
			GameObject big = Blast("BigBomb", null);
			big.AddComponent<BigBomb>();
			big.AddComponent<BigBombHurt>();
			yield return big;
			GameObject rain = Template("RainBomb");
			BombShooter rs = rain.AddComponent<BombShooter>();
			rs.bulletName = "RainBullet";
			rs.num = 15;
			// The rain rises from under the screen's bottom edge along the bomb's up, over the whole width.
			rs.rect = new Rect(-32, -62, 64, 4);
			rs.randomBullet = true;
			rs.damage = 80;
			AutoDespawn(rain, "Bullets", 5);
			yield return rain;
			yield return Shield("ShieldBomb", 9, 5);
			GameObject laserBomb = Laser(Template("LaserBomb"), "Enemy", 160, 1200, "LaserHit", 0).gameObject;
			SimpleLaser lb = laserBomb.GetComponent<SimpleLaser>();
			lb.damage = 150;
			lb.castAll = true;
			AutoDespawn(laserBomb, "Bullets", 5);
			yield return laserBomb;
			foreach (string n in new[] { "EnergyBomb", "EnergyBomb2", "EnergyBomb3" })
			{
				GameObject eb = Blast(n, null);
				EnergyBomb b = eb.AddComponent<EnergyBomb>();
				b.radius = n == "EnergyBomb2" ? 60 : 40;
				yield return eb;
			}

			// Shields: circles of the player's side that the enemies' bullets hit.
			yield return Shield("Shield", 8, 3);
			yield return Shield("Shield3", 6, 3);
			yield return Shield("Shield4", 5, 3);
			yield return Shield("ShieldWind", 7, 2);

			// Meteorites: battery-layer rocks that fly as bullets at the player and take the player's hits.
			yield return Rock("Meteorite");
			yield return Rock("MeteoriteEnd");
		}

		static SimpleBullet BulletOf<T>(string name, string targetTag, int hitId, float radius) where T : SimpleBullet
		{
			GameObject go = Template(name);
			T b = go.AddComponent<T>();
			b.targetTag = targetTag;
			b.radius = radius;
			b.sprite = Sprite(go, SimpleBullet.bulletSprites[hitId]);
			return b;
		}

		/// Flies at the player (mask: layers 9 and 13); Acceleration for the shooters that slow or speed
		/// it up.
		static T EnemyBullet<T>(string name, int hitId, Action<T> set = null) where T : SimpleBullet
		{
			var b = (T)BulletOf<T>(name, "Player", hitId, 0.8f);
			b.distance = 200;
			b.life = 10;
			Acceleration a = b.gameObject.AddComponent<Acceleration>();
			a.bullet = b;
			b.acceleration = a;
			if (set != null) set(b);
			return b;
		}

		/// Flies at enemy planes, batteries and rocks (layers 10, 11, 13).
		static T PlayerBullet<T>(string name, int hitId, float radius, Action<T> set = null) where T : SimpleBullet
		{
			var b = (T)BulletOf<T>(name, "Enemy", hitId, radius);
			b.distance = 150;
			b.life = 3;
			if (set != null) set(b);
			return b;
		}

		static GameObject Missile(string name, float delayToLock)
		{
			SimpleBullet b = PlayerBullet<SimpleBullet>(name, 21, 1.5f, x => { x.speed = 70; x.distance = 200; });
			SimpleMissile m = b.gameObject.AddComponent<SimpleMissile>();
			m.bullet = b;
			m.delayToLock = delayToLock;
			return b.gameObject;
		}

		static GameObject Mine()
		{
			GameObject go = Template("Mine");
			SimpleMine m = go.AddComponent<SimpleMine>();
			m.radius = 6;
			m.rate = 0.5f;
			m.duration = 1.5f;
			Sprite(go, "mine");
			go.AddComponent<AutoPlayParticles>().ps = Particles(go, true, 1);
			return go;
		}

		static SimpleLaser Laser(GameObject go, string targetTag, float width, float length, string fxName, int hitId)
		{
			SimpleLaser l = go.AddComponent<SimpleLaser>();
			l.sprite = go.AddComponent<tk2dSlicedSprite>();
			l.sprite.SetSprite(targetTag == "Player" ? "enemyLaser" : "laser");
			l.targetTag = targetTag;
			l.width = width;
			l.length = length;
			l.fxName = fxName;
			l.hitId = hitId;
			// Hit sparks: they run from the start and the laser turns their emission on at what it hits.
			l.ps = Particles(Obj("Spark", go.transform), true, 1);
			l.ps.playOnAwake = true;
			return l;
		}

		static SimpleStar Star(string name, float radius, float duration, float attackTime)
		{
			GameObject go = Template(name);
			SimpleStar s = go.AddComponent<SimpleStar>();
			s.duration = duration;
			s.attackTime = attackTime;
			Sprite(go, name);
			Circle(go, radius);
			return s;
		}

		/// The star wing's shot: its glow (fx) closes in on the spot, then the hit star goes off there.
		static GameObject StarBulletOf(string name, string hitName, float size)
		{
			GameObject go = Template(name);
			StarBullet s = go.AddComponent<StarBullet>();
			GameObject fx = Obj("FX", go.transform, -30, 50, 0);
			s.fx = fx.transform;
			s.ps = Particles(fx, true, 1);
			s.normalSpeed = 10;
			s.normalSize = size;
			s.HITName = hitName;
			return go;
		}

		static GameObject StarHit(string name, float radius, float size)
		{
			SimpleStar s = Star(name, radius, 0.6f, 0.15f);
			ReSizeStar r = s.gameObject.AddComponent<ReSizeStar>();
			r.star = s;
			r.ps = Particles(s.gameObject, false, 0.6f);
			r.normalSpeed = 20;
			r.normalSize = size;
			r.colliderRadius = radius;
			r.scale = 1;
			return s.gameObject;
		}

		/// A bomb's blast: particles that play on spawn (and a sound when given).
		static GameObject Blast(string name, string sound)
		{
			GameObject go = Template(name);
			Sprite(go, name);
			go.AddComponent<AutoPlayParticles>().ps = Particles(go, false, 2);
			if (sound != null) go.AddComponent<AutoPlaySound>().soundName = sound;
			return go;
		}

		static GameObject Shield(string name, float radius, float seconds)
		{
			GameObject go = Template(name, PlayerSide, "Player");
			Sprite(go, name);
			Circle(go, radius);
			AutoDespawn(go, "Bullets", seconds);
			return go;
		}

		static GameObject Rock(string name)
		{
			GameObject go = Template(name, Battery, "Enemy");
			Meteorite m = go.AddComponent<Meteorite>();
			m.sprite = Sprite(Obj("Rock", go.transform), "meteorolite-1");
			m.sb = go.AddComponent<SimpleBullet>();
			m.sb.targetTag = "Player";
			m.sb.sprite = m.sprite;
			m.sb.distance = 300;
			m.sb.life = 30;
			m.sb.aliveWidth = 50;
			m.sb.aliveHeight = 70;
			m.health = go.AddComponent<Health>();
			Circle(go, 9);
			return go;
		}

		// ------------------------------------------------------------------ Items

		static IEnumerable<GameObject> Items()
		{
			// The heart stands at the top of the screen, behind the enemies' spots; the controller spawns at the centre.
			GameObject mode1 = Template("Mode1Controller");
			GameObject heart = Obj("Heart", mode1.transform, 0, 40, 0, Heart);
			heart.AddComponent<HeartOfGalaxy>().hitFXName = "BulletHit";
			Sprite(heart, "heartOfGalaxy");
			Circle(heart, 6);
			yield return mode1;
			// Mode 2 has no controller code of its own (its rule, the three-finger bomb, is TouchControl's).
			yield return Template("Mode2Controller");
			yield return Template("Mode3Controller").AddComponent<Mode3Controller>().gameObject;
			// Marks carried by batteries and spots (Health gives the carried ones back; Target goes by itself).
			yield return Marker("Mode3Target");
			yield return Marker("GalaxyShield");
			GameObject target = Marker("Target");
			AutoDespawn(target, "Items", 1.5f);
			yield return target;
			GameObject spawner = Template("MeteoriteSpawner");
			MeteoriteSpawner ms = spawner.AddComponent<MeteoriteSpawner>();
			// Turned about so the rocks it places fly down the screen.
			ms.spawnPoint = Obj("SpawnPoint", spawner.transform, 0, 60, 180).transform;
			yield return spawner;
			// Pickups: kind and value as PickupItem gives them; the bomb ones draw their bomb type.
			yield return Pickup<PickupItem>("ExpItem", PickupItem.Kind.Exp, 20, "exp");
			yield return Pickup<PickupItem>("HPItem", PickupItem.Kind.HP, 2, "hp");
			yield return Pickup<PickupItem>("HPItemBall", PickupItem.Kind.HPBall, 20, "hpBall");
			yield return Pickup<PickupItem>("CoinItem", PickupItem.Kind.Coin, 1, "coin");
			yield return Pickup<PickupItem>("JewelItem", PickupItem.Kind.Jewel, 1, "jewel");
			// BombItem's own Apply gives the bomb; its kind only has to be a taken one that is not health.
			yield return Pickup<BombItem>("BombItem", PickupItem.Kind.Exp, 0, BombItem.spriteNames[0]);
			yield return Pickup<BombItem>("Mode3Item1", PickupItem.Kind.Exp, 0, BombItem.spriteNames[0]);
			// The mark of a held bomb riding beside the plane (Player.EatBomb sets its icon).
			yield return Pickup<PickupItem>("BombItemSmall", PickupItem.Kind.StoredBomb, 1, BombItem.spriteNames[0]);
		}

		static GameObject Pickup<T>(string name, PickupItem.Kind kind, float value, string sprite) where T : PickupItem
		{
			GameObject go = Template(name);
			T p = go.AddComponent<T>();
			p.kind = kind;
			p.value = value;
			Sprite(go, sprite);
			return go;
		}

		static GameObject Marker(string name)
		{
			GameObject go = Template(name);
			Sprite(go, name);
			return go;
		}

		// ------------------------------------------------------------------ FX

		static readonly string[] Wings =
		{
			"WingWind1", "WingWind2", "WingLight1", "WingLight2", "WingLight3", "WingKnife1", "WingKnife2",
			"WingStar1", "WingStar2", "WingStar3", "WingFlower1", "WingFlower2", "WingFlower3", "WingGhost1", "WingGhost2",
		};

		static IEnumerable<GameObject> Effects()
		{
			yield return Fx("LVUPFX", false, 1, 1.5f);
			yield return Fx("RushFX", true, 1, 0);
			yield return Fx("Explode2", false, 1, 2);
			yield return Fx("Explode3", false, 1.5f, 2.5f);
			yield return Fx("Burning1", true, 1, 0);
			yield return Fx("Burning2", true, 1, 0);
			// Wings follow the plane and fade while it is invincible.
			foreach (string w in Wings)
			{
				GameObject wing = Fx(w, true, 1, 0);
				wing.AddComponent<ChangeParticleAlpha>();
				yield return wing;
			}
			for (int i = 1; i <= 4; i++) yield return Fx("MeteoriteFX" + i, true, 1, 0);
			GameObject rockHit = Fx("MeteoriteExplode", false, 0.5f, 1);
			rockHit.AddComponent<AutoPlaySound>().soundName = "机体残骸爆炸音效1";
			yield return rockHit;
			yield return Fx("BulletHit", false, 0.3f, 0.4f);
			// Beam hit sparks: the laser itself takes them back.
			yield return Fx("LaserHit", true, 1, 0);
			GameObject pieces = Template("Pieces");
			BombPiece bp = pieces.AddComponent<BombPiece>();
			bp.sprite = Sprite(pieces, "piece-2");
			bp.ps = Particles(pieces, true, 1);
			bp.speed = 20;
			bp.angleSpeed = 180;
			bp.lifeTime = 2;
			yield return pieces;
		}

		/// Particles that play on spawn; a non-looping one goes back to the FX pool after despawnAfter.
		static GameObject Fx(string name, bool loop, float duration, float despawnAfter)
		{
			GameObject go = Template(name);
			go.AddComponent<AutoPlayParticles>().ps = Particles(go, loop, duration);
			if (despawnAfter > 0) AutoDespawn(go, "FX", despawnAfter);
			return go;
		}

		// ------------------------------------------------------------------ building blocks

		static GameObject Template(string name, int layer = 0, string tag = null)
		{
			return Obj(name, holder, 0, 0, 0, layer, tag);
		}

		static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float angle = 0, int layer = 0, string tag = null)
		{
			var go = new GameObject(name);
			go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, 0);
			go.transform.localEulerAngles = new Vector3(0, 0, angle);
			go.layer = layer;
			if (tag != null) go.tag = tag;
			return go;
		}

		static tk2dSprite Sprite(GameObject go, string spriteName)
		{
			tk2dSprite s = go.AddComponent<tk2dSprite>();
			s.SetSprite(spriteName);
			return s;
		}

		static CircleCollider2D Circle(GameObject go, float radius)
		{
			CircleCollider2D c = go.AddComponent<CircleCollider2D>();
			c.radius = radius;
			return c;
		}

		/// A system the code plays (AutoPlayParticles, StarBullet, ReSizeStar, BombPiece).
		static ParticleSystem Particles(GameObject go, bool loop, float duration)
		{
			ParticleSystem ps = go.AddComponent<ParticleSystem>();
			ps.playOnAwake = false;
			ps.loop = loop;
			ps.duration = duration;
			ps.startLifetime = Mathf.Min(duration, 1);
			return ps;
		}

		static void AutoDespawn(GameObject go, string poolName, float seconds)
		{
			AutoDespawned a = go.AddComponent<AutoDespawned>();
			a.poolName = poolName;
			a.delay = seconds;
		}
	}
}
