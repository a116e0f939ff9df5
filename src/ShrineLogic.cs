/*
 * Grants shrine blessings by numeric id and reports whether each one was granted. Each id maps to
 * one boolean in GameFlagDao, committed under its field name, and some also act at once on ads,
 * deck cost, card limit or AP. Other logic reads these flags, such as the drop-rate bonus in
 * GetCardLogic and the lottery weights in GachaLogic.
 */
using UnityEngine;

public static class ShrineLogic {
    public static void Pray(int id) {
        // The guard makes each blessing one-time; an unknown id also stops here, because IsPrayed
        // logs it and returns true.
        if (IsPrayed(id)){
            Debug.LogError("This id is already prayed id:" + id);
            return;
        }

        switch (id)
        {
            case 1:
                GameFlagDao.GetInst().boughtShrineDeleteAd = true;
                GameFlagDao.GetInst().Commit("boughtShrineDeleteAd");
                // The ad is hidden at once, right after the flag is committed.
                SingletonMonoBehaviour<AdmobFacade>.Instance.Hide();
                break;
            case 2:
                GameFlagDao.GetInst().boughtShrineApTwice = true;
                GameFlagDao.GetInst().Commit("boughtShrineApTwice");
                break;
            case 3:
                GameFlagDao.GetInst().boughtShrineProgressHalf = true;
                GameFlagDao.GetInst().Commit("boughtShrineProgressHalf");
                break;
            case 4:
                GameFlagDao.GetInst().boughtShrineDeckCostAdd25 = true;
                GameFlagDao.GetInst().Commit("boughtShrineDeckCostAdd25");
                // Deck cost is recomputed only after the flag is set and committed.
                UserInfoDao.GetInst().UpdateDeckCost();;
                break;
            case 5:
                GameFlagDao.GetInst().boughtShrineDropRateAdd50 = true;
                GameFlagDao.GetInst().Commit("boughtShrineDropRateAdd50");
                break;
            case 6:
                GameFlagDao.GetInst().boughtShrineMaxCardAdd50 = true;
                // The 50 extra card slots are added once, because the IsPrayed guard keeps a
                // second call from reaching this line.
                UserInfoDao.GetInst().AddLimitCard(50);
                GameFlagDao.GetInst().Commit("boughtShrineMaxCardAdd50");
                break;
            case 7:
                GameFlagDao.GetInst().boughtShrineMaxFriendAdd10 = true;
                GameFlagDao.GetInst().Commit("boughtShrineMaxFriendAdd10");
                break;
            case 8:
                GameFlagDao.GetInst().boughtShrineDeckAdd5 = true;
                GameFlagDao.GetInst().Commit("boughtShrineDeckAdd5");
                break;
            case 9:
                GameFlagDao.GetInst().boughtShrineDeckAdd10 = true;
                GameFlagDao.GetInst().Commit("boughtShrineDeckAdd10");
                break;
            case 10:
                GameFlagDao.GetInst().boughtShrineApUnlimited = true;
                GameFlagDao.GetInst().Commit("boughtShrineApUnlimited");
                // AP is refilled to maxAp as soon as the unlimited flag is committed.
                UserInfoDao.GetInst().SetAp(UserInfoDao.GetInst().maxAp);
                break;
            case 11:
                GameFlagDao.GetInst().boughtShrineLetteryLucky = true;
                GameFlagDao.GetInst().Commit("boughtShrineLetteryLucky");
                break;
            default:
                Debug.LogError("The id is not difined in ShrineLogic id:" + id);
                break;
        }
    }

    /// <summary>
    /// Maps each id to the same flag that Pray sets; ids 1 to 11 are the only known ones.
    /// </summary>
    public static bool IsPrayed(int id) {
        switch (id)
        {
            case 1:
                return GameFlagDao.GetInst().boughtShrineDeleteAd;
            case 2:
                return GameFlagDao.GetInst().boughtShrineApTwice;
            case 3:
                return GameFlagDao.GetInst().boughtShrineProgressHalf;
            case 4:
                return GameFlagDao.GetInst().boughtShrineDeckCostAdd25;
            case 5:
                return GameFlagDao.GetInst().boughtShrineDropRateAdd50;
            case 6:
                return GameFlagDao.GetInst().boughtShrineMaxCardAdd50;
            case 7:
                return GameFlagDao.GetInst().boughtShrineMaxFriendAdd10;
            case 8:
                return GameFlagDao.GetInst().boughtShrineDeckAdd5;
            case 9:
                return GameFlagDao.GetInst().boughtShrineDeckAdd10;
            case 10:
                return GameFlagDao.GetInst().boughtShrineApUnlimited;
            case 11:
                return GameFlagDao.GetInst().boughtShrineLetteryLucky;
        }

        // An unknown id counts as already prayed, so Pray refuses it after this error is logged.
        Debug.LogError("The id is not difined in ShrineLogic id:" + id);
        return true;
    }
}
