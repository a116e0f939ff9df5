using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the skill overlap confirm while pressed and shrinks it away on release.
/// </summary>
public class SkillOverlapController : MonoBehaviour
{
	private GameObject overlapPrefab;

	void Start ()
	{

	}

	void Update ()
	{

	}

	/// <summary>
	/// 押した際と離した際の処理
	/// </summary>
	/// <param name="pressed">処理名（押した：true、離した：false）</param>
	void OnPress (bool pressed)
	{
		if (pressed) {
			// Each press makes a new confirm; the field holds only the latest, and an earlier one
			// still shrinking is dismissed by its own tween.
			overlapPrefab = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmSkillOverlap", false);
			iTween.Init (overlapPrefab);
			
			// Scale starts at zero so the ScaleTo below grows it in.
			overlapPrefab.transform.localScale = new Vector3 (0, 0, 1);
			iTween.ScaleTo (overlapPrefab, new Hashtable { { "x", 1 },
				{ "y", 1 }, 
				{ "time", 0.5f },
				{ "easeType", "easeOutQuint" }
			});
			
			iTween.MoveFrom (overlapPrefab, new Hashtable { { "x", 0 },
				{ "y", 0.4 }, 
				{ "time", 0.5f },
				{ "easeType", "easeOutQuint" }
			});
		} else {
			// Release without a press leaves the field null, so nothing is animated.
			if (overlapPrefab != null) {
				iTween.ScaleTo (overlapPrefab, new Hashtable { { "x", 0 },
					{ "y", 0 }, 
					{ "time", 0.5f },
					{ "easeType", "easeOutQuint" }
				});
				
				iTween.MoveTo (overlapPrefab, new Hashtable { { "x", 0 },
					{ "y", 0.4 }, 
					{ "time", 0.5f },
					{ "easeType", "easeOutQuint" },
					{ "oncomplete", "DismissOverlapPrefab" },
					{ "oncompletetarget", gameObject },
					{ "oncompleteparams", overlapPrefab }
				});
			}

		}
	}
   
	/// <summary>
	/// スキルの上重ねprefabを消去する
	/// </summary>
	private void DismissOverlapPrefab (GameObject target)
	{
		// Tweens are stopped before the dismiss so none still point at the removed object.
		iTween.Stop (target);
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (target);
	}
}
