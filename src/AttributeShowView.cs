/*
 * Attaches a display text to enum members; Get resolves the member's name, reads this attribute
 * from that field by reflection and returns its text.
 */
using System;

[AttributeUsage (AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
public class AttributeShowView : Attribute  { 
	private string text;
    
    public AttributeShowView(string text)
    {
        this.text = text;
    }

    public static string Get (Enum value)
    {
        Type type = value.GetType ();
        string name = Enum.GetName (type, value);
        AttributeShowView[] attributes = (AttributeShowView[])type.GetField (name).GetCustomAttributes (typeof (AttributeShowView), false);

        return attributes [0].text;
    }
}
