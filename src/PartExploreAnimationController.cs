/*
 * Drives the explore screen's scrolling scene. ShowStage loads the back, far and middle layer
 * sprites for a stage. The pause and resume methods act on all five layer and character animations
 * together, and GetCard plays a two-leg tween of the card icon. Skip requests go to the owning
 * explore screen.
 */
using UnityEngine;

public class PartExploreAnimationController : IxdaLixPartableBehaviour<ScreenExploreController> {
	private Animator animator;

	public SpriteRenderer back1;
	public SpriteRenderer back2;
	public SpriteRenderer far;
	public SpriteRenderer middle;

	public SimpleMoveByAnimation back1Anim;
	public SimpleMoveByAnimation back2Anim;
	public SimpleMoveByAnimation farAnim;
	public SimpleMoveByAnimation middleAnim;
	public SimpleSpriteAnimation charAnim;

	public GameObject iconCard;

	public void ShowStage(Stage stage) {
		// An empty name clears the layer at once. Otherwise the sprite arrives asynchronously, and
		// the null checks inside the callback cover renderers destroyed before loading finishes.
		// back1 and back2 receive the same image.
		if(string.IsNullOrEmpty(stage.back)) {
			back1.sprite = null;
			back2.sprite = null;
		} else {
			SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Explore, stage.back, (sprite)=>{
				if(sprite != null) {
					if(back1 != null)
						back1.sprite = sprite;
					if(back2 != null)
						back2.sprite = sprite;
				}
			});
		}
		if(string.IsNullOrEmpty(stage.far)) {
			far.sprite = null;
		} else {
			SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Explore, stage.far, (sprite)=>{
				if(sprite != null && far != null) {
					far.sprite = sprite;
				}
			});
		}
		if(string.IsNullOrEmpty(stage.middle)) {
			middle.sprite = null;
		} else {
			SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Explore, stage.middle, (sprite)=>{
				if(sprite != null && middle != null) {
					middle.sprite = sprite;
				}
			});
		}
	}
	
	public void ButtonSkip() {
		owner.SkipAnimation();
	}

	public void StopAnimation() {
		back1Anim.Pause();
		back2Anim.Pause();
		farAnim.Pause();
		middleAnim.Pause();
		charAnim.Pause();
	}

	public void RestartAnimation() {
		back1Anim.Resume();
		back2Anim.Resume();
		farAnim.Resume();
		middleAnim.Resume();
		charAnim.Resume();
	}

	public void GetCard() {
		// First leg: over 1.2 s the icon moves by (-170, 580) while scaling to 3, and the move
		// tween then calls OnTop on this object.
		TweenFacade.MoveXYBy(iconCard, 1.2f, -170, 580, iTween.EaseType.easeOutQuart, gameObject, "OnTop");
		TweenFacade.ScaleXYTo(iconCard, 1.2f, 3, 3);
	}

	/// <summary>
	/// Second leg: moves by the exact opposite offset in 0.33 s, back to the start point, while
	/// shrinking to 0 over 1.5 s.
	/// </summary>
	public void OnTop() {
		TweenFacade.MoveXYBy(iconCard, 0.33f, 170, -580, iTween.EaseType.easeInQuart);
		TweenFacade.ScaleXYTo(iconCard, 1.5f, 0, 0);
	}
}
