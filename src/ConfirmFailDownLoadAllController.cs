/*
 * Handles a failed bulk download. No closes the dialog and continues through onFinish without the
 * files. Yes queues the zips not yet downloaded and restarts loading with the same onFinish.
 * ButtonDelete resets local sprite storage.
 */
using UnityEngine;
using System.IO;
using MiniJSON;

public class ConfirmFailDownLoadAllController : MonoBehaviour {

	public DelegateList.OnFinish onFinish;

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		onFinish();
	}

	public void PopUpCommonYesOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<LoadManager>.Instance.AddDownLoadZipQueues(LoadContentBuilder.BuildUnDownloadZipSet());
		SingletonMonoBehaviour<LoadManager>.Instance.StartLoad(onFinish, true);
	}

	//  削除ボタン
	public void ButtonDelete() {
		// Directory.Delete throws if the folder is missing, hence the check. The recursive flag
		// removes all cached sprites before an empty folder is recreated.
		if(Directory.Exists(IxdaLixUtil.GetStorageBasePath() + "/sprite")){
			Directory.Delete(IxdaLixUtil.GetStorageBasePath() + "/sprite", true);
		}
		Directory.CreateDirectory(IxdaLixUtil.GetStorageBasePath() + "/sprite");

		// Each sprite type's resource folder is recreated after the wipe. TrimEnd first strips any
		// trailing slashes from the path, e.g. "a/b/" becomes "a/b".
		IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Card).TrimEnd('/'));
		IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Icon).TrimEnd('/'));
		IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Shape).TrimEnd('/'));
		IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.StoryBack).TrimEnd('/'));
		IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Explore).TrimEnd('/'));
		IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Fase).TrimEnd('/'));
		IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.HelpContent).TrimEnd('/'));
		IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Gacha).TrimEnd('/'));
		IxdaLixUtil.CreateDirectory(AttributeResourcesPass.GetResourcesPass(EnumSpriteType.Fukubiki).TrimEnd('/'));
	}
}
