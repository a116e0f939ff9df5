/*
 * Holds the helper chosen for the current play as a static FriendDetailModel. SetHelper loads it
 * and replaces its leader card with the stored card id pref. GetHelperCard needs HasHelper to be
 * true first, because it reads helper directly.
 */
using UnityEngine;

public static class HelperHolder {
	public static FriendDetailModel helper;
	
	/// <summary>
	/// The leader card id falls back to 0 when the pref is missing.
	/// </summary>
	public static void SetHelper(){
		helper = FriendUtil.GetHelperModel();
		if(helper != null){
			helper.leaderIcon = IxdaLixPlayerPrefs.GetInt("PRF_KEY_HELPER_CARDID", 0);
		}
	}
	
	public static bool HasHelper(){
		if(helper == null){
			return false;
		}
		return true;
	}
	
	public static Card GetHelperCard(){
		return CardDao.GetInst().Get(helper.leaderIcon);
	}
	
	public static FriendDetailModel GetDetail(){
		return helper;
	}
}
