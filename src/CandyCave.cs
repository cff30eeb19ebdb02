using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Net;

using System.Net.Sockets;
using System.Linq;



public class CandyCave : MonoBehaviour {
    public static int latestVersion = 0;

    public static int version = 1011;
    public static string persistentDataPath;

    public static CandyCave instance;
    public static World world;
    public static Forge forge;
    public static Player mainPlayer;
    public static PopUp popUp;

    public GameObject avatarPrefab;
    public Dictionary<int, Player> players; //PlayerID, Player

    public static bool connected = false;

    public bool isAuthority;

    public Gradient skintone1;

    public Gradient skintone2;

    public Gradient healthColors;

    public Gradient hairColors;
    public Gradient specialHairColors;

    public Identity identity;
    public Identity tempIdentity; //Used when switching identities
    public Inventory inventory;
    public RecipeBook recipeBook;

    public Inventory tempInventory;

    public static double runStartTime;
    public static int candyEarnedThisLevel;
    public static int candyEarnedThisRun;
    public static int peakPlayersThisRun;
    public static int enemiesDefeatedThisRun;
    public static int enemiesDefeatedThisLevel;

    public static int distanceBetweenCheckpoints = 5;
    public static int candySound = 1;

    public static bool isPurchasing = false;

    private GameObject dimmer;
    public static long lastGetFreeGems;

    private static bool backButtonEnabled = true;

    private const string adZoneID = "YOUR_ADCOLONY_ZONE_ID";

    //Events
    public static CandyCaveEvent<InventoryItem> onPickup;
    public static CandyCaveEvent<InventoryItem> onWeaponChange;
    public static CandyCaveEvent<List<InventoryItem>> onEquipmentChange;
    public static CandyCaveEvent<int> onCandyChange;
    public static CandyCaveEvent<int> onGemChange;
    public static CandyCaveEvent<int> onPlayersChange;
    public static CandyCaveEvent<int> onLevelChange;
    public static Hashtable inAppPurchasesLookup;

    public static List<Dictionary<string, object>> rooms;

    private void Awake () {
        if (instance == null)
        {
            instance = this;
            QualitySettings.vSyncCount = 1; 
            persistentDataPath = Application.persistentDataPath;

            #region Create events
            onPickup = new CandyCaveEvent<InventoryItem>();
            onWeaponChange = new CandyCaveEvent<InventoryItem>();
            onEquipmentChange = new CandyCaveEvent<List<InventoryItem>>();
            onCandyChange = new CandyCaveEvent<int>();
            onGemChange = new CandyCaveEvent<int>();
            onPlayersChange = new CandyCaveEvent<int>();
            onLevelChange = new CandyCaveEvent<int>();
            #endregion

            //Create popup handler
            popUp = gameObject.AddComponent<PopUp>();

            //Init fields
            isAuthority = false;
            players = new Dictionary<int, Player>();

            //Create subsystems
            identity = new Identity(true);

            inventory = new Inventory(true);

            forge = new Forge();
            recipeBook = new RecipeBook();

            GameAnalytics.SetUserID(identity.GetGUID());
            GameAnalytics.SetBuildVersion("v" + CandyCave.version);

            OnGameStart(); //Start in menu once we init the scene

            #region Create Singletons
            //Create singletons here
            CandyCave.Instantiate("CandyCaveNet", Vector3.zero, Quaternion.identity);
            #endregion

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
	}

    void Start ()
    {
        if (instance == this)
        {
            if (identity.isNew)
            {
                GameAnalytics.DesignEvent("installs", 1);

                //Only track data once
                GameAnalytics.UserEvent();
            }

            GameAnalytics.DesignEvent("GameStart"); //Track this on every startup

            GameAnalytics.ProcessQueue (); //Ensure that we send data on startup
        }
    }

    /// <summary>
    /// Custom function to call whenever we start the game, or resume from menu
    /// </summary>
    private void OnGameStart()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep; //Don't let the screen turn off while playing

        NotificationHelper.SetActive (true); //Do this once, then don't call again till we pause
        if (identity.GetDidRequestNotificationPermission())
        {
            NotificationHelper.RegisterForNotifications();
            Debug.Log("INTENT DATA: " + NotificationHelper.GetIntentData("notification_view"));
            NotificationHelper.ClearNotifications();
        }
        InAppBillingHelper.Connect(); //This will initiate a connection every time we start (or resume from last menu)

        InAppPurchaseHelper.Init();

        //Double Check the current version
        GetLatestVersionFromServer ();

        
        //Create custom assets
        PrefabLoader.Init();

        rooms = CandyCaveFile.DecodeList(LoadResourceBytes("rooms"));

        SocialHelper.Init();
    }

    private void OnApplicationQuit ()
    {
        if (Garden.instance != null)
        {
            Garden.instance.OnQuit();
        }
        if (CandyCaveNet.instance != null)
        {
            CandyCaveNet.instance.OnQuit();
        }

        NotificationHelper.SetActive(false); //Probably not needed here

        InAppBillingHelper.Disconnect (); //Unbind from the service! Prevent Window leaks!

        identity.SaveIfNeeded (); //Ensure that this is always properly saved
        SocialHelper.SaveIfNeeded();
    }

    /// <summary>
    /// Works on Mobile devices, Android and iOS, pausing the game
    /// </summary>
    private void OnApplicationPause (bool paused)
    {
        if (paused)
        {
            OnPause();
        }
        else
        {
            OnResume();
        }
    }

    private void OnPause()
    {
        Log("Pausing.");

        if (Garden.instance != null)
        {
            Garden.instance.OnPause();
        }

        if (CandyCaveNet.instance != null)
        {
            CandyCaveNet.instance.OnPause();
        }

        NotificationHelper.SetActive(false); //Warning:: If at any point we need to call setActive out of sequence, some notifications may fire early, but there alerts will be cleared on resume
        InAppBillingHelper.Disconnect (); //WARNING:: MUST UNBIND BILLING CLIENT ON PAUSE OR LOSE HANDLE TO ALL WINDOWS!

        identity.SaveIfNeeded(); //Ensure that this is always properly saved
        SocialHelper.SaveIfNeeded();
    }

    private void OnResume()
    {
        Log("Resuming.");

        NotificationHelper.SetActive (true); //This must be triggered the 2nd time the app wakes else my app will fail to broadcast when closed
        InAppBillingHelper.Connect (); //MUST REBIND BILLING CLIENT WHEN RESUMED!

        //Run all other init routines
        if (CandyCaveNet.instance != null)
        {
            CandyCaveNet.instance.OnResume();
        }

        if (Garden.instance != null)
        {
            Garden.instance.OnResume();
        }

        //Clear out the intent and reset notifications
        if (identity.GetDidRequestNotificationPermission())
        {
            NotificationHelper.ClearNotifications();
            //Handle Notification Intents here
            String intent = NotificationHelper.GetIntentData("notification_view");
            Debug.Log("INTENT DATA: " + intent);
            HandleIntentData(intent);
        }
    }

    //Run on whenever we go level to level
    private void OnLevelWasLoaded(int level)
    {
        if(CandyCave.instance != null && CandyCave.instance == this) {
            //Clear all event handler listeners
            onPickup.ClearListeners();
            onWeaponChange.ClearListeners();
            onEquipmentChange.ClearListeners();
            onCandyChange.ClearListeners();
            onGemChange.ClearListeners();
            onPlayersChange.ClearListeners();
            onLevelChange.ClearListeners();

            foreach (InventoryItem item in inventory.inventory)
            {
                item.onConditionChanged.ClearListeners ();
            }

            foreach (InventoryItem item in inventory.GetEquippedArmor ())
            {
                item.onConditionChanged.ClearListeners();
            }
        }
    }

    public static void RequestNotificationPermission()
    {
        if (!instance.identity.GetDidRequestNotificationPermission())
        {
            NotificationHelper.RegisterForNotifications();
            instance.identity.SetDidRequestNotificationPermission(true);
        }
    }

    //Public function for handling notification data
    public static void HandleIntentData(String data)
    {
        if (data != null && data.Equals("forge"))
        {
            //Go to forge and open screen
            EnterMenuUI.OpenForgeMenu(0.4f);
        }
    }

    #region Back Button
    private static Action<GUIElement> onBackButton;

    public static void SetOnBackButton(Action<GUIElement> action)
    {
        onBackButton = action;
    }

    public static void DisableBackButton()
    {
        backButtonEnabled = false;
    }

    public static void EnableBackButton()
    {
        backButtonEnabled = true;
    }

    void Update()
    { 
        if (backButtonEnabled && Input.GetKeyDown(KeyCode.Escape))
        {
            if (onBackButton != null)
            {
                Action<GUIElement> oldAction = onBackButton;
                onBackButton = null;
                oldAction(null);
            }
            else
            {
                Application.Quit();
            }
        }
    }
    #endregion Back Button

    public void CreateTemporaryIdentity()
    {
        tempIdentity = identity;
        identity = new Identity(false); //Don't ever save this one.

        tempInventory = inventory;
        inventory = new Inventory(false); //Also Don't save this one
    }

    public void ResetIdentity()
    {
        if (tempIdentity != null)
        {
            identity = tempIdentity;
            tempIdentity = null;
        }

        if (tempInventory != null)
        {
            inventory = tempInventory;
            tempInventory = null;
            inventory.SetCanSave(true);
        }
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion orientation, bool setWorldAsParent = false)
    {
        GameObject gameObject = PrefabLoader.Instantiate(prefabName, position, orientation);

        //WARNING: This is a bad system to use and will only allow one world at a time!
        if (setWorldAsParent && world != null)
        {
            gameObject.transform.parent = world.transform; //Set to world as parent
        }

        return gameObject;
    }

    #region Players

    public static void SetMainPlayer(Player player)
    {
        mainPlayer = player;
    }

    public static void AddPlayer(int id, Player player)
    {
        if (!instance.players.ContainsKey(id))
        {
            instance.players.Add(id, player);
        }
        else
        {
            instance.players[id] = player;
        }

        onPlayersChange.Broadcast(instance.players.Count);

        if (instance.players.Count > peakPlayersThisRun)
        {
            peakPlayersThisRun = instance.players.Count;

            if (peakPlayersThisRun > 1)
            {
                //Players did play multiplayer
                if (!instance.identity.GetHasPlayedMultiplayer())
                {
                    instance.identity.SetHasPlayedMultiplayer(true);
                }
            }
        }
    }

    public static void RemovePlayer(int id)
    {
        if (instance.players.ContainsKey(id))
        {
            instance.players[id].RemoveFromGame();
            instance.players.Remove(id);
        }

        onPlayersChange.Broadcast(instance.players.Count);
    }

    public static void ClearPlayerList()
    {
        instance.players.Clear();
        onPlayersChange.Broadcast(instance.players.Count);
    }

    public static void RemoveAllOtherPlayers()
    {
        foreach (Player player in instance.players.Values)
        {
            if (!player.isMainPlayer)
            {
                player.RemoveFromGame();
            }
        }

        instance.players.Clear();

        //Add main player back in
        if (mainPlayer != null)
        {
            AddPlayer(mainPlayer.networkID, mainPlayer);
        }

        onPlayersChange.Broadcast(instance.players.Count);
    }

    public static Player LookupPlayer(int id)
    {
        if(instance.players.ContainsKey(id)) {
            return instance.players[id];
        }
        
        return null;
    }
    #endregion player
    
    #region authority
    public static bool HasPlayer(int id)
    {
        return instance.players.ContainsKey(id);
    }

    public static List<int> GetPlayerIDs()
    {
        return new List<int>(instance.players.Keys);
    }

    public static Avatar InstantiateAvatar(Vector3 position)
    {
        GameObject obj = Instantiate(instance.avatarPrefab, position, Quaternion.identity) as GameObject;
        return obj.GetComponent<Avatar>();
    }

    public static void LevelUp(int level)
    {
        onLevelChange.Broadcast(level);
        onPlayersChange.Broadcast(instance.players.Count); //To make enemies repop
    }

    public static void LevelUp ()
    {
        if (Garden.instance != null)
        {
            Garden.instance.LevelUp();
        }
        else if (TutorialController.instance != null)
        {
            TutorialController.instance.LevelChange();
        }
        else
        {
            onLevelChange.Broadcast(1);
        }
    }

    /// <summary>
    /// Check if the garden can portal
    /// </summary>
    /// <returns></returns>
    public static bool CanPortal() {
        if (Garden.instance != null)
        {
            return Garden.instance.CanPortal();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Activate the portal to go to the next level
    /// </summary>
    public static void PortalUp() {
        if (Garden.instance != null)
        {
            Garden.instance.PortalUp();
        }
    }
    
    public static bool IsAuthority()
    {
        return instance.isAuthority;
    }

    public static void SetAuthority(bool auth)
    {
        instance.isAuthority = auth;
    }

    public static World GetWorld()
    {
        return world;
    }

    #endregion authority
    public static void JoinGame ()
    {
    }

    public static void LeaveGame()
    {
        if(Garden.instance != null) {
            Garden.instance.LeaveGame();
        }

        instance.players.Clear();
        Application.LoadLevel(5);
    }

    /// <summary>
    /// Update Publish Sphere Friends on next Update() on Garden
    /// </summary>
    public static void DoPublishUpdate()
    {
        if (Garden.instance != null)
        {
            Garden.instance.doPublishUpdate = true;
        }
    }

    public static void OnDeath(GameObject anchor)
    {
        if (Garden.instance != null)
        {
            Garden.instance.OnDeath(anchor);
        }
    }

    #region Table Loader
    public static Hashtable LoadResourceTable(string filename)
    {
        return (Hashtable)JSONEncoderDecoder.JSON.JsonDecode(((TextAsset)Resources.Load(filename)).text);
    }

    /// <summary>
    /// Loads JSON List from resource and decodes into ArrayList
    /// </summary>
    /// <param name="filename"></param>
    /// <returns>ArrayList</returns>
    public static ArrayList LoadResourceList(string filename)
    {
        return (ArrayList)JSONEncoderDecoder.JSON.JsonDecode(((TextAsset)Resources.Load(filename)).text);
    }

    public static byte[] LoadResourceBytes(string filename)
    {
        return ((TextAsset)Resources.Load(filename)).bytes;
    }
    #endregion
    #region Lookup Environment Prefab
    public static GameObject LookupPrefab(string name)
    {
        return PrefabLoader.LookupPrefab(name);
    }

    public static AudioClip LookupAudioPrefab(string name)
    {
        return PrefabLoader.LookupAudioPrefab(name);
    }
    #endregion
    #region inventory
    public static bool PickupItem(InventoryItem item)
    {
        bool result = instance.inventory.Pickup(item);
        if (result)
        {
            onPickup.Broadcast(item);
        }

        return result;
    }

    public static bool BuyItem(InventoryItem item)
    {
        bool result = instance.inventory.Buy(item);
        if (result)
        {
            int amount = item.description.cost;
            GameAnalytics.DesignEvent("BuyItem:" + item.id + ":" + amount, 1f);
            onPickup.Broadcast(item);
        }

        return result;
    }

    public static void SellItem(InventoryItem item)
    {
        instance.inventory.Sell(item);
        GameAnalytics.DesignEvent("SellItem:" + item.id, 1f);
    }

    public static void RemoveItem(InventoryItem item)
    {
        instance.inventory.Remove(item);
    }

    public static void OpenInventory()
    {
        if (InventoryUI.instance != null)
        {
            InventoryUI.instance.OpenInventory(1.0f);
        }
    }

    public static void CloseInventory()
    {
        if (InventoryUI.instance != null)
        {
            InventoryUI.instance.CloseInventory(1.0f);
        }
    }

    public static List<InventoryItem> GetInventory()
    {
        return instance.inventory.inventory;
    }

    public static InventoryItem GetActiveWeapon()
    {
        return instance.inventory.GetActiveWeapon ();
    }

    public static bool IsInventoryFull (InventoryItem item = null)
    {
        return instance.inventory.IsFull(item);
    }

    public static void WeaponChanged(InventoryItem newWeapon)
    {
        onWeaponChange.Broadcast(newWeapon);
    }

    public static List<InventoryItem> GetEquipment()
    {
        return instance.inventory.GetEquippedArmor();
    }

    public static void EquipmentChanged(List<InventoryItem> equipment)
    {
        onEquipmentChange.Broadcast(equipment);
    }
    #endregion
    #region candy
    public static bool CanAffordCandy(int amount)
    {
        int candy = instance.identity.GetCandy();
        if (amount <= 0 || amount > candy)
        {
            return false;
        }
        return true;
    }

    public static bool SpendCandy(int amount)
    {
        int candy = instance.identity.GetCandy();
        if (amount <= 0 || amount > candy)
        {
            return false;
        }

        candy -= amount;
        instance.identity.SetCandy(candy);
        onCandyChange.Broadcast(candy);

        return true;
    }

    public static void EarnCandy(int amount)
    {
        int candy = instance.identity.GetCandy();
        if (amount <= 0)
        {
            amount = 0; //no negative
        }

        candy += amount;

        candyEarnedThisLevel += amount;
        candyEarnedThisRun += amount;

        instance.identity.SetCandy(candy);
        onCandyChange.Broadcast(candy);
    }
    #endregion
    #region gems
    public static bool CanAffordGems(int amount)
    {
        int gems = instance.identity.GetGems();

        if (amount <= 0 || amount > gems)
        {
            return false;
        }

        return true;
    }

    public static bool CanGetFreeGems()
    {
        if(lastGetFreeGems != 0) {
            long dt = (long)CandyCaveNet.GetTime() - lastGetFreeGems;
            if(dt < 60)
                return false;
        }
        return true;
    }

    public static int EarnFreeGems()
    {
        InAppPurchaseStats stats = InAppPurchaseStats.Lookup("0.gems");
        int free = 10;
        if (stats != null)
        {
            free = stats.numEarned;
        }
        EarnGems(free);

        lastGetFreeGems = (long)CandyCaveNet.GetTime();

        return free;
    }

    /// <summary>
    /// Returns true if the operation succeeded
    /// </summary>
    /// <param name="amount"></param>
    /// <returns></returns>
    public static bool SpendGems(int amount)
    {
        int gems = instance.identity.GetGems();

        if (amount <= 0 || amount > gems)
            {
            
            return false;
        }

        gems -= amount;
        instance.identity.SetGems(gems);
        onGemChange.Broadcast(gems);

        return true;
    }

    public static void EarnGems(int amount)
    {
        int gems = instance.identity.GetGems();
        if (amount <= 0)
        {
            amount = 0; //no negative
        }

        gems += amount;
        instance.identity.SetGems(gems);
        onGemChange.Broadcast(gems);
    }

    public static void SpendGemOrItemPopup(string itemID, int numGems, int numItems, System.Action onSuccess = null, System.Action onFail = null)
    {
        System.Action itemAction = () =>
        {
            if (InventoryUI.instance.RemoveOrDecrement(itemID, 1))
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else
            {
                popUp.InsuffientFunds(1f, 0.3f, -101f, false, false, true, null, itemID);
                if (onFail != null)
                {
                    onFail();
                }
            }
        };

        System.Action gemAction = () =>
        {
            if (SpendGems(numGems))
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else
            {
                popUp.InsuffientFunds(1f, 0.3f, -101f, true, false, true, null, null);
                if (onFail != null)
                {
                    onFail();
                }
            }
        };

        popUp.UnlockWithItem(itemID, numGems, numItems, 0.3f, -100.0f, true, itemAction, gemAction);
    }
    #endregion

    #region purchasing
    public static void InitiateInAppPurchase(String sku)
    {
        if (CanStartPurchase())
        {
            isPurchasing = true;
            InAppBillingHelper.InitiatePurchase(sku);
        }
    }

    /// <summary>
    /// Consume purchase which has authroze and paid (this is the desired end event). Give users their reward.
    /// </summary>
    /// <param name="sku"></param>
    public static void ConsumePurchase(String sku)
    {
        InAppPurchaseStats stats = InAppPurchaseStats.Lookup(sku);

        if (stats != null)
        {
            if (stats.isGems)
            {
                Log("ConsumePurchase: " + stats.numEarned);
                EarnGems(stats.numEarned);
                float popupPos = 0.32f;
                if (sku.Equals("2.gems"))
                {
                    popupPos = 0.47000003f;
                }
                else if (sku.Equals("3.gems"))
                {
                    popupPos = 0.62f;
                }
                else if (sku.Equals("4.gems"))
                {
                    popupPos = 0.62f;
                }
                popUp.CurrencyEarned(stats.numEarned, true, 3.0f, popupPos, -150f, null);
                GameAnalytics.BusinessEvent(sku, "USD", Mathf.RoundToInt(stats.numSpent * 100));
            }
        }
        else
        {
            Log("ConsumePurchase: stats null");
        }
    }

    /// <summary>
    /// Bucket called whenever the purchase is canceled, or we leave the store page
    /// </summary>
    public static void PurchaseDone()
    {
        isPurchasing = false;
    }

    /// <summary>
    /// Can initiate a purchase if we aren't doing one
    /// </summary>
    /// <returns></returns>
    public static bool CanStartPurchase()
    {
        return !isPurchasing;
    }
    #endregion purchasing

    #region identity
    public static string GetEncodedGUID()
    {
        return instance.identity.GetEncodedGUID();
    }

    public static int GetCheckpoint()
    {
        return instance.identity.GetCheckpoint(); 
    }

    public static int GetNextCheckpoint()
    {
        return GetCheckpoint() + distanceBetweenCheckpoints;
    }

    public static int GetNextCheckpointFromHere(int level)
    {
        int lastCheckpoint = (int)Mathf.Floor((float)level / distanceBetweenCheckpoints);
        return ((lastCheckpoint * distanceBetweenCheckpoints) + distanceBetweenCheckpoints);
    }

    public static RoomTileset GetLevelTheme(int level)
    {
        return (RoomTileset)((((level + 1) / distanceBetweenCheckpoints) % 3) + 1);
    }

    public static void CheckpointReached(int level)
    {
        int checkpoint = instance.identity.GetCheckpoint();

        if (level > checkpoint && level < checkpoint+ distanceBetweenCheckpoints * 2)
        { //Don't allow this if user has prospected over level
            Log("Checkpoint Reached: " + level);
            instance.identity.SetCheckpoint(level);
        }
    }

    public static float GetCurrentSkintone()
    {
        return instance.identity.GetSkintone();
    }

    public static void SetCurrentSkintone(float t)
    {
        instance.identity.SetSkintone(t);
    }

    public static Color GetSkintone(float t)
    {
        t = Mathf.Clamp01(t) * 2f;
        if (t >= 1)
        {
            return instance.skintone2.Evaluate(t - 1f);
        }

        return instance.skintone1.Evaluate(t);
    }

    public static Color GetNaturalHairColor(float t)
    {
        return instance.hairColors.Evaluate(t);
    }

    public static Color GetSpecialHairColor(float t)
    {
        return instance.specialHairColors.Evaluate(t);
    }

    /// <summary>
    /// Gets the color of the health bar: Green = 1, Yellow < 0.2, Red = 0
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    public static Color GetHealthColor(float t)
    {
        return instance.healthColors.Evaluate(t);
    }

    public static bool GetMusicSetting()
    {
        return instance.identity.GetMusicSetting();
    }

    public static void SetMusicSetting(bool s)
    {
        instance.identity.SetMusicSetting (s);
    }

    public static bool GetSFXSetting()
    {
        return instance.identity.GetSFXSetting();
    }

    public static void SetSFXSetting(bool s)
    {
        instance.identity.SetSFXSetting(s);
    }
    #endregion

    #region Sounds
    public static AudioClip LookupAudioClip(string name)
    {
        return PrefabLoader.LookupAudioPrefab(name);
    }

    public static void PlayAudio(string name, Vector3? pos = null)
    {
        AudioClip clip = LookupAudioClip(name);
        PlayAudio(clip, pos);
    }

    public static void PlayAudio(AudioClip clip, Vector3? pos = null)
    {
        if(GetSFXSetting()) {

            if (pos != null)
            {
                int spread = 20;
                Vector3 screenPos = Camera.main.WorldToScreenPoint(pos.Value);
                if (screenPos.x < 0 - spread || screenPos.y < 0 - spread ||
                    screenPos.x > Screen.width + spread || screenPos.y > Screen.height + spread)
                {
                    //Trying to play an audio cue that is not onscreen, abort!
                    return;
                }
            }

            if (clip != null)
            {
                AudioSource.PlayClipAtPoint(clip, Vector3.zero);
            }
        }
    }
    #endregion
    #region Option Controls
    public static void SetSound (bool canPlay)
    {
        SetSFXSetting(canPlay);
    }

    public static void SetMusic (bool canPlay)
    {
        SetMusicSetting(canPlay);
        if(canPlay){
            MusicController.StartMusic ();
        }else{
            MusicController.StopMusic ();
        }
    }

    public static String GetLanguageCode()
    {
        String lang = LocalizationHelper.GetDefaultLanguageCode ();
        if(lang == null){
            lang = "en"; //Default to english
        }

        return lang;
    }

    public static bool IsSupportedAsianLanguage (String lang)
    {
        //Set supported languages
        return lang.Equals("zh") || lang.Equals("zh_TW") || lang.Equals("ja") || lang.Equals("ko");
    }
    #endregion
    #region Bank
    public static void RefreshStorePriceStrings()
    {
        //Ensure bank is open, and refresh UI
        if (BankUI.instance != null)
        {
            BankUI.instance.RefreshPriceStrings();
        }
    }

    public static bool OpenPremiumBank()
    {
        if (BankUI.instance != null)
        {
            return BankUI.instance.OpenPremiumBank();
        }

        return false;
    }

    public static bool ClosePremiumBank()
    {
        if (BankUI.instance != null)
        {
            return BankUI.instance.ClosePremiumBank();
        }

        return false;
    }

    public static bool OpenBank()
    {
        if (BankUI.instance != null)
        {
            return BankUI.instance.OpenBank();
        }

        return false;
    }

    public static bool CloseBank()
    {
        if (BankUI.instance != null)
        {
            return BankUI.instance.CloseBank();
        }

        return false;
    }
    #endregion

    #region Dimmers
    public static void ScreenDimmer()
    {
        if (instance.dimmer == null)
        {
            instance.dimmer = GUI.CreateDimmer(30f);
        }
    }

    public static void RemoveDimmer()
    {
        if (instance.dimmer != null)
        {
            Destroy(instance.dimmer);
        }
    }
    #endregion

    #region Ad Support

    public static void ShowFullScreenAd()
    {
    }

    public static void ShowVideoAd()
    {
        if (AdColony.IsV4VCAvailable(adZoneID))
        {
            AdColony.OfferV4VC(false, adZoneID);
            ScreenDimmer();
        }
        else
        {
            popUp.Error("VIDEO_SERVICE_NA", 2.0f, 0.17f, -150f);
        }
    }
    #endregion

    public static void OpenAppPage()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.brinelor.candycave");
    }

    public static void ResetStats()
    {
        runStartTime = CandyCaveNet.GetTime();
        peakPlayersThisRun = 0;
        candyEarnedThisRun = 0;
        candyEarnedThisLevel = 0;
        enemiesDefeatedThisRun = 0;
        enemiesDefeatedThisLevel = 0;
    }

    public static void AddToEnemyDefeatedStat(int n)
    {
        enemiesDefeatedThisLevel += n;
        enemiesDefeatedThisRun += n;

        SocialHelper.TrackAchievementData("EnemiesDefeated", n);

        SocialHelper.ConditionallyEarnAchievement("Defeat10000Enemies", "EnemiesDefeated", 10000);
        SocialHelper.ConditionallyEarnAchievement("Defeat1000Enemies", "EnemiesDefeated", 1000);
        SocialHelper.ConditionallyEarnAchievement("Defeat100Enemies", "EnemiesDefeated", 100);
        SocialHelper.ConditionallyEarnAchievement("Defeat10Enemies", "EnemiesDefeated", 10);
        SocialHelper.ConditionallyEarnAchievement("Defeat1Enemies", "EnemiesDefeated", 1);
    }

    public static void Log(System.Object message)
    {
    }

    public static bool IsUsingTempIdentity()
    {
        return instance.tempIdentity != null;
    }

    #region Tutorial_Only
    public static void StartTutorial()
    { //This should load level -1 and start tutorial system up!
        instance.CreateTemporaryIdentity();
        Tutorial.SetProgress(TutorialLevel.Avatar);
        MusicController.StopMusic ();//Stop previous track
        Application.LoadLevel(5);
    }

    public static void EndTutorial()
    {
        Tutorial.SetProgress(TutorialLevel.End);
        Tutorial.CompleteCurrentTutorial();

        instance.ResetIdentity();
        Application.LoadLevel(5);
    }

    public static void SaveTutorialInventoryProgress()
    {
        if (instance != null)
        {
            bool canSave = true;
            if (instance.inventory != null)
            {
                canSave = instance.inventory.GetCanSave();
                instance.inventory.SetCanSave(true);
                instance.inventory.Save();
                instance.inventory.SetCanSave(canSave);
            }
            if(instance.identity != null)
            {
                canSave = instance.identity.GetCanSave();
                instance.identity.SetCanSave(true);
                instance.identity.Save();
                instance.identity.SetCanSave(canSave);
            }
        }
    }

    public static void SetTutorialInventorySave(bool doSave)
    {
        if (instance != null)
        {
            if (instance.inventory != null)
            {
                instance.inventory.SetCanSave(doSave);
            }

            if (instance.identity != null)
            {
                instance.identity.SetCanSave(doSave);
            }
        }
    }
    #endregion

    #region Settings

    public static void DetermineDeviceQuality()
    {
    }
    #endregion

    #region Version
    /// <summary>
    /// Contacts our servers and gets the latest version number
    /// This is used for backup only, never to put off updates! saves application size
    /// </summary>
    public static void GetLatestVersionFromServer()
    {
        string VERSION_FILE_PATH = Application.persistentDataPath + "/current_version.txt";

        //Default to current value
        latestVersion = version;

        if (CandyCaveFile.Exists(VERSION_FILE_PATH))
        {
            try
            {
                string number = CandyCaveFile.LoadText(VERSION_FILE_PATH);
                if(number != null)
                {
                    int.TryParse(number, out latestVersion);
                }
            }
            catch(Exception e)
            {
                Log(e);
            }
        }

        //Fetch latest version number from server
        WebClient client = new WebClient();
        client.DownloadStringCompleted += new DownloadStringCompletedEventHandler((s, e) => {

            client.Dispose();
            bool success = !e.Cancelled && e.Error == null;
            if (success && e.Result != null)
            {
                if (Int32.TryParse(e.Result, out latestVersion))
                {
                    CandyCaveFile.Save(VERSION_FILE_PATH, e.Result); //Update local file!
                }
            }
        });

        string url = string.Empty;
#if UNITY_ANDROID
        url = "/android";
#elif UNITY_IPHONE
        url = "/iphone";
#endif
        client.DownloadStringAsync(new System.Uri("http://www.brinelor.example/tools/candycave" + url + "/current_version.txt"));
    }


    /// <summary>
    /// Performs update or RateLock routines
    /// </summary>
    public static bool CheckVersion()
    {
        if (version < latestVersion)
        {
            popUp.UpdateVersion(0.5f, -100.0f, true);
            return true;
        }  
        return false;
    }

    /// <summary>
    /// Prompts users once to rate
    /// </summary>
    /// <returns></returns>
    public static bool RateIfNeeded()
    {
        if (!instance.identity.GetHasRated() && GetCheckpoint () > 29)
        {
            popUp.RateUs(0.5f, -100.0f, true);
            instance.identity.SetHasRated(true);
        }

        return instance.identity.GetHasRated();
    }

    public static bool MultiplayerPrompt()
    {
        if (!instance.identity.GetHasPlayedMultiplayer() && GetCheckpoint() > 19)
        {
            popUp.MultiplayerPrompt(0.5f, -100.0f, true);

            instance.identity.SetHasPlayedMultiplayer(true);
        }

        return instance.identity.GetHasPlayedMultiplayer();
    }
    #endregion
}
