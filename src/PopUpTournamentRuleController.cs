/*
 * Two-page rules popup: Start fills the title and text arrays, shows page 1 and lets
 * SimplePageNavi switch pages through a callback; Back closes it through PopUpManager.
 */
using System;
using UnityEngine;

public class PopUpTournamentRuleController : MonoBehaviour, IBackable
{
    /// <summary>
    /// Page count given to the navigator; it has to match the length of both rule arrays, since
    /// UpdateView indexes them by page.
    /// </summary>
    private const int PageNo = 2;

    public TextMesh titleText;

    public TextMesh detailText;

    public SimplePageNavi groupNavi;

    /// <summary>
    /// One-based page number; UpdateView reads index nowPage - 1, so page 1 shows entry 0.
    /// </summary>
    private int nowPage;

    // ルール分割した配列
    private string[] ruleTitleArray = new string[2];
    private string[] ruleDetailArray = new string[2];

    private void Start()
    {
        this.ruleTitleArray[0] = "〜ルールその１〜";
        this.ruleTitleArray[1] = "〜ルールその２〜";

        this.ruleDetailArray[0] = "ゆる山ハイキングには「１日１回無料」で\nチャレンジできるよ。\n(2回目からはやる気を消費します。)\n\n各コースでは、各都道府県のボスと\nバトルすることになるよ。\n\n自分以外の９人のユーザーと競って、\n「最速ハイカー」と「最軽装ハイカー」の\nどちらかのランキングで１位になれば、\nプレゼントがもらえるよ。\n";
        this.ruleDetailArray[1] = "「最速ハイカーランキング」\nクリアまでにより問題回答数の少ない者が上位。\n\n「最軽装ハイカーランキング」\nクリアまでによりデッキコストの低い者が上位。\n\nがんばって１位を目指してね！\n\n\n※バトル途中でGAMEOVERやリタイアすると\n  結果が残りません。\n※コースは日替わりで変わります。\n※競争相手となる9名のユーザーは\n  ランダムで決まります。\n";

        this.nowPage = 1;
        UpdateView();
        this.groupNavi.Init(
            1,
            PageNo,
            new Action<int>((int pageNo) =>
                {
                    this.nowPage = pageNo;
                    UpdateView();
                }));
    }

    private void UpdateView()
    {
        this.titleText.text = this.ruleTitleArray[this.nowPage - 1];
        this.detailText.text = this.ruleDetailArray[this.nowPage - 1];
    }

    public void Back()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
    }
}
