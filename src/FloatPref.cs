/*
 * Key-value row for a float preference. The string key is the primary key, and there is also a
 * parameterless constructor.
 */
using System;

[Serializable]
public class FloatPref 
{
	public FloatPref(string key, float value)
	{
		this.key = key;
		this.value = value;
	}
	public FloatPref()
	{
	}
	[EasySQLiteManager.PrimaryKey]
	public string key{ get; set; }

    public float value { get; set; }

}
