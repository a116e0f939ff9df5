/*
 * Row type for a grammar segment in the static database, exposed through ISegment. It has no
 * Japanese text, so GetJp only logs and returns null.
 */
using UnityEngine;

public class GrammerSegment : ISegment {

	[EasySQLiteManager.PrimaryKey]
	public int segmentId{ get; set; }
	public int levelId{ get; set; }
	public int typeId{ get; set; }
	public string title{ get; set; }
	public string explanation{ get; set; }

	#region ISegment implementation

	public int GetSegmentId ()
	{
		return segmentId;
	}

	public string GetTitle ()
	{
		return title;
	}
		
	public string GetExplanation()
	{
		return explanation;
	}

	public string GetJp()
	{
		Debug.Log ("error");
		return null;
	}

	#endregion

	public GrammerSegment() {
	}

}
