/*
 * Shows a popup with a grammar type's name and explanation, loaded by id through GrammerTypeDao;
 * the backdrop and close button both dismiss it through ConfirmManager.
 */
using UnityEngine;

public class ConfirmDetailGrammerTypeController : MonoBehaviour {
	
	public TextMesh titleText;
	public TextMesh explanationText;
	public TextMesh timeText;

	public void BlackScreen() {
		CloseButton();
	}

	public void CloseButton() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
    }
		
	public void Show(int typeId)
    {
        GrammerType grammerType = GrammerTypeDao.GetInst().Get(typeId);
        titleText.text = grammerType.typeName;
        // Appending "" turns a null explanation into an empty string before line breaking runs.
        explanationText.text = grammerType.explanation+"";
        explanationText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
	}
}
