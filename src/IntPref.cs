/*
 * Key-value row for an integer preference. The string key is the primary key, and there is also a
 * parameterless constructor.
 */
using System;

[Serializable]
public class IntPref 
{
	public IntPref(string key, int value)
	{
		this.key = key;
		this.value = value;
	}
	public IntPref()
	{
	}

	[EasySQLiteManager.PrimaryKey]
	public string key{ get; set; }

	public int value { get; set; }

}
