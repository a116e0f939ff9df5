/*
 * Tournament version of the explore header: it shows the course name once at start. Whenever the
 * gauge updates, it also shows the number of questions answered so far as the turn count.
 */
using UnityEngine;

public class PartTournamentExploreHeaderController : PartExploreHeaderController
{
    // コース名
    public TextMesh courseText;

    // ターン数
    public TextMesh turnText;

    private void Start()
    {
        this.courseText.text = TournamentLogic.GetProvince().nameJp;
    }

    public override void ShowGage(float percent)
    {
        // 親側の処理で
        base.ShowGage(percent);
        // 親关数の処理で表示できなかったターン数を表示する
        this.turnText.text = string.Format("{0}問", TestStateHolder.GetQuestionStateList().Count);
    }
}
