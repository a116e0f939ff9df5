/*
 * Wraps the Google Play Games plugin for sign-in and cloud saved games. Start initialises the
 * platform with saved games enabled, and signs in again if a stored flag says the user turned this
 * on. Save, Load and Delete each create a new GPGSTask. The task keeps that request's data and
 * callback, so the plugin's asynchronous callbacks can reach the caller: opening a file leads to a
 * commit or a binary read, and the outcome is passed to the caller's delegate.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

public class GooglePlayGamesFacede : SingletonMonoBehaviour<GooglePlayGamesFacede> {
	/// <summary>
	/// Holds the state of one request. Save, Load and Delete start it, and the other methods are
	/// callbacks the plugin calls later. Reusing one task before its reply arrives would overwrite
	/// the isSave flag and the callbacks that the pending reply reads.
	/// </summary>
	public class GPGSTask {
		/// <summary>
		/// Set by Save or Load before the file is opened, and read in OnSavedGameOpened to decide
		/// whether the opened file is written or read.
		/// </summary>
		private bool isSave;
		private System.Action<bool> saveResult;
		private System.Action<byte[], int> loadResult;
		private System.Action<bool> deleteResult;
		private byte[] saveData;
		/// <summary>
		/// A value chosen by the caller and passed back with every load result, so a single
		/// callback can tell requests apart.
		/// </summary>
		private int id;

		public void Save(string fileName, byte[] data, System.Action<bool> result) {
			saveResult = result;
			saveData = data;
			isSave = true;
			OpenSavedGame(fileName);
		}

		public void Load(string fileName, System.Action<byte[], int> result, int id) {
			loadResult = result;
			this.id = id;
			isSave = false;
			OpenSavedGame(fileName);
		}

		public void Delete(string fileName, System.Action<bool> result) {
			deleteResult = result;
			DeleteGameData(fileName);
		}

		private void OpenSavedGame(string filename)
		{ 
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			// ReadNetworkOnly opens the file from the server rather than a local cache, and a
			// conflict between versions keeps the one with the longest playtime. The method group
			// resolves to the overload that takes ISavedGameMetadata.
			savedGameClient.OpenWithAutomaticConflictResolution(filename, GooglePlayGames.BasicApi.DataSource.ReadNetworkOnly, GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened); 
		}
		public void OnSavedGameOpened(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, string filename) { 
			if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) { 
				if(isSave) {
					SaveGame (null, saveData, filename); 
				}
				else {
					LoadGameData (null, filename);
				}
			} else { 
				Debug.Log("handle error" + status); 
			} 
		}
		/// <summary>
		/// On success, writes or reads the opened file depending on isSave. On failure, a save gets
		/// false and a load gets null data with its id, so a failed open still reaches the caller.
		/// </summary>
		public void OnSavedGameOpened(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game) { 
			if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) { 
				if(isSave) {
					SaveGame (game, saveData, game.Filename); 
				}
				else {
					LoadGameData (game, game.Filename);
				}
			} else { 
				Debug.Log("handle error" + status); 
				if(isSave) {
					saveResult.Invoke (false);
				}
				else {
					loadResult.Invoke (null, id);
				}
			} 
		}
		private void SaveGame(GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game , byte[] savedData, string fileName)
		{ 
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame; 
			var builder = new GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate.Builder (); 
			// Stores the current local time, in ticks, as the played time. Under the
			// longest-playtime rule used when opening, a later save therefore carries the larger
			// value.
			builder = builder.WithUpdatedPlayedTime(System.TimeSpan.FromTicks(System.DateTime.Now.Ticks));
			GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate updatedMetadata = builder.Build (); 
			// CommitUpdate needs the metadata returned by the open, and it reports to
			// OnSavedGameWritten.
			savedGameClient.CommitUpdate (game, updatedMetadata, savedData, OnSavedGameWritten); 
		} 
		public void OnSavedGameWritten (GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game) { 
			if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) {
				saveResult.Invoke (true);
			} else {
				saveResult.Invoke (false);
			}
		}
		private void LoadGameData (GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game, string fileName)
		{ 
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame; 
			// Reads the whole saved blob for the opened metadata, and OnSavedGameDataRead passes
			// it on with the caller's id.
			savedGameClient.ReadBinaryData(game, OnSavedGameDataRead); 
		}
		/// <summary>
		/// A failed read passes null data, so load callbacks must check for null before using the
		/// bytes.
		/// </summary>
		public void OnSavedGameDataRead(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, byte[] data) { 
			if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) { 
				loadResult.Invoke (data, id);
			} else { 
				loadResult.Invoke (null, id);
			} 
		}
		public void DeleteGameData (string filename)
		{ 
			// Open the file to get the metadata.
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame; 
			// The file is opened first because the plugin deletes by metadata; unlike save and
			// load, this open also accepts cached data.
			savedGameClient.OpenWithAutomaticConflictResolution(filename, GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork, GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime, DeleteSavedGame); 
		}
		/// <summary>
		/// Unlike the save and load paths, deleteResult is checked for null here, so Delete works
		/// without a callback. Delete returns no status, so true means only that the open succeeded
		/// and the delete was issued.
		/// </summary>
		public void DeleteSavedGame(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game)
		{ 
			if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) { 
				// Delete the saved game.
				ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame; 
				savedGameClient.Delete(game);
				if (deleteResult != null) {
					deleteResult.Invoke (true);
				}
			} else { 
				if (deleteResult != null) {
					deleteResult.Invoke (false);
				}
			} 
		} 
	}

	/// <summary>
	/// Must run before any sign-in or saved-game call; Start runs it once.
	/// </summary>
	public void Init () {
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ()
			.EnableSavedGames ()
			.Build ();
		PlayGamesPlatform.InitializeInstance (config);
		PlayGamesPlatform.Activate ();
	}

	/// <summary>
	/// An already authenticated user gets true at once, with no new authentication; onResult may be
	/// null.
	/// </summary>
	public void Sign (System.Action<bool> onResult = null) {
		if (IsSignIn ()) {
			if (onResult != null) {
				onResult (true);
			}
		} else {
			// Social.localUser goes through Play Games because Activate in Init made it the active
			// social platform.
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					// 認証成功
					if (onResult != null) {
						onResult(true);
					}
				} else {
					if (onResult != null) {
						onResult(false);
					}
				}
			});
		}
	}

	public bool IsSignIn() {
		return PlayGamesPlatform.Instance.IsAuthenticated ();
	}

	void Start () {
		// The flag is set only when the user turned backup on, so sign-in is retried at launch
		// only for those users.
		bool isLogin = IxdaLixUtil.GetBool ("PREF_KEY_NEED_GPGS", false);
		Init ();
		if (isLogin && !SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.IsSignIn ()) {
			Sign ();
		}
	}

	/// <summary>
	/// Save the specified fileName, data and result.
	/// fileNameは任意の文字列。
	/// dataは保存したいデータ。
	/// resultは結果による分岐処理の処理。trueの際は問題なく保存できた。trueでなかったら失敗した。
	/// </summary>
	/// <param name="fileName">File name.</param>
	/// <param name="data">Data.</param>
	/// <param name="result">Result.</param>
	public void Save (string fileName, byte[] data, System.Action<bool> result) {
		// A new task for each call keeps this request's data and callback apart from any other
		// request still in flight.
		GPGSTask t = new GPGSTask ();
		t.Save (fileName, data, result);
	}

	/// <summary>
	/// Load the specified fileName, result and id.
	/// fileNameはSaveの時に使ったものを使う。
	/// resultは結果。DataとIdが帰る。
	/// idは呼ぶ側で任意の値を使ってよい。
	/// </summary>
	/// <param name="fileName">File name.</param>
	/// <param name="result">Result.</param>
	/// <param name="id">Identifier.</param>
	public void Load (string fileName, int id, System.Action<byte[], int> result) {
		// This method takes id before result, but GPGSTask.Load takes result before id.
		GPGSTask t = new GPGSTask ();
		t.Load (fileName, result, id);
	}

	/// <summary>
	/// Delete the specified fileName and result.
	/// fileNameはSaveの時に使ったものを使う。
	/// resultは結果。
	/// </summary>
	/// <param name="fileName">File name.</param>
	/// <param name="result">Result.</param>
	public void Delete (string fileName, System.Action<bool> result) {
		GPGSTask t = new GPGSTask ();
		t.Delete (fileName, result);
	}
}
