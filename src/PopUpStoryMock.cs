using UnityEngine;

public class PopUpStoryMock : MonoBehaviour {

	public StoryController story;

	// Use this for initialization
	void Start () {
		// Loads a fixed story with no finish callback, so nothing runs when it ends.
		story.SetStory(84, null);
	}
}
