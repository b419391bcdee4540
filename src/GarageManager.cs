/*
 * Runs the garage screen: it shows one display copy of a vehicle prefab loaded by 1-based id, lets
 * the player page through vehicles, weapons and paint textures, and buys or selects them with
 * coins. Progress lives in PlayerPrefs: the selected vehicle and weapon ids, the coin total, and
 * per-vehicle arrays (unlocked flags, speed, handling, brake, colour) written through
 * PlayerPrefsX. Start seeds those arrays once with LoadVehData, then LoadLastSelectedVeh shows the
 * saved vehicle. Every vehicle change ends in LoadCurrentVehSpecs, which sets curVehProp, the lock
 * and button state and the colour that the colour and unlock methods later rely on.
 */
using UnityEngine;

public class GarageManager : MonoBehaviour {

	public GameObject[] PlayerVehicles;
	/// <summary>
	/// 1-based vehicle id; slot currentVehId-1 is used in every per-vehicle array, and "MyCar"+id
	/// names the prefab loaded from Resources.
	/// </summary>
	private int currentVehId;
	
	public UITexture vehSpecTexture;
	public Texture[] vehSpecTextures;
	public UILabel labelHiScore;
	public UILabel labelTotCoins;
	public GameObject VehSelectButton;
	public GameObject VehSelectedLabel;
	public GameObject VehUnlockButton;
	public UILabel UnlockMsg;
	public GameObject VehPanelUnlock;
	public GameObject VehLock;
	public UILabel vehPrice;
	
	public bool isWeaponsAvailable;
	/// <summary>
	/// 1-based weapon id, indexing weaponTextures, weaponPrices and the saved weapon unlocked array
	/// at currentWeaponId-1.
	/// </summary>
	private int currentWeaponId;
	public GameObject WeaponLock;
	public UILabel weaponPrice;
	public UITexture weaponTexture;
	public Texture[] weaponTextures;
	public int[] weaponPrices;
	public GameObject WepSelectButton;
	public GameObject WepSelectedLabel;
	public GameObject WepUnlockButton;
	public GameObject WepPanelUnlock; 
	
	public Transform[] camPos;
	
	private GameObject playerVeh;
	/// <summary>
	/// MyVehicleProp of the displayed vehicle, refreshed by LoadCurrentVehSpecs; the colour methods
	/// read it, so a vehicle must be shown before they run.
	/// </summary>
	private MyVehicleProp curVehProp;
	
	public static Vector3 camInitPos = new Vector3(-4.19f, 1.02f, 6.91f);
	public static Vector3 camInitRot = new Vector3(0f, 153f, 0f);
	
	public GameObject playerVehRef;
	
	private bool isPC;
	/// <summary>
	/// 1-based colour index into curVehProp.vehTextures; replaced by the saved value whenever a
	/// colour-changeable vehicle is shown.
	/// </summary>
	private int currentColorId = 1;
	
	private GameObject bgmObj;

	// Use this for initialization
	void Start () {
		
		bgmObj = GameObject.FindGameObjectWithTag("bgm");
		
		//player hiscore
		int playerHiscore = PlayerPrefs.GetInt("PREFS_PLAYER_HISCORE", 0);
		labelHiScore.text = playerHiscore.ToString();
		
		//player total coins(currencies)
		int playerTotalCoins = PlayerPrefs.GetInt("PREFS_TOT_COINS", 0);
		labelTotCoins.text = playerTotalCoins.ToString();
		
		//Ad counter: after 5 garage entries, show an interstitial with a 70% chance
		int GarageEntryCount = PlayerPrefs.GetInt("PREFS_ENTRY_COUNT", 0);
		// The count is saved before the check and keeps growing across visits, so the sixth entry
		// is the first with a count above 5.
		GarageEntryCount++;
		PlayerPrefs.SetInt("PREFS_ENTRY_COUNT", GarageEntryCount);
		if(!isPC && GarageEntryCount > 5)
		{
			// Random.Range(0, 10) yields an integer from 0 to 9, so seven of the ten values pass
			// the < 7 test.
			if(Random.Range(0, 10) < 7)
				AdManagerScript.instance.ShowAdmobInterstitialAd();
		}
		
		//play game play bgm
		if(bgmObj) 
		{
			BGMManager.instance.PlayGamePlayLoop();
		}
		
		
		// The flag makes LoadVehData run only on the first garage visit; it must come before
		// LoadLastSelectedVeh, whose spec step indexes the arrays LoadVehData writes.
		int isGarageDone = PlayerPrefs.GetInt(GameData.PREFS_IS_GARAGE_DONE, 0);
		if(isGarageDone == 0)
		{
			LoadVehData();
			PlayerPrefs.SetInt(GameData.PREFS_IS_GARAGE_DONE, 1);
		}
		
		LoadLastSelectedVeh();
		if(isWeaponsAvailable) LoadLastSelectedWeapon();
			
	}
	
	public void LoadLastSelectedVeh()
	{
		// Removes any object tagged Player so only one display vehicle stays in the scene.
		GameObject curActivePV = GameObject.FindGameObjectWithTag("Player");
		if(curActivePV != null)
		{
			Destroy(curActivePV);
		}
		
		// Default id 1 matches the only vehicle LoadVehData marks unlocked; an id of 3 would load
		// the resource "MyCar3".
		int cur_vechile_id = PlayerPrefs.GetInt("PREFS_CUR_VEHID", 1);
		playerVeh = Instantiate(Resources.Load("MyCar"+cur_vechile_id)) as GameObject;
		playerVeh.transform.position = playerVehRef.transform.position;
		playerVeh.transform.localRotation = playerVehRef.transform.rotation;
		
		currentVehId = cur_vechile_id;
		// The loaded vehicle is the saved selection, so the selected label is shown here without a
		// comparison.
		VehSelectedLabel.SetActive(true);
		
		LoadCurrentVehSpecs(currentVehId);
	}
	
	public void SelectCurrentVehicle()
	{
		// Stores the shown id with no unlock check; LoadCurrentVehSpecs shows VehSelectButton only
		// for unlocked vehicles.
		PlayerPrefs.SetInt("PREFS_CUR_VEHID", currentVehId);
		VehSelectedLabel.SetActive(true);
	}
	#region GarageSelectorMethods
	public void LoadNextVeh()
	{
		// Wraps from the last vehicle back to 1: with 4 entries in PlayerVehicles, id 4 becomes 1
		// and id 2 becomes 3.
		if(currentVehId < PlayerVehicles.Length)
			currentVehId++;
		else
			currentVehId = 1;		
		
		if(playerVeh != null)
		{
			Destroy(playerVeh);
		}
		
		// The label is shown only when the browsed id equals the saved selection, whose default is
		// 1.
		int PlayerSelVeh = PlayerPrefs.GetInt("PREFS_CUR_VEHID", 1);
		if(currentVehId == PlayerSelVeh)
			VehSelectedLabel.SetActive(true);
		else
			VehSelectedLabel.SetActive(false);		
		
		playerVeh = Instantiate(Resources.Load("MyCar"+currentVehId)) as GameObject;
		playerVeh.transform.position = playerVehRef.transform.position;
		playerVeh.transform.rotation = playerVehRef.transform.rotation;
		
		LoadCurrentVehSpecs(currentVehId);
	}
	
	public void LoadPrevVeh()
	{
		// Wraps the other way: with 4 vehicles, id 1 becomes 4.
		if(currentVehId > 1)
			currentVehId--;
		else
			currentVehId = PlayerVehicles.Length;		
		
		if(playerVeh != null)
		{
			Destroy(playerVeh);
		}		
		
		int PlayerSelVeh = PlayerPrefs.GetInt("PREFS_CUR_VEHID", 1);
		if(currentVehId == PlayerSelVeh)
			VehSelectedLabel.SetActive(true);
		else
			VehSelectedLabel.SetActive(false);		
		
		playerVeh = Instantiate(Resources.Load("MyCar"+currentVehId)) as GameObject;
		playerVeh.transform.position = playerVehRef.transform.position;
		playerVeh.transform.rotation = playerVehRef.transform.rotation;
		
		LoadCurrentVehSpecs(currentVehId);
		
	}
	
	#endregion
	
	#region WeaponSelectorMethods
	public void LoadLastSelectedWeapon()
	{
		// The saved weapon id is 1-based like vehicle ids; weaponTextures, weaponPrices and the
		// saved unlocked array must each hold at least that many entries.
		int cur_weapon_id = PlayerPrefs.GetInt("PREFS_CUR_WEAPONID", 1);
		
		weaponTexture.mainTexture = weaponTextures[cur_weapon_id-1];
		currentWeaponId = cur_weapon_id;
		WepSelectedLabel.SetActive(true);
		
		bool[] unlockedState = PlayerPrefsX.GetBoolArray(GameData.PREFS_WEP_UNLOCKEDSTATUS);
		// Both branches show the price; only the lock icon and which of the select and unlock
		// buttons is active differ.
		if(unlockedState[currentWeaponId-1])
		{
			WeaponLock.SetActive(false);
			weaponPrice.text = weaponPrices[currentWeaponId-1].ToString();
			WepSelectButton.SetActive(true);
			WepUnlockButton.SetActive(false);
		}
		else
		{
			WeaponLock.SetActive(true);
			weaponPrice.text = weaponPrices[currentWeaponId-1].ToString();
			WepSelectButton.SetActive(false);
			WepUnlockButton.SetActive(true);
		}
			
	}
	
	public void LoadNextWeapon()
	{
		// Wraps like the vehicle pager: with 5 weapon textures, id 5 becomes 1.
		if(currentWeaponId < weaponTextures.Length)
			currentWeaponId++;
		else
			currentWeaponId = 1;
		
		
		weaponTexture.mainTexture = weaponTextures[currentWeaponId-1];
		
		int PlayerSelWeapon = PlayerPrefs.GetInt("PREFS_CUR_WEAPONID", 1);
		
		if(currentWeaponId == PlayerSelWeapon)
			WepSelectedLabel.SetActive(true);
		else
			WepSelectedLabel.SetActive(false);
		
		bool[] unlockedState = PlayerPrefsX.GetBoolArray(GameData.PREFS_WEP_UNLOCKEDSTATUS);
		if(unlockedState[currentWeaponId-1])
		{
			WeaponLock.SetActive(false);
			weaponPrice.text = weaponPrices[currentWeaponId-1].ToString();
			WepSelectButton.SetActive(true);
			WepUnlockButton.SetActive(false);
		}
		else
		{
			WeaponLock.SetActive(true);
			weaponPrice.text = weaponPrices[currentWeaponId-1].ToString();
			WepSelectButton.SetActive(false);
			WepUnlockButton.SetActive(true);
		}
		
	}
	
	public void LoadPrevWeapon()
	{
		// With 5 weapon textures, id 1 wraps to 5.
		if(currentWeaponId > 1)
			currentWeaponId--;
		else
			currentWeaponId = weaponTextures.Length;
		
		weaponTexture.mainTexture = weaponTextures[currentWeaponId-1];
		
		int PlayerSelWeapon = PlayerPrefs.GetInt("PREFS_CUR_WEAPONID", 1);
		
		if(currentWeaponId == PlayerSelWeapon)
			WepSelectedLabel.SetActive(true);
		else
			WepSelectedLabel.SetActive(false);		
		
		bool[] unlockedState = PlayerPrefsX.GetBoolArray(GameData.PREFS_WEP_UNLOCKEDSTATUS);
		if(unlockedState[currentWeaponId-1])
		{
			WeaponLock.SetActive(false);
			weaponPrice.text = weaponPrices[currentWeaponId-1].ToString();
			WepSelectButton.SetActive(true);
			WepUnlockButton.SetActive(false);
		}
		else
		{
			WeaponLock.SetActive(true);
			weaponPrice.text = weaponPrices[currentWeaponId-1].ToString();
			WepSelectButton.SetActive(false);
			WepUnlockButton.SetActive(true);
		}
		
	}
	
	public void SelectCurrentWeapon()
	{
		PlayerPrefs.SetInt("PREFS_CUR_WEAPONID", currentWeaponId);
		WepSelectedLabel.SetActive(true);			
	}
	
	/// <summary>
	/// Returns the browsed weapon id, which can differ from the saved selection until
	/// SelectCurrentWeapon runs.
	/// </summary>
	public int GetCurrentWeaponId()
	{
		return this.currentWeaponId;
	}
	
	#endregion
	
	public void UnlockWeapon()
	{
		int playerTotalCoins = PlayerPrefs.GetInt("PREFS_TOT_COINS", 0);
		
		int curWeaponPrice = weaponPrices[currentWeaponId-1]; 
		// Buying needs coins at least equal to the price: a price of 500 with 500 coins leaves 0;
		// with fewer coins nothing changes.
		if(curWeaponPrice <= playerTotalCoins)
		{
			int remainCoins = playerTotalCoins - curWeaponPrice;
			PlayerPrefs.SetInt("PREFS_TOT_COINS", remainCoins);
			
			labelTotCoins.text = remainCoins.ToString();
			
			WeaponLock.SetActive(false);
			WepUnlockButton.SetActive(false);
			WepSelectButton.SetActive(true);
			WepPanelUnlock.SetActive(false);
			
			// The whole flag array is reread, one slot set and written back, so other weapons keep
			// their saved state.
			bool[] curWeaponUnlockedState = PlayerPrefsX.GetBoolArray(GameData.PREFS_WEP_UNLOCKEDSTATUS);
			curWeaponUnlockedState[currentWeaponId-1] = true;
			PlayerPrefsX.SetBoolArray(GameData.PREFS_WEP_UNLOCKEDSTATUS, curWeaponUnlockedState);
			 
			
			
		}
		
	}
	
	public void ApplyNextColor()
	{
		// Cycles from 1 to vehTextures.Length: with 3 textures, colour 3 becomes 1. The index
		// changes and is saved even when the vehicle is not colour-changeable.
		if(currentColorId < curVehProp.vehTextures.Length)
			currentColorId++;
		else
			currentColorId = 1;
		
		if(curVehProp.isColorChangeable)
		{			
			curVehProp.vehMaterial.mainTexture = curVehProp.vehTextures[currentColorId-1];
		}
		
		// Starts from the saved colour array and overwrites only the current vehicle, so other
		// vehicles keep their saved colours.
		int[] curColors = PlayerPrefsX.GetIntArray(GameData.PREFS_VEH_COLOR);
		
		curColors[currentVehId-1] = currentColorId;
		PlayerPrefsX.SetIntArray(GameData.PREFS_VEH_COLOR, curColors);
		
	}
	
	public void ApplyPrevColor()
	{
		// With 3 textures, colour 1 wraps to 3; the saved slot is updated the same way as in
		// ApplyNextColor.
		if(currentColorId > 1)
			currentColorId--;
		else
			currentColorId = curVehProp.vehTextures.Length;
		
		if(curVehProp.isColorChangeable)
		{						
			curVehProp.vehMaterial.mainTexture = curVehProp.vehTextures[currentColorId-1];
		}
		
		int[] curColors = PlayerPrefsX.GetIntArray(GameData.PREFS_VEH_COLOR);
		
		curColors[currentVehId-1] = currentColorId;
		PlayerPrefsX.SetIntArray(GameData.PREFS_VEH_COLOR, curColors);		
	}
	
	private void LoadCurrentVehSpecs(int vehId)
	{
		// Runs right after playerVeh is instantiated and turns the spawned car into a static
		// display: driving script off, kinematic physics, muted audio.
		curVehProp = playerVeh.GetComponent<MyVehicleProp>();
		
		//all cars
		playerVeh.GetComponent<InfRacer_Car4W>().enabled = false;
		playerVeh.GetComponent<Rigidbody>().isKinematic = true;
		playerVeh.GetComponent<AudioSource>().volume = 0.0f;
		
		if(curVehProp.shadowTexture2 != null)
		{
			curVehProp.shadowMaterial.mainTexture = curVehProp.shadowTexture1;	
		}
		
		if(curVehProp.hideObjs.Length > 0)
		{
			for(int i = 0; i < curVehProp.hideObjs.Length; i++)
			{
				curVehProp.hideObjs[i].SetActive(false);
			}
		}
		
		// Vehicle id 2 keeps its Heroes active; every other vehicle hides them here, and
		// InfRacer_Car4W.Start turns them back on in play.
		if(vehId != 2)
		{
			GameObject[] Heroes = playerVeh.GetComponent<InfRacer_Car4W>().Heroes;
			for(int i = 0; i < Heroes.Length; i++)
				Heroes[i].SetActive(false);
		}
		
		
		
		bool[] curVehUnlockedState = PlayerPrefsX.GetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS); 
		// The saved flag, not curVehProp.isUnlocked, decides the lock state; on a fresh save only
		// vehicle index 0 is unlocked.
		if(curVehUnlockedState[vehId-1])
		{
			VehLock.SetActive(false);
			vehPrice.text = curVehProp.price.ToString();
			VehSelectButton.SetActive(true);
			VehUnlockButton.SetActive(false);
		}
		else
		{
			VehLock.SetActive(true);
			vehPrice.text = curVehProp.price.ToString();
			VehSelectButton.SetActive(false);
			VehUnlockButton.SetActive(true);
		}
		
		vehSpecTexture.mainTexture = vehSpecTextures[vehId-1];
		
		float[] speedStats = PlayerPrefsX.GetFloatArray(GameData.PREFS_VEH_SPEED);
		float[] handlingStats = PlayerPrefsX.GetFloatArray(GameData.PREFS_VEH_HANDLING); 
		float[] brakeStats = PlayerPrefsX.GetFloatArray(GameData.PREFS_VEH_BRAKE);
			
		int[] curColorStats = PlayerPrefsX.GetIntArray(GameData.PREFS_VEH_COLOR);
		
		// Colour-changeable vehicles take their saved colour, so a saved value of 2 applies
		// vehTextures[1]; other vehicles keep currentColorId from the previously shown vehicle.
		if(curVehProp.isColorChangeable)
		{
			currentColorId = curColorStats[vehId-1];		
			curVehProp.vehMaterial.mainTexture = curVehProp.vehTextures[currentColorId-1];
		}
	}
	
	private void UpdatePower(string pow)
	{
		
	}
	
	public void UnlockVehicle()
	{
		int playerTotalCoins = PlayerPrefs.GetInt("PREFS_TOT_COINS", 0);
		
		GameObject curActivePV = GameObject.FindGameObjectWithTag("Player");
		
		// Price and the unlock slot come from the object tagged Player through its vehId, not from
		// currentVehId.
		int curVehPrice = curActivePV.GetComponent<MyVehicleProp>().price; 
		// As with weapons, equal coins are enough, and too few coins change nothing.
		if(curVehPrice <= playerTotalCoins)
		{
			int remainCoins = playerTotalCoins - curVehPrice;
			PlayerPrefs.SetInt("PREFS_TOT_COINS", remainCoins);
			
			labelTotCoins.text = remainCoins.ToString();
			
			playerVeh.GetComponent<MyVehicleProp>().isUnlocked = true;			
			VehLock.SetActive(false);
			VehUnlockButton.SetActive(false);
			VehSelectButton.SetActive(true);
			VehPanelUnlock.SetActive(false);
			
			bool[] curVehUnlockedState = PlayerPrefsX.GetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS);
			curVehUnlockedState[curActivePV.GetComponent<MyVehicleProp>().vehId-1] = true;
			PlayerPrefsX.SetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS, curVehUnlockedState);			
			
			
		}
	}
	
	//initialize the default vehicle and weapon data
	private void LoadVehData()
	{
		//from unity cross platform plugin
		bool[] curUnlockedState = new bool[PlayerVehicles.Length];
		// Only the first vehicle starts unlocked; every other slot is set to false.
		curUnlockedState[0] = true;
		for(int i = 1; i < PlayerVehicles.Length; i++)
		{
			curUnlockedState[i] = false;	
		}		
		PlayerPrefsX.SetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS, curUnlockedState);
		
		//from unity cross platform plugin array
		bool[] curWeaponUnlockedState = new bool[weaponTextures.Length];
		// The first weapon starts unlocked and the rest locked; the array length follows
		// weaponTextures.
		curWeaponUnlockedState[0] = true;
		for(int i = 1; i < weaponTextures.Length; i++)
		{
			curWeaponUnlockedState[i] = false;
		}
		PlayerPrefsX.SetBoolArray(GameData.PREFS_WEP_UNLOCKEDSTATUS, curWeaponUnlockedState);
		

		//vehicle speed
		float[] playerspeedStats = new float[PlayerVehicles.Length];
		for(int i = 0; i < PlayerVehicles.Length; i++)
		{
			// Stats are copied from each prefab's MyVehicleProp in PlayerVehicles order, so slot i
			// belongs to vehicle id i+1; every entry needs that component.
			playerspeedStats[i] = PlayerVehicles[i].GetComponent<MyVehicleProp>().maxSpeed;	
		}
		PlayerPrefsX.SetFloatArray(GameData.PREFS_VEH_SPEED, playerspeedStats);
		
		
		//vehicle handling
		float[] playerhandlingStats = new float[PlayerVehicles.Length];
		for(int i = 0; i < PlayerVehicles.Length; i++)
		{
			playerhandlingStats[i] = PlayerVehicles[i].GetComponent<MyVehicleProp>().handling;	
		}
		PlayerPrefsX.SetFloatArray(GameData.PREFS_VEH_HANDLING, playerhandlingStats);
		

		//vehicle brake
		float[] playerbrakeStats = new float[PlayerVehicles.Length];
		for(int i = 0; i < PlayerVehicles.Length; i++)
		{
			playerbrakeStats[i] = PlayerVehicles[i].GetComponent<MyVehicleProp>().brake;	
		}
		PlayerPrefsX.SetFloatArray(GameData.PREFS_VEH_BRAKE, playerbrakeStats);

		
		//vehicle default colors
		int[] playerColorStats = new int[PlayerVehicles.Length];
		for(int i = 0; i < PlayerVehicles.Length; i++)
		{
			// Default colours are the prefab colorId values, read later as 1-based indexes into
			// vehTextures.
			playerColorStats[i] = PlayerVehicles[i].GetComponent<MyVehicleProp>().colorId;	
		}
		PlayerPrefsX.SetIntArray(GameData.PREFS_VEH_COLOR, playerColorStats); 			
	}	
}
