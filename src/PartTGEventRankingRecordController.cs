/*
 * Fills one row of a ranking list from the model that the parent TGEventRankingController returns
 * for this row's position. The row finds that controller on first use and registers itself with
 * SetRecord. UpdateView then formats the number, name, icon, own-row highlight, and a score whose
 * format depends on ranking.type.
 */
using UnityEngine.EventSystems;

public class PartTGEventRankingRecordController : UnityEngine.EventSystems.UIBehaviour {
	
	private TGEventRankingController ranking = null;
	public UnityEngine.UI.Text noText;
	public UnityEngine.UI.Text nameText;
	public UnityEngine.UI.Image iconImage;
	public UnityEngine.UI.Text rankiText;
	public UnityEngine.UI.Image back;
	
	private TGEventRankingModel model = null;
	private int count;

	public UnityEngine.GameObject wakeForMine;

	public void UpdateItem(int count)
	{
		// Looks up and registers with the parent only once. UpdateView repeats this check so it
		// works if called first.
		if(ranking == null){
			ranking = transform.GetComponentInParent<TGEventRankingController>();
			ranking.SetRecord(this);
		}
		
		this.count = count;		
		UpdateView();
	}

	public void UpdateView()
	{	
		if(ranking == null){
			ranking = transform.GetComponentInParent<TGEventRankingController>();
			ranking.SetRecord(this);
		}

		var model = ranking.GetItem(count);
		
		// Positions past the end of the list hide the row.
		if(model == null)
		{
			gameObject.SetActive(false);
			return;
		}
		
		// ここは仕様
		if(model.userId == ranking.userId && model.no == ranking.GetList().Count && ranking.range == 0)
		{
			noText.text = "?";
		}
		else
		{
		noText.text = model.no.ToString();
		}
		
		nameText.text = model.name;
		
		// The icon is set in a callback, so the previous sprite may stay visible until loading
		// finishes.
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Icon, "Icon" + model.cardId, (sprite) => {
			iconImage.sprite = sprite;
		});
		if(model.userId == UserInfoDao.GetInst().userId){
			wakeForMine.SetActive(true);
		}
		else wakeForMine.SetActive(false);
		
		// Types outside 1 to 4 leave rankiText unchanged.
		switch(ranking.type)
		{
			case 1:
				rankiText.text = model.rensho.ToString()+"<size=30>連勝</size>";
				break;
			case 2:
				string rank = string.Empty;
				// GetRank picks the letter: 0 is D, up through 4 as S. GetDetail picks the suffix:
				// 0 gives -, 1 none, 2 +, 3 ++, 4 a larger +++. For example, 3 and 2 give A+.
				switch(TGEventUtil.GetRank(model.rank))
				{				
					case 0:
						rank += "D";
						break;
					case 1:
						rank += "C";
						break;
					case 2:
						rank += "B";
						break;
					case 3:
						rank += "A";
						break;
					case 4:
						rank += "S";
						break;
				}
				switch(TGEventUtil.GetDetail(model.rank))
				{	
					case 0:
						rank += "-";
						break;
					case 1:
						
						break;
					case 2:
						rank += "+";
						break;
					case 3:
						rank += "++";
						break;
					case 4:
						rank += "<size=48>+++</size>";
						break;
				}
				rankiText.text = rank;
				break;
			case 3:
				rankiText.text = model.shori.ToString()+"<size=30>勝</size>";
				break;
			case 4:
				rankiText.text = model.monzetsu.ToString()+"<size=30>枚</size>";
				break;
		}
	}
}
