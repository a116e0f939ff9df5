/*
 * Lets enum members carry a resource string; GetResourcesPass finds the member's field by
 * reflection and returns the attached value.
 */
using System;

[AttributeUsage (AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
public class AttributeResourcesPass : Attribute  { 
	private string resourcesPass;
    
    public AttributeResourcesPass (string resourcesPass)
    {
        this.resourcesPass = resourcesPass;
    }

    public static string GetResourcesPass (Enum value)
    {
        Type type = value.GetType ();
        string name = Enum.GetName (type, value);
        AttributeResourcesPass[] attributes = (AttributeResourcesPass[])type.GetField (name).GetCustomAttributes (typeof (AttributeResourcesPass), false);

        // A member without this attribute gives an empty array, so this index throws.
        return attributes [0].resourcesPass;
    }
}
