/*
 * Keeps one persistent controller alive across scenes, holding saved progress, the energy timer,
 * the mission tables and the platform services. Awake copies the pro or free ids into static
 * fields and then starts sign-in. On Android, Google Play Games events drive a leaderboard chain
 * that reads the player's ranks and, when shouldAdd is set, adds this run's totals to the server
 * values. On iPhone, an energy refill product is registered instead. Many progress values go
 * through SaveValue and GetValue, which wrap an int in a '$'-separated string under a hashed
 * PlayerPrefs key and read 0 when nothing is stored. Mission methods read the envNumber and
 * missionNumber fields, so those must be set before calling them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;

public class Controller : MonoBehaviour {


	/// <summary>
	/// Set by the first Awake and returned by SharedController; any later copy of this component
	/// destroys its own GameObject.
	/// </summary>
	private static Controller sharedInstance;
	public bool isProVersion , isAmazon;
	public AudioSource source;
	public AudioListener listener;
	[HideInInspector]
	public bool isMissions;
	[HideInInspector]
	public bool isDayMission;
	[HideInInspector]
	public int missionNumber;
	[HideInInspector]
	public int envNumber;
	/// <summary>
	/// Seconds per energy unit. Awake sets 360 for pro or Amazon builds and 480 for free builds;
	/// every energy calculation divides by it.
	/// </summary>
	[HideInInspector]
	public int refillTime;

    [HideInInspector]
    public int dinoNumber;

    #region GC param
    /// <summary>
    /// Ids set in the inspector, one for pro and one for free. Awake copies one of each pair into
    /// the static fields below.
    /// </summary>
    public string freeHighScoreGCId = string.Empty;
    public string proHighScoreGCId = string.Empty;

    public string freeTotalScoreGCId = string.Empty;
    public string proTotalScoreGCId = string.Empty;
    public string freeTotalKillsGCId = string.Empty;
    public string proTotalKillsGCId = string.Empty;
    public string freeEnergyRefillId = string.Empty;
    public string proEnergyRefillId = string.Empty;

    public string androidFreeEnergyRefillId = string.Empty;
    public string androidProEnergyRefillId = string.Empty;

    /// <summary>
    /// Static copies chosen in Awake, so other code can read them without holding the instance.
    /// </summary>
    public static string highScoreId;
    public static string totalScoreId;
    public static string totalKillingsId;
    public static string energyRefillId;
    public static string iosAppId;
    public static string androidPackageName;
    public static int swarmLeaderboardId;

    public string androidProPackageName;
    public string iosProAppleId;

    public string androidFreePackageName;
    public string iosFreeAppId;

	/// <summary>
	/// Android leaderboard keys, copied from the instance fields in Awake. The leaderboard chain
	/// uses them to pick which board to load next and to match a returned score to its board.
	/// </summary>
	public static string androidHighScoreKey = string.Empty;
	public string androidHighScore ;
	public static string androidTotalScoreKey = string.Empty;
	public string androidTotalScore;
	public static string androidTotalKillsKey = string.Empty;
	public string androidTotalKills;
    #endregion

    #region Unique Keys
    /// <summary>
    /// PlayerPrefs key names. The ones passed to SaveValue and GetValue are stored under the name
    /// plus its hash code, not under the name as written here.
    /// </summary>
    private string gasTankKey = "2eldaskdas";
	private string horsesKey = "Hhalsdk";
	private string sheepKey = "Soqwekdlask";
	private string heartsKey = "Clawkdals";
	private string strawKey = "Stlkslkd";
	private string pumpkinsKey = "sadpop";
	private string cabbageKey = "aspdsaldaslk";
	private string hydrantKey = "zcxlk";
	private string streelightKey =  "sa231op";
	private string cowsKey = "Ccklsadka";
	private string mailboxesKey =  "Maskdas";
	private string coinsKey = "aslkdwqoeqlk";

	private string riderKey = "Rider";

	public int scene2UnlockLevel;
	public int scene3UnlockLevel;
	public int scene4UnlockLevel;
	public int scene5UnlockLevel;
	public int scene6UnlockLevel;


	private string level2Key = "Lalsdkas2";
	private string level3Key = "213lkasldaskd";
	private string level4Key = "dxasldksaldsak";
	private string level5Key = "asdaskasldklklk";
	private string missionKey = "Mlksal!";

	private string totalKillsKey = "lkasldklkkl";
	private string totalScoreKey = "ssaldsdkalkd";
	private string highScoreKey = "hksakdaslk";

	//for energy
	private string lastTimeKey = "lTklqwkedaslklk";
	private string energyKey = "Eaksdsahdjhjh";

	// unique keys for achievements 
	private string rainMakerKey = "aksdjaskjdaskjwioeq";
	private string snowManKey = "sadlsaldsk";

	// unique keys for video
	private string video2Key = "V1ekdwldaksalk";
	private string video3Key = "V2kdkllkwldaksalk";
	private string video4Key = "V3e;lljkjdwldaksalk";
	private string video5Key = "V5las;e;lljkjdwldaksalk";
	private string video6Key = "V6las;e;lljkjdwldaksalk";

	#endregion
	private string[] achIds;

	[HideInInspector]
	public int videoNumber = -1;
	[HideInInspector]
	public static bool shouldAdd = false;
	[HideInInspector]
	public static int killingsScore;
	[HideInInspector]
	public static int totalScore;
	[HideInInspector]
	public static string currentLeaderboardId;

	/// <summary>
	/// Static, so the single sign-in retry in authenticationFailedEvent happens at most once per
	/// process.
	/// </summary>
	private static bool isChecked;





	void Awake () {

		// Unity defers Destroy to the end of the frame, so the statements after this block still
		// run on a duplicate.
		if(sharedInstance == null) {
			sharedInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
		}

		isMissions = false;
		isDayMission = false;
		missionNumber = -1;

		// An Amazon build is handled as pro: it gets the pro ids and the shorter refill time, and
		// the Google Play calls are skipped.
		if (isAmazon) {
			isProVersion = true ;
		}

		if (isProVersion) {
			highScoreId = proHighScoreGCId;
			totalScoreId = proTotalScoreGCId;
			totalKillingsId = proTotalKillsGCId;
			// Any platform other than iPhone gets the Android refill id, including the editor.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				energyRefillId = proEnergyRefillId;
			else
				energyRefillId = androidProEnergyRefillId;

			refillTime = 360;
			iosAppId = iosProAppleId;
			androidPackageName = androidProPackageName;
		} else {
			refillTime = 480;
			highScoreId = freeHighScoreGCId;
			totalScoreId = freeTotalScoreGCId;
			totalKillingsId = freeTotalKillsGCId;
			if(Application.platform == RuntimePlatform.IPhonePlayer)
				energyRefillId = freeEnergyRefillId;
			else
				energyRefillId = androidFreeEnergyRefillId;
			iosAppId = iosFreeAppId;
			androidPackageName = androidFreePackageName;
		}

		androidHighScoreKey = androidHighScore ;

		androidTotalKillsKey = androidTotalKills;

		androidTotalScoreKey = androidTotalScore ;

		// Sign-in is started from a coroutine, so it runs a little after the rest of Awake.
		StartCoroutine(Authenticate());

        Reset();

	}

	void Start () {
	}

	#region GPG
	/// <summary>
	/// Unity calls Awake before OnEnable on the same object, so energyRefillId is already set when
	/// SetupInAppIds reads it.
	/// </summary>
	void OnEnable() {
		// Listen to all events for illustration purposes
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			StartCoroutine(SetupInAppIds());
		else {			
			GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
			GPGManager.authenticationFailedEvent += authenticationFailedEvent;
			GPGManager.licenseCheckFailedEvent += licenseCheckFailedEvent;
			GPGManager.profileImageLoadedAtPathEvent += profileImageLoadedAtPathEvent;
			GPGManager.finishedSharingEvent += finishedSharingEvent;
			
			GPGManager.userSignedOutEvent += userSignedOutEvent;
			
			// cloud data
			GPGManager.reloadDataForKeyFailedEvent += reloadDataForKeyFailedEvent;
			GPGManager.reloadDataForKeySucceededEvent += reloadDataForKeySucceededEvent;
			GPGManager.loadCloudDataForKeyFailedEvent += loadCloudDataForKeyFailedEvent;
			GPGManager.loadCloudDataForKeySucceededEvent += loadCloudDataForKeySucceededEvent;
			GPGManager.updateCloudDataForKeyFailedEvent += updateCloudDataForKeyFailedEvent;
			GPGManager.updateCloudDataForKeySucceededEvent += updateCloudDataForKeySucceededEvent;
			GPGManager.clearCloudDataForKeyFailedEvent += clearCloudDataForKeyFailedEvent;
			GPGManager.clearCloudDataForKeySucceededEvent += clearCloudDataForKeySucceededEvent;
			GPGManager.deleteCloudDataForKeyFailedEvent += deleteCloudDataForKeyFailedEvent;
			GPGManager.deleteCloudDataForKeySucceededEvent += deleteCloudDataForKeySucceededEvent;
			
			// achievements
			GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
			GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;
			GPGManager.incrementAchievementFailedEvent += incrementAchievementFailedEvent;
			GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceededEvent;
			GPGManager.revealAchievementFailedEvent += revealAchievementFailedEvent;
			GPGManager.revealAchievementSucceededEvent += revealAchievementSucceededEvent;
			
			// 	Leaderboards
			GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
			GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
			GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
			GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
		}
	}
	
	
	/// <summary>
	/// Handlers are removed on every platform. Removing a delegate that was never added is a no-op
	/// for a C# event, so iPhone builds pass through without error.
	/// </summary>
	void OnDisable() {
		// Remove all event handlers
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
		GPGManager.licenseCheckFailedEvent -= licenseCheckFailedEvent;
		GPGManager.profileImageLoadedAtPathEvent -= profileImageLoadedAtPathEvent;
		GPGManager.finishedSharingEvent -= finishedSharingEvent;
		
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
		
		// cloud data
		GPGManager.reloadDataForKeyFailedEvent -= reloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent -= reloadDataForKeySucceededEvent;
		GPGManager.loadCloudDataForKeyFailedEvent -= loadCloudDataForKeyFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent -= loadCloudDataForKeySucceededEvent;
		GPGManager.updateCloudDataForKeyFailedEvent -= updateCloudDataForKeyFailedEvent;
		GPGManager.updateCloudDataForKeySucceededEvent -= updateCloudDataForKeySucceededEvent;
		GPGManager.clearCloudDataForKeyFailedEvent -= clearCloudDataForKeyFailedEvent;
		GPGManager.clearCloudDataForKeySucceededEvent -= clearCloudDataForKeySucceededEvent;
		GPGManager.deleteCloudDataForKeyFailedEvent -= deleteCloudDataForKeyFailedEvent;
		GPGManager.deleteCloudDataForKeySucceededEvent -= deleteCloudDataForKeySucceededEvent;
		
		// achievements
		GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent -= incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent -= incrementAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent -= revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent -= revealAchievementSucceededEvent;
		
		// leaderboards
		GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
		GPGManager.loadScoresFailedEvent -= loadScoresFailedEvent;
		GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
	}
	
	
	/// <summary>
	/// Starts a fresh leaderboard chain at the high score board with shouldAdd cleared, so this
	/// pass only fetches ranks. An empty key means no chain is started.
	/// </summary>
	void authenticationSucceededEvent( string param )
	{
		Debug.Log( "authenticationSucceededEvent: " + param );
		shouldAdd = false;
		currentLeaderboardId = androidHighScoreKey;
		if (!currentLeaderboardId.Equals (string.Empty) && !isAmazon) {
			PlayGameServices.loadScoresForLeaderboard (currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
		}
	}
	
	
	void authenticationFailedEvent( string error )
	{
		Debug.Log( "authenticationFailedEvent: " + error );
		// Only the exact text "Unknown error" triggers a retry, and isChecked limits it to a
		// single retry.
		if (error.Equals ("Unknown error") && !isChecked && !isAmazon) {
			isChecked = true ;
			PlayGameServices.authenticate () ;
		}
	}
	
	
	void licenseCheckFailedEvent()
	{
		Debug.Log( "licenseCheckFailedEvent" );
	}
	
	
	void profileImageLoadedAtPathEvent( string path )
	{
		Debug.Log( "profileImageLoadedAtPathEvent: " + path );
	}

	void finishedSharingEvent(string errorOrNull ) {
		Debug.Log( "finishedSharingEvent. errorOrNull param: " + errorOrNull  );
	}
	
	
	void userSignedOutEvent()
	{
		Debug.Log( "userSignedOutEvent" );
	}
	
	
	void reloadDataForKeyFailedEvent( string error )
	{
		Debug.Log( "reloadDataForKeyFailedEvent: " + error );
	}
	
	
	void reloadDataForKeySucceededEvent( string param )
	{
		Debug.Log( "reloadDataForKeySucceededEvent: " + param );
	}
	
	
	void loadCloudDataForKeyFailedEvent( string error )
	{
		Debug.Log( "loadCloudDataForKeyFailedEvent: " + error );
	}
	
	
	void loadCloudDataForKeySucceededEvent(int key, string data )
	{
		Debug.Log( "loadCloudDataForKeySucceededEvent:" + data );
	}
	
	
	void updateCloudDataForKeyFailedEvent( string error )
	{
		Debug.Log( "updateCloudDataForKeyFailedEvent: " + error );
	}
	
	
	void updateCloudDataForKeySucceededEvent( int key, string data )
	{
		Debug.Log( "updateCloudDataForKeySucceededEvent: " + data );
	}
	
	
	void clearCloudDataForKeyFailedEvent( string error )
	{
		Debug.Log( "clearCloudDataForKeyFailedEvent: " + error );
	}
	
	
	void clearCloudDataForKeySucceededEvent( string param )
	{
		Debug.Log( "clearCloudDataForKeySucceededEvent: " + param );
	}
	
	
	void deleteCloudDataForKeyFailedEvent( string error )
	{
		Debug.Log( "deleteCloudDataForKeyFailedEvent: " + error );
	}
	
	
	void deleteCloudDataForKeySucceededEvent( string param )
	{
		Debug.Log( "deleteCloudDataForKeySucceededEvent: " + param );
	}
	
	
	void unlockAchievementFailedEvent( string achievementId, string error )
	{
		Debug.Log( "unlockAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error );
	}
	
	
	void unlockAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		Debug.Log( "unlockAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked );
	}
	
	
	void incrementAchievementFailedEvent( string achievementId, string error )
	{
		Debug.Log( "incrementAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error );
	}
	
	
	void incrementAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		Debug.Log( "incrementAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked );
	}
	
	
	void revealAchievementFailedEvent( string achievementId, string error )
	{
		Debug.Log( "revealAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error );
	}
	
	
	void revealAchievementSucceededEvent( string achievementId )
	{
		Debug.Log( "revealAchievementSucceededEvent: " + achievementId );
	}
	
	
	void submitScoreFailedEvent( string leaderboardId, string error )
	{
		Debug.Log( "submitScoreFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error );
	}
	
	
	void submitScoreSucceededEvent( string leaderboardId, Dictionary<string, object> scoreReport )
	{
		Debug.Log( "submitScoreSucceededEvent" );
		Utils.logObject( scoreReport );
	}
	
	
	void loadScoresFailedEvent( string leaderboardId, string error )
	{
		Debug.Log( "loadScoresFailedEvent. leaderboardId: " + leaderboardId + ", error: " + error );
	}	
	
	/// <summary>
	/// Leaderboards are loaded one after another: high score, then total kills, then total score,
	/// where the chain ends with shouldAdd cleared. When shouldAdd is set, this run's kills or
	/// score are added to the player's stored leaderboard value and resubmitted, so the totals
	/// build up on the server.
	/// </summary>
	void loadScoresSucceededEvent(List<GPGScore> scores ) {
		Debug.Log( "loadScoresSucceededEvent" );
		Utils.logObject( scores );
		if (isAmazon)
			return;
		if (scores.Count > 0) {
			bool found = false;
			foreach(GPGScore score in scores){
				// getLocalPlayerInfo is called again for each entry. The loop stops at the first
				// entry that belongs to the local player.
				if(score.playerId == PlayGameServices.getLocalPlayerInfo().playerId){	
					print ("submit user found id= "+score.playerId);
					// The board is matched through the score's own leaderboardId, not
					// currentLeaderboardId. The rank is stored on KTGameCenter before the scene's
					// rank display is refreshed.
					if(score.leaderboardId.Equals(androidTotalScoreKey)){
						KTGameCenter.SharedCenter().totalScoreRank = (int)score.rank;
						if(shouldAdd){
							print ("submit total score add= "+totalScore);
							PlayGameServices.submitScore(score.leaderboardId,totalScore+(int)score.value);
						}
						UpdateRanksInScene();
					}else if(score.leaderboardId.Equals(androidTotalKillsKey)){
						KTGameCenter.SharedCenter().killingsRank = (int)score.rank;
						if(shouldAdd){
							print ("submit total kills= "+killingsScore);
							PlayGameServices.submitScore(score.leaderboardId,killingsScore+(int)score.value);
						}
						UpdateRanksInScene();
					}else if(score.leaderboardId.Equals(androidHighScoreKey)){
						KTGameCenter.SharedCenter().highScoreRank = (int)score.rank;
						UpdateRanksInScene();
					}
					found = true ;
					break ;
				}
			}
			// The player has no entry among the returned scores, so there is nothing to add to:
			// the run's value becomes the first submission. This choice follows
			// currentLeaderboardId, not the scores.
			if(!found){
				if(shouldAdd){
					print ("submit user found currentLeaderboard= "+currentLeaderboardId);
					if(currentLeaderboardId.Equals(androidTotalKillsKey)){
						print ("submit killings 2= "+killingsScore);
						PlayGameServices.submitScore(currentLeaderboardId,killingsScore);
					}else if(currentLeaderboardId.Equals(androidTotalScoreKey)){
						print ("submit total 2= "+totalScore);
						PlayGameServices.submitScore(currentLeaderboardId,totalScore);
					}
				}
			}
		}else if(shouldAdd){
			print ("submit should Add currentLeaderboard= "+currentLeaderboardId);
			if(currentLeaderboardId.Equals(androidTotalKillsKey)){
				print ("submit killings= "+killingsScore);
				PlayGameServices.submitScore(currentLeaderboardId,killingsScore);
			}else if(currentLeaderboardId.Equals(androidTotalScoreKey)){
				print ("submit total= "+totalScore);
				PlayGameServices.submitScore(currentLeaderboardId,totalScore);
			}
		}
		// Moves on to the next board in the chain. The chain stops after total score: shouldAdd is
		// cleared and the high score board is set back as the next chain's first, not loaded.
		if(currentLeaderboardId.Equals(androidHighScoreKey)){
			currentLeaderboardId = androidTotalKillsKey;
			PlayGameServices.loadScoresForLeaderboard (currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);	
		}else if(currentLeaderboardId.Equals(androidTotalKillsKey)){
			currentLeaderboardId = androidTotalScoreKey;
			PlayGameServices.loadScoresForLeaderboard (currentLeaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
		}else if(currentLeaderboardId.Equals(androidTotalScoreKey)){
			shouldAdd = false;
			currentLeaderboardId = androidHighScoreKey;
		}
		

	}
	#endregion
	
	#region IniDa
	/// <summary>
	/// The scene name chooses which object to refresh. Both the object and its component are
	/// checked before the call, so a missing menu or profile is skipped without error.
	/// </summary>
	private void UpdateRanksInScene(){
		if(Application.loadedLevelName.Equals("MainMenuScene")){
			if(GameObject.Find("MainMenu")
			   && GameObject.Find("MainMenu").GetComponent<MainMenuScript>()){
				GameObject.Find("MainMenu").GetComponent<MainMenuScript>().UpdateRank();
			}
		}else if(Application.loadedLevelName.Equals("ProfileScene")){
			if(GameObject.Find("Profile")
			   && GameObject.Find("Profile").GetComponent<ProfileScript>()){
				GameObject.Find("Profile").GetComponent<ProfileScript>().UpdateRanks();
			}
		}
	}

	#endregion
	
	#region AMC IOS
	/// <summary>
	/// Waits one second and then registers a single product under the display name "Energy Refill".
	/// The purchase and restore handlers are attached on each run of this coroutine.
	/// </summary>
	IEnumerator SetupInAppIds(){
		yield return new WaitForSeconds(1);
		string[] inappIds = new string[1] { energyRefillId };
		string[] names = new string[1]{ "Energy Refill" };
		KTInApp.SharedController().InitializeInApps(inappIds,names,false,false);
		KTInApp.SharedController().KTPurchaseSuccessful += PurchaseSuccessful;
		KTInApp.SharedController().KTPurchaseFailed += PurchaseFailed;
		KTInApp.SharedController().KTRestorePurchaseSuccessful += RestoreSuccessful;
		KTInApp.SharedController().KTRestorePurchaseFailed += RestoreFailed;
	}
	
	void PurchaseSuccessful(string productId){
		print ("purchase success of "+productId);
		// Only the energy refill product is acted on: its purchase fills energy to 8 and refreshes
		// the on-screen count.
		if(productId == energyRefillId)
			SetFullEnergy();
	}
	
	void PurchaseFailed(string error){
		print ("purchase failed with error "+error);
	}
	
	void RestoreFailed(string error){
		print ("restore failed with error "+error);
	}
	void RestoreSuccessful(string productId){
		print ("restore success of "+productId);
	}
	#endregion
	
	#region GameFlow
	/// <summary>
	/// The short wait lets Awake finish first. iPhone signs in through KTGameCenter and Android
	/// through PlayGameServices unless the build is Amazon; other platforms do nothing.
	/// </summary>
	IEnumerator Authenticate(){
		yield return new WaitForSeconds(0.2f);	
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			KTGameCenter.SharedCenter().Authenticate();
		}else if(Application.platform == RuntimePlatform.Android){
			if(!isAmazon)
				PlayGameServices.authenticate();
		}
	}	
	
	public void Reset(){
	}
	
	/// <summary>
	/// Returns the first Controller that ran Awake; it is null before that.
	/// </summary>
	public static Controller SharedController(){
		return sharedInstance;
	}
	
	public void PurchaseEnergy(){
		KTInApp.SharedController().Purchase(energyRefillId);
	}
	
	/// <summary>
	/// The stored string is never read back: IsLevelUnlocked only checks that the key exists. Only
	/// levels 2 to 5 have keys, and other numbers write nothing.
	/// </summary>
	public void UnlockLevel(int level){
		if(level == 2){
			PlayerPrefs.SetString(level2Key,"sadsadas");
		}else if(level == 3){
			PlayerPrefs.SetString(level3Key,"opopo");
		}else if(level == 4){
			PlayerPrefs.SetString(level4Key,"0-0klk");
		}else if(level == 5){
			PlayerPrefs.SetString(level5Key,",cxzlklkk");
		}
		PlayerPrefs.Save ();
	}
	
	public bool IsLevelUnlocked(int level){
		string key = string.Empty;
		if(level == 2){
			key = level2Key;
		}else if(level == 3){
			key = level3Key;
		}else if(level == 4){
			key = level4Key;
		}else if(level == 5){
			key = level5Key;
		}
		return PlayerPrefs.HasKey(key);
	}
	
	/// <summary>
	/// A plain PlayerPrefs int that reads 0 when nothing is stored. It is kept apart from
	/// GetHighScore, which uses the encoded storage.
	/// </summary>
	public int GetScore(){
		return PlayerPrefs.GetInt ("HighestScore");
	}
	
	/// <summary>
	/// Saves and returns true only on a strict improvement, so an equal score returns false.
	/// </summary>
	public bool SetScore(int score){
		if(score > GetScore()){
			PlayerPrefs.SetInt("HighestScore",score);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Unused assets are released before the scene change; level 3, for example, loads
	/// "GamePlayScene3".
	/// </summary>
	public void StartGamePlay(int level){

		if (Application.platform == RuntimePlatform.Android) {
		}
		Resources.UnloadUnusedAssets() ;

		Application.LoadLevel("GamePlayScene"+level);
	}
	
	/// <summary>
	/// Index 1 marks the "DM" purchase and index 2 the "TM" purchase. When the main menu is open it
	/// is reloaded so the new state is shown.
	/// </summary>
	void CompletePurchase(int index){
		if(index == 1){
			PlayerPrefs.SetString("DM","true");
		}
		
		else if(index == 2){
			PlayerPrefs.SetString("TM","true");
		}
		
		PlayerPrefs.Save();
		if(Application.loadedLevelName == "MainMenuScene"){
			Application.LoadLevel(Application.loadedLevelName);
		}
	}

	
	/// <summary>
	/// Only the key's presence counts; its stored value is not read.
	/// </summary>
	public bool IsUnlimitedTimePurchased(){
		if(PlayerPrefs.HasKey("TM"))
			return true;
		return false;
	}
	
	
	public bool IsUnlimitedDynamitePurchased(){
		if(PlayerPrefs.HasKey("DM"))
			return true;
		return false;
	}
	
	/// <summary>
	/// Adds one to the plain int stored under key.
	/// </summary>
	private void IncrementAchievementCount(string key, int maxValue,string achId){
		int value;
		value = PlayerPrefs.GetInt(key);
		value++;
		PlayerPrefs.SetInt(key,value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Stored as 1 or 0; a missing key reads 0, which gives false.
	/// </summary>
	public bool GetRiderValue(){
		int val = PlayerPrefs.GetInt(riderKey);
		if(val == 1)
			return true;
		return false;
	}
	
	public void SetRiderValue(bool val){
		if(val)
			PlayerPrefs.SetInt(riderKey,1);
		else
			PlayerPrefs.SetInt(riderKey,0);
		
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Mission 1 is always unlocked. int.GetHashCode returns the number itself, so env 2 mission 3
	/// uses key missionKey+"23" with the value 5. Only that value unlocks the mission, and the
	/// result depends on the envNumber field.
	/// </summary>
	public bool IsMissionUnlocked(int missionNumber){
		bool flag = false;
		if(missionNumber == 1)
			return true;
		string key = missionKey+envNumber.GetHashCode()+missionNumber.GetHashCode();
		int value = missionNumber.GetHashCode()+envNumber.GetHashCode();
		if(GetValue(key) == value)
			flag = true;
		return flag;
	}
	
	/// <summary>
	/// Writes the pair that IsMissionUnlocked checks for, for the current envNumber.
	/// </summary>
	public void UnlockMission(int missionNumber){
		string key = missionKey+envNumber.GetHashCode()+missionNumber.GetHashCode();
		int value = missionNumber.GetHashCode()+envNumber.GetHashCode();
		SaveValue(key,value);
		
	}
	
	/// <summary>
	/// The key is the env, mission and hash strings joined together, and the stored value is
	/// env+mission+stars. Example: env 1, mission 4, 2 stars stores 7, and reading it back gives
	/// 7-5 = 2. Nothing stored reads 0-5 = -5, which maps to 0 stars.
	/// </summary>
	public int GetStars(int mission){
		string key = string.Empty+envNumber.GetHashCode()+mission.GetHashCode()+"stars".GetHashCode();
		int value = GetValue(key);
		int stars = value-envNumber.GetHashCode()-mission.GetHashCode();
		int starsNumber = 0;
		if(stars == 3)
			starsNumber = 3;
		else if(stars == 2)
			starsNumber = 2;
		else if(stars == 1)
			starsNumber = 1;
		else
			starsNumber = 0;
		
		return starsNumber;
	}
	
	/// <summary>
	/// Uses the missionNumber field, not a parameter. An equal or higher count overwrites the
	/// stored one, while a lower count keeps the best result.
	/// </summary>
	public void SetStars(int stars){
		int currentStars = GetStars(missionNumber);
		if(stars < currentStars)
			return ;
		string key = string.Empty+envNumber.GetHashCode()+missionNumber.GetHashCode()+"stars".GetHashCode();
		int value = envNumber.GetHashCode()+missionNumber.GetHashCode()+stars.GetHashCode();
		SaveValue(key,value);
	}
	
	/// <summary>
	/// The goal count for the current env (1 to 6) and mission (1 to 12). Each number matches the
	/// one in GetMissionInfo's text for the same pair, and any other pair gives 0.
	/// </summary>
	public int GetMissionCount(){
		int num = 0;
		if(envNumber == 1){
			switch(missionNumber){
			case 1: num = 10; break;
			case 2: num = 10; break;
			case 3: num = 15; break;
			case 4: num = 20; break;
			case 5: num = 12; break;
			case 6: num = 5; break;
			case 7: num = 20 ; break;
			case 8: num = 10 ; break;
			case 9: num = 1200; break;
			case 10: num = 5; break;
			case 11: num = 10 ; break;
			case 12: num = 30 ; break;
			}
		}else if(envNumber == 2){
			switch(missionNumber){
			case 1: num = 10; break;
			case 2: num = 10; break;
			case 3: num = 5; break;
			case 4: num = 12; break;
			case 5: num = 1000; break;
			case 6: num = 4; break;
			case 7: num = 1500;; break;
			case 8: num = 4; break;
			case 9: num = 6; break;
			case 10: num = 30 ; break;
			case 11: num = 8 ; break;
			case 12: num = 2000 ; break;
			}
		}else if(envNumber == 3){
			switch(missionNumber){
			case 1: num = 10; break;
			case 2: num = 10; break;
			case 3: num = 20; break;
			case 4: num = 25; break;
			case 5: num = 15; break;
			case 6: num = 20; break;
			case 7: num = 10 ; break;
			case 8: num = 6 ; break;
			case 9: num = 30; break;
			case 10: num = 2000; break;
			case 11: num = 10; break;
			case 12: num = 4000 ; break;
			}
		}else if(envNumber == 4){
			switch(missionNumber){
			case 1: num = 15; break;
			case 2: num = 6; break;
			case 3: num = 20; break;
			case 4: num = 30; break;
			case 5: num = 10; break;
			case 6: num = 10; break;
			case 7: num = 30 ; break;
			case 8: num = 3000 ; break;
			case 9: num = 30; break;
			case 10: num = 40; break;
			case 11: num = 12; break;
			case 12: num = 5000 ; break;
			}
		}else if(envNumber == 5){
			switch(missionNumber){
			case 1: num = 22; break;
			case 2: num = 20; break;
			case 3: num = 15; break;
			case 4: num = 10; break;
			case 5: num = 16; break;
			case 6: num = 3000; break;
			case 7: num = 25; break;
			case 8: num = 20 ; break;
			case 9: num = 5; break;
			case 10: num = 25; break;
			case 11: num = 30; break;
			case 12: num = 5000 ; break;
			}
		}else if(envNumber == 6){
			switch(missionNumber){
			case 1: num = 20; break;
			case 2: num = 2000; break;
			case 3: num = 30; break;
			case 4: num = 3000; break;
			case 5: num = 6; break;
			case 6: num = 40; break;
			case 7: num = 20 ; break;
			case 8: num = 4 ; break;
			case 9: num = 50 ; break;
			case 10: num = 4000; break;
			case 11: num = 60 ; break;
			case 12: num = 70 ; break;
			}
		}
		return num;
	}
	
	/// <summary>
	/// Each entry is a title and a goal separated by a newline; any pair outside the table gives an
	/// empty string.
	/// </summary>
	public string GetMissionInfo(){
		string str = string.Empty;
		if(envNumber == 1){
			switch(missionNumber){
			case 1: str = "Fries with that?\nEat 10 People"; break;
			case 2: str = "Chairry Pie\nSmash 10 Chairs"; break;
			case 3: str = "Crate Gate\nSmash 15 Crates"; break;
			case 4: str = "Shark Wood\nSmash 20 Trees"; break;
			case 5: str = "Get in the Shade\nSmash 12 Umbrellas"; break;
			case 6: str = "Banana Shake\nFind 5 Bananas"; break;
			case 7: str = "Shark Bites\nEat 20 People"; break;
			case 8: str = "Big Ballin\nSmash 10 Rubber Balls"; break;
			case 9: str = "Run up the Score\nScore 1200 Points"; break;
			case 10: str = "We all Scream\nSmash 5 Ice Cream Boxes"; break;
			case 11: str = "Water the Flowers\nSmash 10 Watering Cans"; break;
			case 12: str = "Chomp Chomp\nEat 30 People"; break;
			}
		}else if(envNumber == 2){
			switch(missionNumber){
			case 1: str = "What's Inside?\nSmash 10 Barrels"; break;
			case 2: str = "Water Everywhere\nSmash 10 Hydrants"; break;
			case 3: str = "Crunch and Munch\nEat 5 People"; break;
			case 4: str = "Contain the Main\nSmash 12 Containers"; break;
			case 5: str = "A Bunch of Stuff\nScore 1000 Points"; break;
			case 6: str = "Gas it Up\nSmash 4 Gas Tanks"; break;
			case 7: str = "More Smashing\nScore 1500 Points"; break;
			case 8: str = "Drive Away\nSmash 4 Cars"; break;
			case 9: str = "I Smell Bacon\nSmash 6 Grills"; break;
			case 10: str = "Trees Please\nSmash 30 Trees"; break;
			case 11: str = "How do you like your Steak?\nSmash 8 Grills"; break;
			case 12: str = "Big Time\nScore 2000 Points"; break;
			}
		}else if(envNumber == 3){
			switch(missionNumber){
			case 1: str = "Just a Taste\nEat 10 People"; break;
			case 2: str = "Race City\nSmash 10 Cars"; break;
			case 3: str = "You Better Run!\nEat 20 People"; break;
			case 4: str = "Palm Me\nSmash 25 Trees"; break;
			case 5: str = "Flip It\nSmash 15 Tables"; break;
			case 6: str = "Chairman of the Board\nSmash 20 Chairs"; break;
			case 7: str = "Rain Cometh\nSmash 10 Umbrellas"; break;
			case 8: str = "Steak Out\nSmash 6 Grills"; break;
			case 9: str = "Runner Runner\nEat 30 People"; break;
			case 10: str = "Smash It!\nScore 2000 Points"; break;
			case 11: str = "What's in the Box?\nSmash 10 Crates"; break;
			case 12: str = "Smash and Dash\nScore 4000 Points"; break;
			}
		}else if(envNumber == 4){
			switch(missionNumber){
			case 1: str = "Smell the Blood\nEat 15 People"; break;
			case 2: str = "Seal it Up\nSmash 6 Gas Tanks"; break;
			case 3: str = "Metal Mayhem\nSmash 20 Containers"; break;
			case 4: str = "Cracker Crunch\nSmash 30 People"; break;
			case 5: str = "Raw Meat\nSmash 10 Grills"; break;
			case 6: str = "Cars\nSmash 10 Cars"; break;
			case 7: str = "Rain Down\nSmash 30 Hydrants"; break;
			case 8: str = "Rough Cut\nScore 3000 Points"; break;
			case 9: str = "Lights Out\nSmash 30 Streetlights"; break;
			case 10: str = "Crunch and Munch\nEat 40 People"; break;
			case 11: str = "Seal it Up!\nSmash 12 Gas Tanks"; break;
			case 12: str = "Smash and Dash\nScore 5000 Points"; break;
			}
		}else if(envNumber == 5){
			switch(missionNumber){
			case 1: str = "Pack It Up!\nSmash 22 Packs"; break;
			case 2: str = "Sunny Days\nSmash 20 Chairs"; break;
			case 3: str = "Snack Time\nEat 15 People"; break;
			case 4: str = "Fly Away\nSmash 10 Umbrellas"; break;
			case 5: str = "Metal Smash Up\nSmash 16 Cars"; break;
			case 6: str = "Run Up the Score\nScore 3000 Points"; break;
			case 7: str = "Woodcutter\nSmash 25 Trees"; break;
			case 8: str = "Lunchtime\nEat 20 People"; break;
			case 9: str = "Do you smell that?\nSmash 5 Gas Tanks"; break;
			case 10: str = "Contain the Maker\nSmash 25 Containers"; break;
			case 11: str = "Chase and Race\nSmash 30 People"; break;
			case 12: str = "Super Smash Ultra\nScore 5000 Points"; break;
			}
		}else if(envNumber == 6){
			switch(missionNumber){
			case 1: str = "Crunchtime\nEat 20 People"; break;
			case 2: str = "Smash it Up\nScore 2000 Points"; break;
			case 3: str = "Run them Down\nEat 30 People"; break;
			case 4: str = "Hoarders\nScore 3000 Points"; break;
			case 5: str = "Beach Trip\nSmash 6 Cars"; break;
			case 6: str = "Catch Me\nEat 40 People"; break;
			case 7: str = "Palm Down\nSmash 20 Trees"; break;
			case 8: str = "Leakage\nSmash 4 Gas Tanks"; break;
			case 9: str = "At the Knees\nEat 50 People"; break;
			case 10: str = "Score 4K\nScore 4000 Points"; break;
			case 11: str = "Sweet 60\nEat 60 People"; break;
			case 12: str = "Maximus\nEat 70 People"; break;
			}
		}
		return str;
	}
	
	/// <summary>
	/// 180 seconds, or 60 in env 2, plus 60 for pro; a pro build in env 2 gets 120.
	/// </summary>
	public int GetMissionTime(){
		int time = 180;
		if(envNumber == 2){
			time = 60;
		}
		if(isProVersion){
			time += 60;
		}
		
		return time;
	}
	
	public float iOSVersion {
		get {
			float version = -1;
			// The major version is parsed, up to the first '.'. The result is 0 if it can't be
			// parsed.
			string operatingSystem = SystemInfo.operatingSystem.Replace( "iPhone OS ", string.Empty );
			float.TryParse( operatingSystem.Split( '.' )[0], out version );
			
			return version;
		}
	}
	#endregion
	#region high Score total score total kill
	
	/// <summary>
	/// Reads 0 when nothing has been saved yet.
	/// </summary>
	public int GetHighScore(){
		return GetValue(highScoreKey);
	}
	
	/// <summary>
	/// Only a positive score above the stored one is saved and returns true.
	/// </summary>
	public bool SetHighScore(int score){
		if(score > 0 && score > GetHighScore()){
			SaveValue(highScoreKey,score);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// One level per 1000 total points, starting at 1: a total of 2500 gives level 3, and 0 or a
	/// negative total gives level 1.
	/// </summary>
	public int GetLevel(){
		int level = 0;
		
		int score =  GetTotalScore();
		if(score == 0){
			return 1;
		}
		level =  (score/1000)+1;
		if(level <= 1)
			level = 1;
		return level;
	}
	
	public int GetTotalScore(){
		return GetValue(totalScoreKey);
	}
	
	/// <summary>
	/// The argument is this run's score, added to the saved total before saving. Example: 95000
	/// plus 6000 gives 101000, which passes only the 100000 threshold.
	/// </summary>
	public void SetTotalScore(int score){
		int previousScore = GetTotalScore();
		score += previousScore;
		SaveValue(totalScoreKey,score);
		
		// An achievement fires when the running total reaches its threshold from below, so each
		// is awarded once, by the run that passes it, even when one run passes several.
		if(previousScore < 500000 && score >= 500000){
			KTGameCenter.SharedCenter().SubmitAchievement(100,"grp.com.shark.simulator.score500000",true);
			if(!SharedController().isAmazon)
				PlayGameServices.unlockAchievement("CgkIp5O439oDEAIQBw",true);
		}
		if(previousScore < 200000 && score >= 200000){
			KTGameCenter.SharedCenter().SubmitAchievement(100,"grp.com.shark.simulator.score200000",true);
			if(!SharedController().isAmazon)
				PlayGameServices.unlockAchievement("CgkIp5O439oDEAIQBQ",true);
		}
		if(previousScore < 100000 && score >= 100000){
			KTGameCenter.SharedCenter().SubmitAchievement(100,"grp.com.shark.simulator.score100000",true);
			if(!SharedController().isAmazon)
				PlayGameServices.unlockAchievement("CgkIp5O439oDEAIQBg",true);
		}
	}
	
	public int GetTotalKills(){
		return GetValue(totalKillsKey);
	}
	
	/// <summary>
	/// The argument is this run's kills. Unlike the score thresholds, the Game Center submission
	/// repeats on every call once a threshold is reached: a stored 450 plus 60 gives 510, which
	/// submits the 500 achievement.
	/// </summary>
	public void SetTotalKills(int kills){
		int newKills = kills;
		kills += GetTotalKills();
		// Game Center gets only the highest threshold reached. On Android this call's kills are
		// sent as an increment.
		if(kills >= 500){
			KTGameCenter.SharedCenter().SubmitAchievement(100,"grp.com.shark.simulator.smash500",true);
		}else if(kills >= 100){
			KTGameCenter.SharedCenter().SubmitAchievement(100,"grp.com.shark.simulator.smash100",true);
		}
		SaveValue(totalKillsKey,kills);
		IncrementAndroidAchievmentCount("CgkIp5O439oDEAIQAA",newKills);
		IncrementAndroidAchievmentCount("CgkIp5O439oDEAIQAQ",newKills);
	}
	
	/// <summary>
	/// Only runs on Android builds that are not Amazon.
	/// </summary>
	private void IncrementAndroidAchievmentCount(string key, int kills){
		if (Application.platform == RuntimePlatform.Android && 
		    !isAmazon) {
			PlayGameServices.incrementAchievement(key,kills);				
		}
	}
	
	public int GetTotalRainmaker(){
		return GetValue(rainMakerKey);
	}
	
	/// <summary>
	/// Saves one more than the value passed in, so callers pass the current total: passing 4 stores
	/// 5. SetTotalSnowman works the same way.
	/// </summary>
	public void SetTotalRainmaker(int rains){
		rains++;
		print ("rains= "+rains);
		SaveValue(rainMakerKey,rains);
	}
	
	public int GetTotalSnowman(){
		return GetValue(snowManKey);
	}
	
	public void SetTotalSnowman(int snowMan){
		snowMan++;
		SaveValue(snowManKey,snowMan);
	}
	
	/// <summary>
	/// Stores "keyHash$value$valueHash" under the key name with its hash appended. Only the middle
	/// part is read back.
	/// </summary>
	private void SaveValue(string key,int value){
		string combinedKey = key+key.GetHashCode();
		string combinedValue = key.GetHashCode()+"$"+value+"$"+value.GetHashCode();
		PlayerPrefs.SetString(combinedKey,combinedValue);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// A missing key gives an empty string, which splits into a single part, so the result is 0. A
	/// middle part that can't be parsed also gives 0. Callers use 0 to mean unset.
	/// </summary>
	private int GetValue(string key){
		string combinedKey = key+key.GetHashCode();
		string combinedValue = PlayerPrefs.GetString(combinedKey);
		string[] splits = combinedValue.Split(new char[]{'$'});
		int value = 0 ;
		if(splits.Length > 1){
			int.TryParse(splits[1],out value);
		}else 
			value = 0;
		return value;
	}
	
	#endregion
	#region Energy
	
	//for energy refill
	public int GetEnergyCount(){
		int energy = 0;
		// Seconds since 1970-01-01 in UTC, cut to an int; the same calculation recurs in the
		// energy methods below.
		TimeSpan startTimeStamp = System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1,0,0,0));
		int unixTimeStamp = (int)startTimeStamp.TotalSeconds;
		int lastTimeStamp = GetValue(lastTimeKey);
		if(lastTimeStamp == 0){
			//need to initialize
			energy = 8;
			SaveValue(energyKey,8);
			SaveValue(lastTimeKey,unixTimeStamp);
		}else {
			int diff = unixTimeStamp - lastTimeStamp;
			energy = GetValue(energyKey);
			// Whole intervals are credited and the leftover seconds are kept: with refillTime 480
			// and diff 1000, 2 energy are added and the clock stands 40 seconds into the next one.
			if(diff > refillTime){
				int refill = diff/refillTime;
				energy += refill;
				if(energy > 8){
					energy = 8;
				}
				SaveValue(energyKey,energy);
				SaveValue(lastTimeKey,unixTimeStamp - diff%refillTime);
			}
		}
		return energy;
	}
	
	/// <summary>
	/// Called when the refill purchase succeeds. The clock restarts at now, and the energy display
	/// is refreshed in the main menu or in any scene whose name contains "GamePlay".
	/// </summary>
	private void SetFullEnergy(){
		TimeSpan startTimeStamp = System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1,0,0,0));
		int unixTimeStamp = (int)startTimeStamp.TotalSeconds;
		SaveValue(energyKey,8);
		SaveValue(lastTimeKey,unixTimeStamp);
		if(Application.loadedLevelName.Equals("MainMenuScene")){
			GameObject.Find("MainMenu").GetComponent<MainMenuScript>().UpdateEnergy();
		}else if(Application.loadedLevelName.Contains("GamePlay")){
			GameController.SharedController().UpdateEnergy();
		}
	}
	
	/// <summary>
	/// Values above 8 are capped at 8; values below 0 are saved as given. The clock restarts at
	/// now.
	/// </summary>
	public void SetCustomEnergy(int energy){
		if(energy > 8){
			energy = 8;
		}
		TimeSpan startTimeStamp = System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1,0,0,0));
		int unixTimeStamp = (int)startTimeStamp.TotalSeconds;
		SaveValue(energyKey,energy);
		SaveValue(lastTimeKey,unixTimeStamp);
		if(Application.loadedLevelName.Equals("MainMenuScene")){
			GameObject.Find("MainMenu").GetComponent<MainMenuScript>().UpdateEnergy();
		}else if(Application.loadedLevelName.Contains("GamePlay")){
			GameController.SharedController().UpdateEnergy();
		}
	}
	
	public void UpdateEnergy(){
		TimeSpan startTimeStamp = System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1,0,0,0));
		int unixTimeStamp = (int)startTimeStamp.TotalSeconds;
		int lastTimeStamp = GetValue(lastTimeKey);
		int diff = unixTimeStamp - lastTimeStamp;
		// The new stamp, keeping the leftover seconds, is saved before GetEnergyCount runs, so it
		// adds no refill of its own.
		if(diff > refillTime){
			SaveValue(lastTimeKey,unixTimeStamp - diff%refillTime);
			int refill = diff/refillTime;
			int energy = GetEnergyCount()+refill;
			if(energy > 8){
				energy = 8;
			}
			SaveValue(energyKey,energy);
		}
	}
	
	/// <summary>
	/// From full energy the clock is restarted first, so the first refill comes a whole interval
	/// after spending. Returns false when energy was already 0, and 0 is saved again in that case.
	/// </summary>
	public bool DecreaseEnergy(){
		int energy  = GetEnergyCount();
		if(energy == 8){
			TimeSpan startTimeStamp = System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1,0,0,0));
			int unixTimeStamp = (int)startTimeStamp.TotalSeconds;
			SaveValue(lastTimeKey,unixTimeStamp);
		}
		energy--;
		bool retVal = true ;
		if(energy < 0){
			energy = 0 ;	
			retVal = false ;
		}
		SaveValue(energyKey,energy);	
		ScheduleLocalNotification();
		return retVal ;
	}
	
	/// <summary>
	/// Seconds elapsed since the saved timestamp.
	/// </summary>
	public int GetTimeDiff(){
		TimeSpan startTimeStamp = System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1,0,0,0));
		int unixTimeStamp = (int)startTimeStamp.TotalSeconds;
		int lastTimeStamp = GetValue(lastTimeKey);
		return unixTimeStamp - lastTimeStamp;
	}
	
	
	/// <summary>
	/// Time until full is the time left in the current interval plus a whole interval for each
	/// further missing unit. With refillTime 480, energy 5 and 100 seconds elapsed: 2*480 + 380 =
	/// 1340 seconds.
	/// </summary>
	private void ScheduleLocalNotification(){
		int energy = GetEnergyCount();
		int diff = 8 - energy ;
		float time = 0;
		if(diff == 1){
			time = refillTime - GetTimeDiff();
		}else{
			time = (diff - 1)*refillTime ;
			time += refillTime - GetTimeDiff();
		}
		print ("add notification for energyRefill= "+diff+" after time in seconds= "+time );
		AddNotification(time,"Get in the game! Your energy is full. Play now to improve your world ranking");		
	}
	
	/// <summary>
	/// All pending local notifications are cancelled first, so only the newest refill reminder
	/// stays scheduled.
	/// </summary>
	private void AddNotification(float time, string message){
		NotificationServices.CancelAllLocalNotifications();
		LocalNotification notification = new LocalNotification();
		notification.fireDate = System.DateTime.Now.AddSeconds(time);
		notification.alertBody = message;
		NotificationServices.ScheduleLocalNotification(notification);
	}
	#endregion
	#region Window
	/// <summary>
	/// Loads the prefab "Window"+num from Resources (num 2 gives "Window2") and initialises it with
	/// the type. It is then parented under the object tagged CenterAnchor, scaled to 1.3 and
	/// centred. The prefab and the tagged object must both exist.
	/// </summary>
	public void CreateWindow(Window.WindowType type,int num){
		GameObject window = Instantiate(Resources.Load("Window"+num))as GameObject;
		Window winComponent = window.GetComponent<Window>();
		winComponent.Init(type);
		window.transform.parent =  GameObject.FindWithTag("CenterAnchor").transform;
		window.transform.localScale = new Vector3(1.3f,1.3f,1.3f);
		window.transform.localPosition = Vector3.zero;

	}
	#endregion

	#region 6th level Chartboost
	public void CheckForChartboostVideo(){
		StartCoroutine(CheckVideo());
	}
	
	/// <summary>
	/// Free builds only. The saved counter cycles from 0 to 4: at 0 the video window opens,
	/// otherwise ShowChartboost is called. The 1st, 6th and 11th calls therefore open the window.
	/// </summary>
	IEnumerator CheckVideo(){
		yield return new WaitForSeconds(.5f);
		if (!isProVersion) {
						int val = PlayerPrefs.GetInt ("CBVideo");
						if (val == 0) {
								CreateWindow (Window.WindowType.kVideoAd, 2);
						} else {
								AdManager.SharedController ().ShowChartboost (false);
						}
						val++;
						if (val == 5)
								val = 0;
						PlayerPrefs.SetInt ("CBVideo", val);
						PlayerPrefs.Save ();
				}
	}
	#endregion
	#region Video Ends
	/// <summary>
	/// Videos 2 to 6 have keys. The stored number only has to be nonzero for isVideoWatched to
	/// report true.
	/// </summary>
	public void SetVideoWatched(int num){
		string key = string.Empty;
		switch(num){
		case 2: key = video2Key ;break;
		case 3: key = video3Key ;break;
		case 4: key = video4Key ;break;
		case 5: key = video5Key ;break;
		case 6: key = video6Key ;break;
		}
		SaveValue(key,12312);
	}
	
	/// <summary>
	/// Nothing stored reads 0, which gives false; any nonzero stored value gives true.
	/// </summary>
	public bool isVideoWatched(int num){
		string key = string.Empty;
		switch(num){
		case 2: key = video2Key ;break;
		case 3: key = video3Key ;break;
		case 4: key = video4Key ;break;
		case 5: key = video5Key ;break;
		case 6: key = video6Key ;break;
		}
		int val = GetValue(key);
		if(val == 0)
			return false ;
		return true ;
	}
	#endregion
}
