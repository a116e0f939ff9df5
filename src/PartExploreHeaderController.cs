/*
 * Shows a stage's record in the header and a progress gauge whose width is maxScale times the
 * fraction, with the fraction shown as a whole percentage.
 */
using UnityEngine;

public class PartExploreHeaderController: IxdaLixPartableBehaviour<MonoBehaviour> {
	public GameObject gage;
	public GameObject partStageRecordAnchor;
	protected Stage stage;
	public TextMesh persentText;
	private float maxScale=121f;

	public void ShowStage(Stage stage) {
		this.stage = stage;
		if(partStageRecordAnchor != null) {
			partStageRecordAnchor.GetPartCompornent<PartStageRecordController>().ShowStage(stage, true);
		}
	}

	public virtual void ShowGage(float percent) {
		gage.transform.SetLocalScaleX(maxScale * percent);

		// Only the text is capped: a fraction of 1.3 shows 100 while the gauge still scales to
		// about 157.
		if (percent > 1) {
			percent = 1;
		}

		this.persentText.text = (int)(percent * 100) + string.Empty;
	}
}
