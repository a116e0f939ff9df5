/*
 * Fills a subclass's public properties from a string map by reflection. Each key names a property,
 * and its value is parsed to int or double, or kept as a string.
 */
using System.Collections.Generic;
using System.Reflection;

public class MasterBase
{
    public void Load(Dictionary<string, string> param)
    {
        foreach (string key in param.Keys)
        {
            SetField(key, param[key]);
        }
    }

    private void SetField(string key, string value)
    {
        // GetProperty matches the key to a public property name case-sensitively.
        PropertyInfo propertyInfo = GetType().GetProperty(key);
        if(propertyInfo.PropertyType == typeof(int))
        {
            propertyInfo.SetValue(this, int.Parse(value), null);
        }
        else if(propertyInfo.PropertyType == typeof(string))
        {
            propertyInfo.SetValue(this, value, null);
        }
        else if(propertyInfo.PropertyType == typeof(double))
        {
            propertyInfo.SetValue(this, double.Parse(value), null);
        }
    }
}
