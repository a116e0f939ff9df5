/*
 * Backs up and restores the app's player prefs and its local database file through Google Play
 * Games saved data, with an app server tracking which snapshot ids belong to a key derived from
 * the signed-in player id. A save asks the server for a new snapshot id, compresses the prefs and
 * the database, and stores them as one pref blob plus fixed-size database chunks. It then reports
 * success to the server and deletes the other snapshots the server lists. A restore asks the
 * server for the latest snapshot metadata and rebuilds the prefs and the database file from the
 * chunks; when the server answers -1 it falls back to an older layout with fixed names and smaller
 * chunks. The static isSaving flag makes the save paths return early while it is set, and
 * PK_BACKUP_DATE limits automatic saves from Check to one per day; a separate device-id exchange
 * with the server decides whether this device may use the account.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames;
using MiniJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds only static members; every call goes through the static methods and the shared isSaving
/// flag, so instances carry no state.
/// </summary>
public class BackUpManager
{


	/// <summary>
	/// Chunk size in bytes for the legacy layout (metadata, prefdata, dbdataN); 65536 is 64 KiB.
	/// OldLoad, TryOldSave and the legacy cleanup in DeleteUseless all derive their chunk count
	/// from it, so changing it breaks reading existing legacy backups.
	/// </summary>
	const int byteSize = 65536;
	/// <summary>
	/// Chunk size for the current layout (dbdata_&lt;id&gt;_&lt;n&gt;); 524288 is 512 KiB. TrySave,
	/// LoadSaveData and DeleteOldDate all compute the chunk count as 1 + (length - 1) /
	/// newByteSize, so they must agree on this value.
	/// </summary>
	const int newByteSize = 524288;

	public BackUpManager()
	{

	}
	/// <summary>
	/// Shared by all save paths: set at the start of TrySave and TryOldSave, and cleared after a
	/// finished save or in ShowSaveError; Check, Save and TryOldSave return early while it is true.
	/// </summary>
	static bool isSaving = false;


	static Action preSave;
	static Action post;
	 
	

	static DelegateList.OnFinishNetwork onGetId;
	/// <summary>
	/// Automatic daily backup trigger. Skips builds flagged amazonBuild, iOS, offline devices,
	/// users who have not opted in through Login, and any save already marked as running. Otherwise
	/// it saves only if today's stamp is greater than the one stored after the last successful
	/// save, signing in first when needed and keeping the loading overlay up until Save or the
	/// sign-in failure branch dismisses it.
	/// </summary>
	public static void Check()
	{
		
		if (SingletonMonoBehaviour<AnalyticsFacade>.Instance.amazonBuild)
			return;
		if (!IxdaLixUtil.GetBool("PREF_KEY_NEED_GPGS", false))
			return;
		if (!IxdaLixUtil.IsOnline())
			return;
		if (isSaving)
			return;
		if (IxdaLixUtil.GetOs() == "ios")
			return;
		// Defaults to 0, so a device that has never backed up always passes the comparison below.
		var oldDate = IxdaLixPlayerPrefs.GetInt("PK_BACKUP_DATE", 0);
		if (GetStamp() > oldDate)
		{
			if (!SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.IsSignIn())
			{
				SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() =>
				{
					SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Sign((result) =>
					{
						if (result)
						{

							Save();
						}
						else
						{
							// The overlay has to be dismissed here because Save, which would
							// otherwise dismiss it, is never reached on this branch.
							SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
							var confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
							confirm2.SetTitle("サインインに失敗しました。");
							confirm2.SetNote("再度お試しください。");
						}
					});
				});


			}
			else
			{
				SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() =>
				{
					Save();
				});

			}
		}


	}

	/// <summary>
	/// Draws four random bytes and clears the sign bit, giving a value in 0..Int32.MaxValue; since
	/// it is never negative it cannot equal the -1 that CheckActive uses for an unset id.
	/// </summary>
	static int NewDeviceId()
	{
		var bytes = new byte[4];
		using (var rng = new RNGCryptoServiceProvider())
		{
			rng.GetBytes(bytes);
		}
		return BitConverter.ToInt32(bytes, 0) & Int32.MaxValue;
	}

	/// <summary>
	/// Generates and stores a fresh device id, then tells the server this device is now the active
	/// one for the user. It is called one frame after a restore, so the restored account is bound
	/// to the device it was restored onto; the server reply is only logged.
	/// </summary>
	public static void ChangeActive()
	{
		int deviceId = NewDeviceId();
		IxdaLixPlayerPrefs.SetInt("PK_DEVICEID", deviceId);
		var param = new Dictionary<string, string>();
		param.Add("userId", UserInfoDao.GetInst().userId);
		param.Add("deviceId", deviceId.ToString());
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-server.example/ChangeActive", param, (success, result) =>
		{
			if (success)
			{
				Debug.Log("ChangeActive"+success);
			}
		});
	}


	/// <summary>
	/// Asks the server whether this device id is the active one for the user and acts on the
	/// answer: 0 asks the user to claim the account for this device, 1 does nothing, and 2 blocks
	/// use and offers a support mail. Any other answer, or a failed request, is ignored.
	/// </summary>
	public static void CheckActive()
	{
		if (!IxdaLixUtil.IsOnline())
		{
			return;
		}
		var param = new Dictionary<string, string>();
		// -1 marks a device that has never stored an id, so one is created and persisted before
		// the first check.
		int deviceId = IxdaLixPlayerPrefs.GetInt("PK_DEVICEID", -1);
		if (deviceId == -1)
		{
			deviceId = NewDeviceId();
			IxdaLixPlayerPrefs.SetInt("PK_DEVICEID", deviceId);
		}
		param.Add("userId", UserInfoDao.GetInst().userId);
		param.Add("deviceId", deviceId.ToString());
		// The parameters are already built, but with no user id there is nothing to check, so no
		// request is sent.
		if(String.IsNullOrEmpty(UserInfoDao.GetInst().userId))
		{
			return;
		}
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-server.example/CheckActive", param, (success, result) =>
		{
			if (success)
			{
				switch (result)
				{
					case "0":
						//IOSの初期端末
						var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo").GetComponent<ConfirmCommon>();
						confirm.SetTitle("この端末で英語物語を利用しますか？");
						confirm.SetNote("以前使われてた端末と異なる端末で使われている可能性があります。");
						// Claims the account by posting the same userId and deviceId parameters;
						// unlike ChangeActive(), no new id is generated. If that request fails the
						// app quits, and declining the dialog quits as well.
						confirm.onYes = () =>
						{
							SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() =>
							{


								SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-server.example/ChangeActive", param,
								(success1, result2) =>
								{
									SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
									if (success1)
									{
										
									}
									else
									{
										UnityEngine.Application.Quit();
									}
								}
							);
							});

						};
						confirm.onNo = () =>
						{
							UnityEngine.Application.Quit();
						};

						break;
					case "1":

						break;
					case "2":
						var confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo").GetComponent<ConfirmCommon>();
						confirm2.SetTitle("この端末で利用できません。");
						confirm2.SetNote("この端末で利用したい場合は、\nお手数ですが運営までご連絡頂きたいです。");
						confirm2.onYes = () =>
						{
							string mailAddress = "support@app-support.example";
							string subject = "ToUseThisAccount";
							// The body joins the user id, device id, escaped OS string and version
							// code so support can identify the account; the app quits right after
							// the mail client is opened.
							string body = "userId_" + UserInfoDao.GetInst().userId + "deviseId" + deviceId.ToString() + "_OS_" + WWW.EscapeURL(SystemInfo.operatingSystem) + "_Ver_" + EasyBundleInfoUtil.GetVersionCode();
							Application.OpenURL("mailto:" + mailAddress + "?subject=" + subject + "&body=" + body);
							Application.Quit();
						};
						confirm2.onNo = () =>
						{
							UnityEngine.Application.Quit();
						};
						break;
				}
			}
		});
	}
	/// <summary>
	/// Restore entry point. After the user confirms, it signs in to Play Games if needed and then
	/// calls Load under the loading overlay, which Load's callbacks dismiss on failure or once the
	/// rebuilt data is written.
	/// </summary>
	public static void OpenLoadConfirm()
	{

		var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo").GetComponent<ConfirmCommon>();
		confirm.SetTitle("バックアップから復元します。");
		confirm.SetNote("以前の端末でバックアップを取っていた場合\nのみ利用できます。前の端末が\n紛失・故障した場合にお使いください。");
		confirm.onYes = () =>
		{
			if (!SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.IsSignIn())
			{
				SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() =>
				{
					SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Sign((result) =>
					{
						if (result)
						{

							Load();
						}
						else
						{
							SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
							var confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
							confirm2.SetTitle("サインインに失敗しました。");
							confirm2.SetNote("再度お試しください。");
						}
					});
				});
			}
			else
			{
				SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() =>
				{
					Load();
				});



			}
		};
		confirm.onNo = () =>
		{
		};

	}

	/// <summary>
	/// Derives the per-player backup key: calcMd5 returns the HMAC-SHA256 of the Play Games user id
	/// under a fixed key, as 64 lowercase hex characters. It casts Social.localUser, so a signed-in
	/// Play Games user is required; every server backup call sends this key.
	/// </summary>
	static string GetKey()
	{
		return calcMd5(((PlayGamesLocalUser)Social.localUser).id, "HMAC_KEY_PLACEHOLDER");
	}
	/// <summary>
	/// Asks the server for the latest backup metadata under this player's key and hands the reply
	/// text to LoadSaveData; on a failed request it dismisses the overlay and shows an error.
	/// </summary>
	static void Load()
	{
		
		var param = new Dictionary<string, string>();
		param.Add("key", GetKey());
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-server.example/BackupLoad", param, (success, result) =>
		{
			if (!success)
			{
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
				confirm.SetTitle("データのロードに失敗しました。");
				return;
			}
			LoadSaveData(result);
		});

	}


	/// <summary>
	/// Restores the current layout. The server text is either -1, meaning no current-layout backup
	/// is recorded so the legacy layout is tried, or a JSON object with savedId, dbLength (the
	/// zipped database size in bytes) and verCode. Prefs are restored before the database chunks
	/// are requested, and the database file is written only after every chunk has arrived.
	/// </summary>
	static void LoadSaveData(string saveData)
	{

		if (saveData == "-1")
		{
			OldLoad();
			return;
		}
		IDictionary metaData = (IDictionary)Json.Deserialize(saveData);
		var savedId = metaData["savedId"].ToString();
		var dbLength = int.Parse(metaData["dbLength"].ToString());
		var verCode = int.Parse(metaData["verCode"].ToString());

		SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Load("prefdata"+savedId, 0, (pref, pra) =>
		{
			if (pref != null)
			{
				var prefString = TransferLogic.GetUTF8StringFromByte(TransferLogic.UnZipFromBytes(pref, "DEFAULT_NAME"));
				// Existing prefs are wiped first, so keys absent from the backup do not survive
				// the restore.
				IxdaLixPlayerPrefs.DeleteAll();
				IxdaLixPlayerPrefs.SavePrefs(prefString);
				// Runs UserInfoDao.OldToNew only when the restored prefs do not already carry
				// PK_OLDTONEW, then sets the flag so it is not run again.
				if (!IxdaLixUtil.GetBool("PK_OLDTONEW", false))
				{
					UserInfoDao.OldToNew();
					IxdaLixUtil.SetBool("PK_OLDTONEW", true);
				}
				IxdaLixUtil.SetBool("PK_INIT_PREF", true);
				IxdaLixUtil.SetBool("PK_INIT_PREF_2_", true);
				// Same chunk count TrySave used. Example: dbLength 1200000 gives 1 + 1199999 /
				// 524288 = 1 + 2 = 3 chunks.
				var needAmount = 1 + (dbLength - 1) / newByteSize;
				var dic = new Dictionary<int, byte[]>();
				for (int a = 0; a < needAmount; a++)
				{
					// Copied per iteration for the closure; the callback itself keys the data by
					// the loadedTurn it receives, so chunks may arrive in any order.
					var turn = a;
					SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Load("dbdata_"+savedId+"_" + turn, turn, (data, loadedTurn) =>
					{
						if (data != null)
						{
							dic.Add(loadedTurn, data);
							// Assembly starts only when the last of the needAmount chunks has
							// arrived, whichever order they came in.
							if (dic.Count == needAmount)
							{
								byte[] targetBte;
								if (needAmount > 1)
								{
									using (var stream = new MemoryStream())
									{

										// BinaryWriter.Write(byte[]) writes raw bytes with no
										// length prefix, so the stream holds the chunks joined in
										// index order 0..needAmount-1.
										var writer = new BinaryWriter(stream);
										for (int s = 0; s < needAmount; s++)
										{
											writer.Write(dic[s]);
										}
										targetBte = stream.ToArray();
									}
									var targetArray = new byte[dbLength];
									// Multi-chunk saves pad the last chunk to a full 524288 bytes,
									// so the joined data is longer than dbLength and is cut back
									// before unzipping. Example: 3 chunks join to 1572864 bytes,
									// of which the first 1200000 are kept.
									if (dbLength < targetBte.Length)
									{
										System.Buffer.BlockCopy(targetBte, 0, targetArray, 0, dbLength);
									}
									else
									{
										targetArray = targetBte;
									}
									targetBte = TransferLogic.UnZipFromBytes(targetArray, "DEFAULT_NAME");
								}
								else
								{
									// A single chunk was saved unpadded by TrySave, so it is
									// unzipped as is.
									targetBte = TransferLogic.UnZipFromBytes(dic[0], "DEFAULT_NAME");
								}
								// Overwrites the database file in place. TrySave dropped the two
								// index tables before zipping, so they are recreated and refilled
								// here when absent.
								File.WriteAllBytes(SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath(), targetBte);
								if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<SegmentIndex>())
								{
									SegmentIndex.CreateTabel();
									SegmentIndex.UpdateTable();
								}
								if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<QuestionIndex>())
								{
									QuestionIndex.CreateTabel();
									QuestionIndex.UpdateTable();
								}
								SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
								int nowcode = int.Parse(EasyBundleInfoUtil.GetVersionCode());
								// Both branches show a success dialog whose OK quits the app; the
								// only difference is an extra warning when the backup came from a
								// newer version code than the running one.
								if (verCode > nowcode)
								{
									var confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
									confirm2.SetTitle("データのロードに成功しました。");
									confirm2.SetNote("いったんアプリを終了します。\n下位バージョンへの移行なので、\n一部データが消える可能性があります。");
									confirm2.onYes = () =>
									{
										Application.Quit();
									};
								}
								else
								{
									var confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
									confirm2.SetTitle("データのロードに成功しました。");
									confirm2.SetNote("いったんアプリを終了します。\n今後とも宜しく願いします！");
									confirm2.onYes = () =>
									{
										Application.Quit();
									};
								}
								// Clears the cached user data and, one frame later, reloads it
								// from the restored prefs before ChangeActive binds a new device
								// id to this device.
								UserInfoDao.GetInst().ClearInst();
								CoroutineCommon.CallWaitForOneFrame(() =>
								{
									UserInfoDao.GetInst();
									ChangeActive();
								});
								GameFlagDao.GetInst().ClearInst();

							}
						}
						else
						{
							// A missing chunk shows a failure dialog; the database file is not
							// written because dic never reaches needAmount.
							SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
							var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
							confirm.SetTitle("データのロードに失敗しました。");
							return;
						}

					});
				}

			}
			else
			{
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
				confirm.SetTitle("データのロードに失敗しました。");
				return;
			}
		});

	}

	/// <summary>
	/// Restores the legacy layout with fixed names: a metadata JSON object holding PK_BACKUP_VER
	/// and PK_BACKUP_DBBYTE, a prefdata blob, and dbdata0..dbdataN chunks of byteSize bytes. A
	/// missing metadata entry is reported as no backup existing.
	/// </summary>
	static void OldLoad()
	{
		SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Load("metadata", 0, (metaData, id) =>
		{
			if (metaData == null)
			{
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
				confirm.SetTitle("データのロードに失敗しました。");
				confirm.SetNote("バックアップデータ存在しません。");
				return;
			}
			
			IDictionary metaDictionary = (IDictionary)Json.Deserialize(TransferLogic.GetUTF8StringFromByte(metaData));
			var verCode = int.Parse(metaDictionary["PK_BACKUP_VER"].ToString());
			var dbLength = int.Parse(metaDictionary["PK_BACKUP_DBBYTE"].ToString());
			SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Load("prefdata", 0, (pref, pra) =>
			{
				if (pref != null)
				{
					var prefString = TransferLogic.GetUTF8StringFromByte(TransferLogic.UnZipFromBytes(pref, "DEFAULT_NAME"));
					// Turns the escaped %3E and %3C sequences in legacy prefs text back into > and
					// < before the text is stored.
					prefString = prefString.Replace("%3E", ">").Replace("%3C", "<");
					IxdaLixPlayerPrefs.DeleteAll();
					IxdaLixPlayerPrefs.SavePrefs(prefString);
					if (!IxdaLixUtil.GetBool("PK_OLDTONEW", false))
					{
						UserInfoDao.OldToNew();
						IxdaLixUtil.SetBool("PK_OLDTONEW", true);
					}
					IxdaLixUtil.SetBool("PK_INIT_PREF", true);
					IxdaLixUtil.SetBool("PK_INIT_PREF_2_", true);
					// Legacy chunk count. Example: PK_BACKUP_DBBYTE 150000 gives 1 + 149999 /
					// 65536 = 1 + 2 = 3 chunks.
					var needAmount = 1 + (dbLength - 1) / byteSize;
					var dic = new Dictionary<int, byte[]>();
					for (int a = 0; a < needAmount; a++)
					{

						SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Load("dbdata" + a, a, (data, turn) =>
						{


							if (data != null)
							{
								// The indexer stores each chunk under the turn passed back with
								// it, so chunks arriving out of order are placed correctly.
								dic[turn] = data;
								if (dic.Count == needAmount)
								{
									byte[] targetBte;
									using (var stream = new MemoryStream())
									{

										var writer = new BinaryWriter(stream);
										for (int s = 0; s < needAmount; s++)
										{
											writer.Write(dic[s]);
										}
										targetBte = stream.ToArray();
									}
									// Unlike LoadSaveData, the joined chunks are not trimmed to
									// dbLength here, so the zero padding TryOldSave added to the
									// last chunk is passed to UnZipFromBytes as well.
									targetBte = TransferLogic.UnZipFromBytes(targetBte, "DEFAULT_NAME");
									File.WriteAllBytes(SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath(), targetBte);
									if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<SegmentIndex>())
									{
										SegmentIndex.CreateTabel();
										SegmentIndex.UpdateTable();
									}
									if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<QuestionIndex>())
									{
										QuestionIndex.CreateTabel();
										QuestionIndex.UpdateTable();
									}
									SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
									int nowcode = int.Parse(EasyBundleInfoUtil.GetVersionCode());
									if (verCode > nowcode)
									{
										var confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
										confirm2.SetTitle("データのロードに成功しました。");
										confirm2.SetNote("いったんアプリを終了します。\n下位バージョンへの移行なので、\n一部データが消える可能性があります。");
										confirm2.onYes = () =>
										{
											Application.Quit();
										};
									}
									else
									{
										var confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
										confirm2.SetTitle("データのロードに成功しました。");
										confirm2.SetNote("いったんアプリを終了します。\n今後とも宜しく願いします！");
										confirm2.onYes = () =>
										{
											Application.Quit();
										};
									}
									UserInfoDao.GetInst().ClearInst();
									CoroutineCommon.CallWaitForOneFrame(() =>
									{
										UserInfoDao.GetInst();
										ChangeActive();
									});
									GameFlagDao.GetInst().ClearInst();

								}
							}
							else
							{
								SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
								var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
								confirm.SetTitle("データのロードに失敗しました。");
								return;
							}

						});
					}

				}
				else
				{
					SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
					var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
					confirm.SetTitle("データのロードに失敗しました。");
					return;
				}
			});


		});
	}

	/// <summary>
	/// Entry point for manual and daily saves, called under the loading overlay. It asks the server
	/// for a new snapshot id under this player's key, then runs TrySave as a coroutine on the
	/// StorageManagerFacade instance; while a save is marked as running it only dismisses the
	/// overlay and returns.
	/// </summary>
	public static void Save()
	{

		if (isSaving)
		{
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			return;
		}
		var param = new Dictionary<string, string>();
		param.Add("key", GetKey());
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-server.example/BackupSave", param, (success, result) =>
		{
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			if (!success)
			{
				SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
				return;
			}
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine(TrySave(result));
		});
	}
	/// <summary>
	/// Builds and uploads one snapshot under savedId. The two index tables are dropped and the
	/// database vacuumed before the file is zipped, then rebuilt afterwards, so the uploaded
	/// database lacks them and the restore paths recreate them. Each yield return null moves the
	/// next heavy step to a later frame. Uploads run in order: the pref blob, then all database
	/// chunks at once, then a success report whose reply lists snapshot ids for DeleteUseless.
	/// </summary>
	public static IEnumerator TrySave(string savedId)
	{
		isSaving = true;
		
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS QuestionIndex");
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS SegmentIndex");
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("vacuum");
		var dbData = TransferLogic.ZipFromBytes(TransferLogic.LoadBin(SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath()), "DEFAULT_NAME");
		
		
		yield return null;
		var prefs = IxdaLixUtil.GetAllPrefs();
		yield return null;
		var prefData = TransferLogic.ZipFromBytes(TransferLogic.GetByteFromUTF8String(prefs), "DEFAULT_NAME");
		
		yield return null;
		SegmentIndex.CreateTabel();
		yield return null;
		QuestionIndex.CreateTabel();
		yield return null;
		SegmentIndex.UpdateTable();
		yield return null;
		QuestionIndex.UpdateTable();
		yield return null;
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Save("prefdata"+savedId, prefData, (result) =>
		{
			if (!result)
			{
				ShowSaveError();
				return;
			}
			// Example: a 1200000-byte zipped database gives 3 chunks; chunks 0 and 1 hold 524288
			// bytes each, and chunk 2 holds 151424 bytes followed by zero padding up to 524288.
			var needAmount = 1 + (dbData.Length - 1) / newByteSize;
			var successAmount = 0;
			for (int a = 0; a < needAmount; a++)
			{
				byte[] targrtByte;
				// A single chunk is uploaded as the exact zipped bytes with no padding, which is
				// why LoadSaveData skips the trim in that case.
				if (needAmount == 1)
				{
					targrtByte = dbData;
				}
				else
				{
					var amount = dbData.Length - (a * newByteSize);
					if (amount > newByteSize)
					{
						amount = newByteSize;
					}

					targrtByte = new byte[newByteSize];
					System.Buffer.BlockCopy(dbData, (a * targrtByte.Length), targrtByte, 0, amount);
				}
				SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Save("dbdata_"+savedId +"_"+ a, targrtByte, (dbResult) =>
				{
					if (!dbResult)
					{
						ShowSaveError();
						return;
					}
					successAmount++;
					// Only successes are counted, so the success report is sent once, after the
					// last chunk upload succeeds.
					if (successAmount == needAmount)
					{
						//metadata保存
						var param = new Dictionary<string, string>();
						param.Add("key", GetKey());
						
						
						param.Add("verCoder", EasyBundleInfoUtil.GetVersionCode().ToString());
						// The server receives the real zipped length rather than the padded total;
						// LoadSaveData later uses it to count chunks and trim the joined data.
						param.Add("dbLength", dbData.Length.ToString());
						param.Add("index", savedId);
						SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-server.example/BackupSaveSuccess", param, (success, result2) =>
						{
							SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
							// A failed request, a -1 reply or a reply containing the text no leads
							// only to dismissing the overlay; only the other branch records the
							// backup date, clears isSaving and starts the cleanup, treating the
							// reply as a JSON list of snapshot ids.
							if (!success || result2 == "-1" ||result2.Contains("no"))
							{
								SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
							}
							else
							{
								IxdaLixPlayerPrefs.SetInt("PK_BACKUP_DATE", GetStamp());
								isSaving = false;
								DeleteUseless(savedId, result2, dbData.Length);
							}

						});

					}

				});
			}


		});
	}
	
	/// <summary>
	/// Deletes one old current-layout snapshot: the pref blob first and, only if that succeeds, its
	/// database chunks. Every chunk callback is counted, successful or not, and after the last one
	/// the server is told to drop the id. The chunk count is computed from nowDbLength, the size of
	/// the database just saved.
	/// </summary>
	static void DeleteOldDate(string deleteId,int nowDbLength)
	{
		int dbDeleteSuccess = 0;
		SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Delete("prefdata"+deleteId, (successDelete) =>
		{
			if (successDelete)
			{
				var needAmount = 1 + (nowDbLength - 1) / newByteSize;
				for (int a = 0; a < needAmount; a++)
				{
					SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Delete("dbdata_"+deleteId+"_" + a, (successDelete2) =>
					{
						dbDeleteSuccess++;
						if (needAmount == dbDeleteSuccess)
						{
							var param = new Dictionary<string, string>();
							param.Add("key", GetKey());
							param.Add("index", deleteId);
							SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-server.example/BackupDelete", param, (successDcon, result3) =>
							{

								Debug.Log("successDcon" + successDcon);
							});
						}
					});
				}
			}
			else
			{
				Debug.Log("Delete pref is fail:"+ deleteId);
			}
		});

	}
	/// <summary>
	/// Deletes every snapshot id in the server's JSON list except the one just saved. Then, unless
	/// BK_DELETE is already set, it removes the legacy metadata, prefdata and dbdataN entries once;
	/// BK_DELETE is set when there is no legacy metadata, when its text is empty, or after the
	/// legacy deletions are requested.
	/// </summary>
	static void DeleteUseless(string saveId,string deleteids, int nowDbLength)
	{

		IList idArray = (IList) Json.Deserialize(deleteids);
		foreach (var delete in idArray)
		{
			var textDelete = delete.ToString();
			if (textDelete == saveId)
			{
				continue;
			}
			DeleteOldDate(textDelete, nowDbLength);
		}
		var needDelete = IxdaLixUtil.GetBool("BK_DELETE", false);
		if(needDelete)
		{
			return;
		}
		

		SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Load("metadata", 0, (metaData, id) =>
		{
			if (metaData == null)
			{
				IxdaLixUtil.SetBool("BK_DELETE", true);
				return;
			}
			// metadata is deleted before its text is parsed; the bytes already loaded still give
			// the legacy chunk count below.
			SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Delete("metadata",(successDelete)=> {
				Debug.Log("Pref meta"+ successDelete);
			});
			
			var metaText = TransferLogic.GetUTF8StringFromByte(metaData);
			if (String.IsNullOrEmpty(metaText))
			{
				IxdaLixUtil.SetBool("BK_DELETE", true);
				return;
			}
			IDictionary metaDictionary = (IDictionary)Json.Deserialize(metaText);
			var dbLength = int.Parse(metaDictionary["PK_BACKUP_DBBYTE"].ToString());
			SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Delete("prefdata", (successDelete) => {
				Debug.Log("Pref delete" + successDelete);
			});
			// Uses the legacy byteSize, matching how TryOldSave split the database.
			var needAmount = 1 + (dbLength - 1) / byteSize;
			for (int a = 0; a < needAmount; a++)
			{
				// Copy of the loop index for the log message, since a for loop's variable is
				// shared by every closure created in it.
				var turn = a;
				SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Delete("dbdata" + a, (successDelete) => {
					Debug.Log("db"+ turn+" delete" + successDelete);
				});
			}
			IxdaLixUtil.SetBool("BK_DELETE", true);
		});
	}

	/// <summary>
	/// Legacy save: writes metadata, then prefdata, then dbdata0..dbdataN in 65536-byte chunks
	/// under fixed names, each stage starting only after the previous one succeeded. Like TrySave,
	/// it drops and later rebuilds the index tables around the zip and spreads the work over
	/// frames. It records PK_BACKUP_DATE and clears isSaving once every chunk is stored.
	/// </summary>
	public static IEnumerator TryOldSave()
	{
		if (isSaving)
		{
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			yield break;
		}

		isSaving = true;

		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS QuestionIndex");
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS SegmentIndex");
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("vacuum");
		var dbDate = TransferLogic.ZipFromBytes(TransferLogic.LoadBin(SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath()), "DEFAULT_NAME");

		yield return null;

		// The metadata records the version code and the zipped database length, which OldLoad
		// reads to count chunks.
		var metaByte = TransferLogic.GetByteFromUTF8String(Json.Serialize(new Dictionary<string, object> { { "PK_BACKUP_VER", EasyBundleInfoUtil.GetVersionCode() }, { "PK_BACKUP_DBBYTE", dbDate.Length } }));
		yield return null;
		var prefs = IxdaLixUtil.GetAllPrefs();
		yield return null;
		var prefData = TransferLogic.ZipFromBytes(TransferLogic.GetByteFromUTF8String(prefs), "DEFAULT_NAME");

		yield return null;
		SegmentIndex.CreateTabel();
		yield return null;
		QuestionIndex.CreateTabel();
		yield return null;
		SegmentIndex.UpdateTable();
		yield return null;
		QuestionIndex.UpdateTable();
		yield return null;
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Save("metadata", metaByte, (result1) =>
		{
			if (!result1)
			{
				ShowSaveError();
				return ;
			}
			SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Save("prefdata", prefData, (result) =>
			{
				if (result)
				{
					var needAmount = 1 + (dbDate.Length - 1) / byteSize;
					var successAmount = 0;
					for (int a = 0; a < needAmount; a++)
					{
						var amount = dbDate.Length - (a * byteSize);
						if (amount > byteSize)
						{
							amount = byteSize;
						}

						// Every legacy chunk, a single one included, is a full 65536-byte array;
						// bytes past amount stay zero.
						var newByte = new byte[byteSize];
						System.Buffer.BlockCopy(dbDate, (a * newByte.Length), newByte, 0, amount);
						SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Save("dbdata" + a, newByte, (dbResult) =>
						{
							if (dbResult)
							{
								successAmount++;
								if (successAmount == needAmount)
								{
									isSaving = false;
									IxdaLixPlayerPrefs.SetInt("PK_BACKUP_DATE", GetStamp());
								}
							}
							else
							{
								ShowSaveError();
							}

						});
					}

				}
				else
				{
					ShowSaveError();
				}
			});
		});
	}

	/// <summary>
	/// Clears isSaving so a later Check or Save can retry, and shows the save failure dialog.
	/// </summary>
	static void ShowSaveError()
	{
		isSaving = false;
		var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
		confirm.SetTitle("データの保存に失敗しました。");
	}

	public static void OpenSetting()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuBackUp", 1, false);
	}
	/// <summary>
	/// Today's local date as an eight-digit yyyyMMdd number, so a later day always compares
	/// greater; Check uses it to allow one automatic backup per day.
	/// </summary>
	static int GetStamp()
	{
		return int.Parse(DateTime.Now.ToString("yyyyMMdd"));
	}

	/// <summary>
	/// Signs in to Play Games and, on success, sets the opt-in flag that Check requires; on failure
	/// it shows an error. onResult gets the sign-in result either way.
	/// </summary>
	public static void Login(Action<bool> onResult)
	{
		SingletonMonoBehaviour<GooglePlayGamesFacede>.Instance.Sign((result) =>
		{
			if (result)
			{
				IxdaLixUtil.SetBool("PREF_KEY_NEED_GPGS", true);
			}
			else
			{
				var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
				confirm.SetTitle("アカウントの認証に失敗しました。");
				confirm.SetNote("再度試しください。");
			}
			onResult.Invoke(result);
		});
	}

	/// <summary>
	/// Only clears the opt-in flag, which stops Check from saving; no Play Games sign-out call is
	/// made here.
	/// </summary>
	public static void LogOut()
	{
		IxdaLixUtil.SetBool("PREF_KEY_NEED_GPGS", false);
	}



	/// <summary>
	/// Computes the HMAC-SHA256 of planeStr under key, both UTF-8 encoded, and returns it as
	/// lowercase hex with two characters per byte, 64 in all for the 32-byte hash.
	/// </summary>
	public static string calcMd5(String planeStr, String key)
	{
		Encoding encoding = new UTF8Encoding();
		byte[] planeStrBytes = encoding.GetBytes(planeStr);
		//MAC・キ取出
		byte[] keyBytes = encoding.GetBytes(key);

		//計算
		HMACSHA256 gen = new HMACSHA256(keyBytes);
		byte[] hashBytes = gen.ComputeHash(planeStrBytes);

		String resultStr = String.Empty;
		foreach (byte b in hashBytes)
		{
			resultStr += String.Format("{0,0:x2}", b);
		}

		return resultStr;

	}

}
