/*
 * Tournament explore screen: enemy groups come from zakoEnemy in order, indexed by nowCount. After
 * a clear, the result screen opens and receives the stage and dropped cards once it has been
 * shown.
 */
using UnityEngine;

public class ScreenTournamentExploreController : ScreenExploreController
{
    protected override EnemyGroup GetZakoEnemy()
    {
        // 雑魚敵を順番に出す
        return this.zakoEnemy[this.nowCount];
    }

    protected override void AfterClear()
    {
        // クリア後処理
        ScreenManager.OnShowFinish onFinish = delegate (GameObject screen)
        {
            screen.GetComponent<ScreenTournamentResultController>().Show(this.stage, this.getCardList);
        };

        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTournamentResult", onFinish, false);
    }
}
