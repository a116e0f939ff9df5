/*
 * Field-only attribute that stores one child name string at construction and returns it from
 * GetChildName.
 */
using System;

[AttributeUsage (AttributeTargets.Field, AllowMultiple = false, Inherited = false )]	// 使用先をフィールドに
public class AttributeChildName : Attribute {
	private string childname;

	//コンストラクタ
	public AttributeChildName ( string childname )
	{
		this.childname = childname;
	}
	//取得
	public string GetChildName () { return childname; }
}
