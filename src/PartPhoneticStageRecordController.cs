/*
 * Fills one stage slot of the phonetic stage popup with stars, a new label, a clear mark, the
 * title and the AP cost. For a stage that is neither cleared nor free of a prerequisite, it also
 * shows a countdown. needTimeCheck doubles as the open flag: while false, Update keeps refreshing
 * the countdown, and BackSprite passes it to the owner's SelectStage as whether the stage may be
 * played.
 */
using UnityEngine;

public class PartPhoneticStageRecordController : IxdaLixPartableBehaviour<PopUpStagePhoneticController>
{

	private Stage stage;

	public GameObject labelClearSprite;

	public GameObject needApText;

	public GameObject stageTitleText;

	public GameObject newLabel;

	public GameObject star1Label;

	public GameObject star2Label;

	public GameObject star3Label;

	public TextMesh stateText;

	public TextMesh timeText;

	private System.DateTime clearTime;

	/// <summary>
	/// True once the stage is playable; false while the unlock countdown runs.
	/// </summary>
	private bool needTimeCheck;

	// Use this for initialization
	void Start ()
	{
		timeText.gameObject.SetActive (false);
	}

	public void ShowStage (Stage stage)
	{
		StageState state = StageStateDao.GetInst ().GetClearState (stage);
		if (state.stamp1) {
			star1Label.SetActive(true);
		} else {
			star1Label.SetActive(false);
		}
		if (state.stamp2) {
			star2Label.SetActive(true);
		} else {
			star2Label.SetActive(false);
		}
		if (state.stamp3) {
			star3Label.SetActive(true);
		} else {
			star3Label.SetActive(false);
		}
		// The new label appears only for stages neither seen (the flag BackSprite sets) nor
		// cleared. Each such call creates a fresh label from the prefab factory.
		if (!GameFlagDao.GetInst ().GetFlag ("PRE_KEY_STAGENEWFLAG" + stage.id, false) && !StageStateDao.GetInst ().IsClear (stage.id)) {
			newLabel  = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("LabelNew", gameObject);
			newLabel.GetComponent<Renderer>().enabled = true;
			
			TweenFacade.FadeTo (newLabel, 1f, 1f, null, null);
			newLabel.transform.SetLocalPositionX (30);
			newLabel.transform.SetLocalPositionY (60);
			newLabel.transform.SetLocalPositionZ (-5);
			
			
			newLabel.SetActive (true);
		} else {
			if(newLabel!=null){
				newLabel.SetActive (false);
			}
		}
		gameObject.SetActive (true);
		// Stored before UpdateTime, which reads stage.
		this.stage = stage;
		if (StageStateDao.GetInst ().IsClear (stage.id)) {
			labelClearSprite.SetActive (true);
			needTimeCheck = true;
		} else {
			needTimeCheck=false;
			labelClearSprite.SetActive (false);
		}
		// Cleared stages and stages with needId 0 need no unlock time.
		if(needTimeCheck || stage.needId == 0){
			stateText.text = string.Empty;
			needTimeCheck = true;
		}else{
			// Unlock time is the shared PHONETICSTAMP tick value plus one day. A stamp written by
			// OpenStage as now minus one day gives now, so the stage opens at once.
			clearTime = new System.DateTime (long.Parse (IxdaLixPlayerPrefs.GetString ("PHONETICSTAMP", "0"))).AddDays(1);
			UpdateTime();
		}
		
		if (StageStateDao.GetInst ().IsOpen (stage)) {
			if (stageTitleText != null) {
				stageTitleText.GetComponent<TextMesh>().text = stage.nameJp;
			}
			if (needApText != null) {
				needApText.GetComponent<TextMesh>().text = stage.ap + string.Empty;
			}

		} else {
			// A stage that isn't open releases this slot back to the prefab factory.
			SingletonMonoBehaviour <PrefabFactoryFacade>.Instance.Release (gameObject);
		}
	}

	private void UpdateTime ()
	{
		int comp = System.DateTime.Now.CompareTo (clearTime);
		// Once the unlock time has passed, the text is emptied and the flag flips, which stops
		// Update from calling here.
		if( comp > 0 ){
			stateText.text = string.Format("", stage.needId);
			needTimeCheck = true;
		}else{
			System.TimeSpan ts = clearTime.Subtract(System.DateTime.Now);
			// Only the hours, minutes and seconds parts of the remaining span are shown.
			stateText.text = string.Format ("解放まで{0}時間{1}分{2}秒", ts.Hours, ts.Minutes, ts.Seconds);
		}
	}

	void Update(){
		if(!needTimeCheck){
			UpdateTime();
		}
	}

	public void BackSprite ()
	{
		GameFlagDao.GetInst ().SetFlag ("PRE_KEY_STAGENEWFLAG" + stage.id, true);
		
		owner.SelectStage (stage, needTimeCheck);
	}
}
