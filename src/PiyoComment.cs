/*
 * Plain row class whose min property is marked as the primary key.
 */
using static EasySQLiteManager;
using UnityEngine;

public class PiyoComment
{
	public PiyoComment(){}

	[PrimaryKey]
	public int min { get; set; }
	public int max { get; set; }
	public int icon { get; set; }
	public string comment { get; set; }
}
