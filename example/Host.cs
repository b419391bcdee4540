// The host's part, as the engine would do it: builds in code the objects that the garage and race
// scenes and their prefabs hold, with blank placeholder art, runs the frame loop, and turns the
// player's typed commands into the taps and tilts of the game's buttons and sensor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// One frame step of 1/60 s before Time.timeScale scales it in Engine.Frame; "wait 1" runs
	/// Math.Round(1 / (1/60)) = 60 frames, and "wait 0.01" rounds 0.6 up to 1 frame.
	/// </summary>
	const float FrameTime = 1f / 60f;
	/// <summary>
	/// Printed for any line that no branch of Command takes, and for an "ad" line that Ad turns
	/// down.
	/// </summary>
	const string Usage = "usage: garage | race | next | prev | select | unlock | wnext | wprev | wselect | wunlock | cnext | cprev | tilt X | shoot | nos on|off | pause | resume | ad NAME [N] | seed N | wait S | show";

	/// <summary>
	/// Set by Garage() and Race() and null before them; once a later LoadScene destroys a scene's
	/// object, the engine's Object-to-bool conversion reads the old component as false, so
	/// Command's "only in the garage" and "only in the race" checks work off these fields.
	/// </summary>
	public static GarageManager garage;
	public static InfRacer_GameManager race;
	/// <summary>
	/// Read by Run on every frame rather than acted on once, so "nos on" keeps ApplyNOS going each
	/// frame until "nos off".
	/// </summary>
	static bool nosHeld;
	/// <summary>
	/// Prefabs built once by Boot; they sit outside the scene, so LoadScene never removes them and
	/// each Garage() or Race() can hand the same arrays on.
	/// </summary>
	static GameObject[] cars, traffic;
	static GameObject ammo, health;
	/// <summary>
	/// The Ui objects of the current scene in the order they were made; each scene load clears it,
	/// and Show prints the active ones.
	/// </summary>
	static readonly List<GameObject> screen = new List<GameObject>();

	/// <summary>
	/// A tap here runs only after Command has checked that the garage is alive and, for the keys in
	/// buttons, that the button is visible.
	/// </summary>
	static readonly Dictionary<string, Action> garageTaps = new Dictionary<string, Action>
	{
		["next"] = () => garage.LoadNextVeh(),
		["prev"] = () => garage.LoadPrevVeh(),
		["select"] = () => garage.SelectCurrentVehicle(),
		["unlock"] = () => garage.UnlockVehicle(),
		["wnext"] = () => garage.LoadNextWeapon(),
		["wprev"] = () => garage.LoadPrevWeapon(),
		["wselect"] = () => garage.SelectCurrentWeapon(),
		["wunlock"] = () => garage.UnlockWeapon(),
		["cnext"] = () => garage.ApplyNextColor(),
		["cprev"] = () => garage.ApplyPrevColor(),
	};

	/// <summary>The buttons that a tap needs to see: a hidden button can't be tapped.</summary>
	static readonly Dictionary<string, Func<GameObject>> buttons = new Dictionary<string, Func<GameObject>>
	{
		["select"] = () => garage.VehSelectButton,
		["unlock"] = () => garage.VehUnlockButton,
		["wselect"] = () => garage.WepSelectButton,
		["wunlock"] = () => garage.WepUnlockButton,
	};

	static readonly Dictionary<string, Action> raceTaps = new Dictionary<string, Action>
	{
		["shoot"] = () => PlayerCar().ShootAtTarget(3, 0),
		["pause"] = () => race.PanelPause.SetActive(true),
		["resume"] = () => race.PanelPause.SetActive(false),
	};

	/// <summary>
	/// Boots once, then reads commands until end of input, when ReadLine gives null; no scene
	/// exists until a "garage" or "race" line.
	/// </summary>
	public static void Main()
	{
		Boot();
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine()) Command(line);
	}

	/// <summary>What the first scene makes and keeps (ads, music, sounds), and the prefabs.</summary>
	public static void Boot()
	{
		// Show's "0.00" formats use the current culture, so this keeps output such as 1.50 the
		// same on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Clears objects, prefabs, routines, contacts, saved values, timeScale and tilt, so Boot
		// starts a run from nothing.
		Engine.Reset();
		nosHeld = false;
		// The object is already in the scene, so AddComponent sends Awake at once.
		new GameObject("AdManager").AddComponent<AdManagerScript>();
		// The tag is set in the initializer, before AddComponent, so it is already there when
		// Awake runs.
		GameObject bgm = new GameObject("BGM") { tag = "bgm" };
		bgm.AddComponent<AudioSource>();
		// Assigned after AddComponent, so Awake has already run without the clip; only Start and
		// later calls see it.
		bgm.AddComponent<BGMManager>().gamePlayLoop = new AudioClip { name = "gameplay_loop" };
		GameObject vfx = new GameObject("VFX") { tag = "vfx" };
		vfx.AddComponent<AudioSource>();
		VFXManager sounds = vfx.AddComponent<VFXManager>();
		// Gives every public AudioClip field a clip named after the field: the field crash gets a
		// clip named "crash", which AudioSource prints as "sound: crash".
		foreach (FieldInfo clip in typeof(VFXManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
		{
			clip.SetValue(sounds, new AudioClip { name = clip.Name });
		}

		// Arguments after the tag are width, height, length, trigger and centerY: here a 0.3 by
		// 0.3 by 0.6 trigger box centred on the origin.
		GameObject shot = Solid("PlayerBullet", "bullet", 0.3f, 0.3f, 0.6f, true, 0);
		shot.AddComponent<GunBullet>();
		GameObject enemyShot = Solid("EnemyBullet", "enemy_bullet_obs", 0.3f, 0.3f, 0.6f, true, 0);
		enemyShot.AddComponent<GunBulletRev>();
		// Taken out of the scene, so the bullet prefabs neither update nor collide, and kept for
		// Instantiate and Resources.Load by name.
		Engine.Prefab(shot);
		Engine.Prefab(enemyShot);
		// Ids 1 to 3 with prices 0, 15 and 40; car 2 has one texture, so it can't change colour.
		cars = new[]
		{
			Car(1, 0, shot, "car1_red", "car1_blue", "car1_green"),
			Car(2, 15, shot, "car2_grey"),
			Car(3, 40, shot, "car3_white", "car3_black", "car3_yellow"),
		};
		// centerY 0.75 is half of the 1.5 height, so the box spans y 0 to 1.5 and sits on the
		// object's origin; the car boxes do the same, 1.25 for 2.5.
		GameObject barrier = Solid("Barrier", "obstacle", 2, 1.5f, 1, false, 0.75f);
		InfRcaer_TrafficObs obstacle = barrier.AddComponent<InfRcaer_TrafficObs>();
		obstacle.isStaticObs = true;
		// The explosion is a child made inactive, so it travels with the barrier and is copied
		// with it.
		obstacle.explosion = Make("Explosion", barrier.transform, active: false);
		// Engine.Prefab returns its argument, so the barrier joins the list inline.
		traffic = new[] { Traffic("TrafficCar", false, enemyShot), Traffic("ShooterCar", true, enemyShot), Engine.Prefab(barrier) };
		ammo = Pickup("AmmoPickup", "powerup_bullet");
		health = Pickup("HealthPickup", "powerup_health");
	}

	static GameObject Car(int id, int price, GameObject shot, params string[] colours)
	{
		// PlayerCar and Show find the player by this tag; the prefab is out of the scene, so only
		// an active copy in the scene is found.
		GameObject car = Solid("MyCar" + id, "Player", 2, 2.5f, 4, false, 1.25f);
		car.AddComponent<Rigidbody>();
		car.AddComponent<AudioSource>();
		GameObject body = Make("CarBody", car.transform);
		for (int i = 0; i < 4; i++)
		{
			// i = 0..3 gives x -1, 1, -1, 1 and z 1.3, 1.3, -1.3, -1.3: the first two wheels are
			// at the front, with left and right alternating.
			Make("Wheel" + (i + 1), car.transform, i % 2 == 0 ? -1 : 1, 0.4f, i < 2 ? 1.3f : -1.3f).AddComponent<InfRacer_CarWheel>();
		}
		MyVehicleProp prop = car.AddComponent<MyVehicleProp>();
		prop.vehId = id;
		prop.price = price;
		// 150, 160 and 170 for ids 1, 2 and 3.
		prop.maxSpeed = 140 + 10 * id;
		prop.colorId = 1;
		prop.isColorChangeable = colours.Length > 1;
		prop.vehTextures = colours.Select(Art).ToArray();
		// Starts on the first texture; Show prints this texture's name as the player's colour.
		prop.vehMaterial = new Material { name = "Paint" + id, mainTexture = prop.vehTextures[0] };
		prop.hideObjs = new GameObject[0];
		InfRacer_Car4W drive = car.AddComponent<InfRacer_Car4W>();
		drive.sideTargetPoint = 3;
		drive.CarBody = body;
		drive.Weapons = new[] { shot };
		// Three muzzle points at x -1, 0 and 1, 1.5 up and 2.5 ahead; the heroes below hang under
		// the body, so they move with it.
		drive.SrcPoints = Enumerable.Range(0, 3).Select(i => Make("SrcPoint" + (i + 1), car.transform, i - 1, 1.5f, 2.5f)).ToArray();
		drive.Heroes = Enumerable.Range(0, 3).Select(i => Make("Hero" + (i + 1), body.transform, i - 1, 1.2f, 0)).ToArray();
		foreach (GameObject hero in drive.Heroes) hero.AddComponent<Animation>();
		drive.hitEffect = Make("HitEffect", car.transform);
		// Starts hidden; Engine.Prefab takes children along, so each copy of the car gets its own
		// NOS, wheels and points.
		drive.NOS = Make("NOS", car.transform, 0, 0.5f, -2.5f, false);
		return Engine.Prefab(car);
	}

	static GameObject Traffic(string name, bool shootable, GameObject enemyShot)
	{
		GameObject car = Solid(name, "obstacle", 2, 2, 4, false, 1);
		InfRcaer_TrafficVeh veh = car.AddComponent<InfRcaer_TrafficVeh>();
		veh.fullBody = Make("FullBody", car.transform);
		veh.explosion = Make("Explosion", car.transform, active: false);
		// Both indicators start hidden.
		veh.indicators = new[] { Make("IndicatorLeft", car.transform, -1, 1, 2, false), Make("IndicatorRight", car.transform, 1, 1, 2, false) };
		veh.isShootable = shootable;
		veh.Weapons = new[] { enemyShot };
		// At the rear (z -2.5) and turned 180° about y, so the point faces backwards.
		GameObject muzzle = Make("SrcPoint", car.transform, 0, 1, -2.5f);
		muzzle.transform.localRotation = Quaternion.Euler(0, 180, 0);
		veh.SrcPoints = new[] { muzzle };
		return Engine.Prefab(car);
	}

	static GameObject Pickup(string name, string tag)
	{
		GameObject pickup = Solid(name, tag, 1.5f, 1.5f, 1.5f, true, 0);
		pickup.AddComponent<PowerUp>();
		return Engine.Prefab(pickup);
	}

	/// <summary>
	/// LoadScene destroys every root object not kept by DontDestroyOnLoad, so the old scene's Ui
	/// objects are gone; that is why screen is cleared next.
	/// </summary>
	static void Garage()
	{
		Engine.LoadScene();
		screen.Clear();
		// The object is in the scene, so Awake runs here, before any field below is set; Start
		// waits for the Run(1) at the end, when all fields are filled.
		garage = Make("Garage").AddComponent<GarageManager>();
		garage.PlayerVehicles = cars;
		garage.vehSpecTexture = Widget<UITexture>("VehSpec");
		// Textures named spec1 to spec3, in the same order as cars.
		garage.vehSpecTextures = cars.Select(c => Art("spec" + c.GetComponent<MyVehicleProp>().vehId)).ToArray();
		garage.labelHiScore = Widget<UILabel>("HiScore");
		garage.labelTotCoins = Widget<UILabel>("TotCoins");
		garage.VehSelectButton = Ui("VehSelectButton");
		garage.VehSelectedLabel = Ui("VehSelectedLabel");
		garage.VehUnlockButton = Ui("VehUnlockButton");
		// Hidden at first; UnlockMsg is its child, so Show lists that label only while the panel
		// is active.
		garage.VehPanelUnlock = Ui("VehPanelUnlock", false);
		garage.UnlockMsg = Widget<UILabel>("UnlockMsg", garage.VehPanelUnlock.transform);
		garage.VehLock = Ui("VehLock");
		garage.vehPrice = Widget<UILabel>("VehPrice");
		garage.isWeaponsAvailable = true;
		garage.WeaponLock = Ui("WeaponLock");
		garage.weaponPrice = Widget<UILabel>("WeaponPrice");
		garage.weaponTexture = Widget<UITexture>("Weapon");
		// Five textures, weapon1 to weapon5, matching weaponPrices index for index: weapon 1 is
		// free, weapon 5 costs 60.
		garage.weaponTextures = Enumerable.Range(1, 5).Select(i => Art("weapon" + i)).ToArray();
		garage.weaponPrices = new[] { 0, 10, 25, 40, 60 };
		garage.WepSelectButton = Ui("WepSelectButton");
		garage.WepSelectedLabel = Ui("WepSelectedLabel");
		garage.WepUnlockButton = Ui("WepUnlockButton");
		garage.WepPanelUnlock = Ui("WepPanelUnlock", false);
		garage.camPos = new Transform[0];
		garage.playerVehRef = Make("PlayerVehRef");
		TrafficVehCyclic scenery = Make("SceneryCar").AddComponent<TrafficVehCyclic>();
		scenery.startPos = new Vector3(8, 0, -40);
		scenery.endPos = new Vector3(8, 0, 40);
		// One frame, so every new behaviour gets Start.
		Run(1);
	}

	static void Race()
	{
		Engine.LoadScene();
		screen.Clear();
		GameObject logic = Make("Logic");
		// Tagged before AddComponent, so Awake already finds the tag.
		logic.tag = "Logic";
		race = logic.AddComponent<InfRacer_GameManager>();
		race.RoadChunks = new[] { Make("RoadChunk") };
		// Three lanes at x -3, 0 and 3.
		race.LanePoints = new[] { -3f, 0f, 3f };
		race.TrafficVehs = traffic;
		race.initRot = Quaternion.identity;
		race.bulletPrefab = ammo;
		race.healthPrefab = health;
		race.InitCam = Make("InitCam", null, 0, 3, -8);
		race.MainCam = Make("MainCam", null, 0, 5, -7);
		race.PanelIntro = Ui("PanelIntro");
		race.PanelGame = Ui("PanelGame");
		race.PanelResult = Ui("PanelResult");
		race.PanelPause = Ui("PanelPause");
		// The labels below are children of these two panels, so Show prints them only while their
		// panel is active.
		Transform game = race.PanelGame.transform, result = race.PanelResult.transform;
		race.labelScore = Widget<UILabel>("Score", game);
		race.labelDist = Widget<UILabel>("Distance", game);
		race.labelSpeed = Widget<UILabel>("Speed", game);
		race.labelBullets = Widget<UILabel>("Bullets", game);
		// Set before the first frame, so Start sees "6".
		race.labelBullets.text = "6";
		race.labelInfo = Widget<UILabel>("Info", game);
		race.labelTemp = Widget<UILabel>("TimeScale", game);
		race.pbHealth = Widget<UIProgressBar>("Health", game);
		race.NOSTexture = Widget<UITexture>("NOSTexture", game);
		race.NOSTexture.mainTexture = Art("nos");
		// Alpha 0 at first, so the NOS art is invisible until something raises it.
		race.NOSTexture.alpha = 0;
		race.labelResScore = Widget<UILabel>("ResScore", result);
		race.labelResHighScore = Widget<UILabel>("ResHighScore", result);
		race.labelResDist = Widget<UILabel>("ResDistance", result);
		race.labelResCoinsEarned = Widget<UILabel>("ResCoinsEarned", result);
		race.HideObjs = Make("HideObjs");
		// One frame, so Start runs for the race's behaviours.
		Run(1);
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		GameObject o = new GameObject(name);
		// The parent is set before the position, so x, y and z are relative to the parent.
		o.transform.parent = parent;
		o.transform.localPosition = new Vector3(x, y, z);
		o.SetActive(active);
		return o;
	}

	/// <summary>An object with a box collider; centerY lifts the box off the object's origin.</summary>
	static GameObject Solid(string name, string tag, float width, float height, float length, bool trigger, float centerY)
	{
		GameObject o = Make(name);
		o.tag = tag;
		BoxCollider box = o.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, length);
		box.center = new Vector3(0, centerY, 0);
		box.isTrigger = trigger;
		return o;
	}

	/// <summary>A panel, lock or button whose active state the screen shows.</summary>
	static GameObject Ui(string name, bool active = true)
	{
		// Kept in screen, so Show's "on:" line can list it.
		GameObject o = Make(name, null, 0, 0, 0, active);
		screen.Add(o);
		return o;
	}

	static T Widget<T>(string name, Transform parent = null) where T : Component, new()
	{
		return Make(name, parent).AddComponent<T>();
	}

	static Texture Art(string name)
	{
		return new Texture { name = name };
	}

	/// <summary>
	/// Finds the first active object tagged "Player" in the scene.
	/// </summary>
	static InfRacer_Car4W PlayerCar()
	{
		return GameObject.FindGameObjectWithTag("Player").GetComponent<InfRacer_Car4W>();
	}

	/// <summary>Runs the frame loop; while the race runs, the nitro button is held or not.</summary>
	public static void Run(int frames)
	{
		// Each iteration applies or stops NOS before the frame, so the held state counts on every
		// frame of a wait.
		for (int i = 0; i < frames; i++)
		{
			// The bool conversion makes a null or destroyed race false, so isReady is read only on
			// a live race.
			if (race && race.isReady)
			{
				if (nosHeld) PlayerCar().ApplyNOS();
				else PlayerCar().StopNOS();
			}
			Engine.Frame(FrameTime);
		}
	}

	/// <summary>One typed line; a tap or tilt is followed by one frame.</summary>
	public static void Command(string line)
	{
		// Empty entries are dropped: "  tilt   0.5 " gives ["tilt", "0.5"].
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float number = 0;
		// Only an exact two-word line can carry a number: "wait 2" gives 2, while "wait 2 3" and
		// "wait x" give none and fall through to Usage.
		bool hasNumber = word.Length == 2 && float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		if (word.Length == 0) return;
		// The order matters: the scene checks come first, since the button lookup reads garage's
		// fields; a tap runs only after all three checks pass.
		if (word.Length == 1 && garageTaps.ContainsKey(word[0]) && !garage) Console.WriteLine(word[0] + ": only in the garage");
		else if (word.Length == 1 && raceTaps.ContainsKey(word[0]) && !race) Console.WriteLine(word[0] + ": only in the race");
		else if (word.Length == 1 && buttons.TryGetValue(word[0], out Func<GameObject> button) && !button().activeInHierarchy) Console.WriteLine(word[0] + ": that button is hidden");
		else if (word.Length == 1 && (garageTaps.TryGetValue(word[0], out Action tap) || raceTaps.TryGetValue(word[0], out tap)))
		{
			// tap comes from whichever dictionary matched first.
			tap();
			Run(1);
		}
		else if (line.Trim() == "garage") Garage();
		else if (line.Trim() == "race") Race();
		else if (line.Trim() == "show") Show();
		else if (word[0] == "tilt" && hasNumber)
		{
			// Only x is set; the tilt stays until the next tilt or a Reset.
			Input.acceleration = new Vector3(number, 0, 0);
			Run(1);
		}
		else if (word[0] == "nos" && word.Length == 2 && (word[1] == "on" || word[1] == "off"))
		{
			nosHeld = word[1] == "on";
			Run(1);
		}
		else if (word[0] == "seed" && hasNumber && number == (int)number) UnityEngine.Random.InitState((int)number);
		else if (word[0] == "wait" && hasNumber && number >= 0) Run((int)Math.Round(number / FrameTime));
		else if (word[0] != "ad" || !Ad(word)) Console.WriteLine(Usage);
	}

	/// <summary>AdManagerScript's public methods, as other scenes' buttons call them.</summary>
	static bool Ad(string[] word)
	{
		// Only public instance methods that AdManagerScript declares itself count, not inherited
		// ones, and the name must match in case.
		MethodInfo method = word.Length > 1 ? typeof(AdManagerScript).GetMethod(word[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) : null;
		int position = 0;
		// The words after the name must match the parameter count: "ad X" needs no parameters, and
		// "ad X 2" needs one whose word parses as an int.
		if (method == null || method.GetParameters().Length != word.Length - 2 || (word.Length == 3 && !int.TryParse(word[2], out position))) return false;
		// Invoked on the static instance.
		method.Invoke(AdManagerScript.instance, word.Length == 3 ? new object[] { position } : null);
		Run(1);
		return true;
	}

	/// <summary>Prints what the screen shows.</summary>
	public static void Show()
	{
		// Goes through scene objects in the order they were made, printing the label, bar and
		// texture widgets of the active ones.
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			UILabel label = o.GetComponent<UILabel>();
			UIProgressBar bar = o.GetComponent<UIProgressBar>();
			UITexture texture = o.GetComponent<UITexture>();
			if (label) Console.WriteLine("label " + o.name + ": " + label.text);
			if (bar) Console.WriteLine($"bar {o.name}: {bar.value:0.00}");
			// A widget with no texture prints an empty name.
			if (texture) Console.WriteLine($"texture {o.name}: {texture.mainTexture?.name} alpha {texture.alpha:0.00}");
		}
		// The active Ui objects of this scene, in the order they were made.
		Console.WriteLine("on: " + string.Join(" ", screen.Where(o => o.activeInHierarchy).Select(o => o.name)));
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player)
		{
			Console.WriteLine($"player {player.name} x {player.transform.position.x:0.00} health {player.GetComponent<InfRacer_Car4W>().health} colour {player.GetComponent<MyVehicleProp>().vehMaterial.mainTexture.name}");
		}
		// Tags of spawned obstacles, pickups and bullets; the prefabs are out of the scene, so
		// only live copies print.
		string[] shown = { "obstacle", "powerup_bullet", "powerup_health", "bullet", "enemy_bullet_obs" };
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy && shown.Contains(o.tag)))
		{
			Console.WriteLine($"{o.tag} {o.name} x {o.transform.position.x:0.00} z {o.transform.position.z:0.00}");
		}
	}
}
