/*
 * Story is one line of a story from the static Story table, keyed by no and grouped by storyId;
 * StoryDao returns a story's lines ordered by no.
 */
using static EasySQLiteManager;
using UnityEngine;

public class Story {

    public Story() {

    }

	[EasySQLiteManager.PrimaryKey]
	public int no { get; set; }

    public int storyId { get; set; }

    public string face { get; set; }

    public string shape { get; set; }

    public string background { get; set; }

    public string tweet { get; set; }

    public string tweetEn { get; set; }

    public string enSound { get; set; }

    public string iosSound { get; set; }
}
