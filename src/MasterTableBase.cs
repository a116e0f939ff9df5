using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A master table read from a text asset in Resources: the first line names the columns (the
/// property names of T), each following line is one record, values separated by commas.
/// </summary>
public class MasterTableBase<T> where T : MasterBase, new()
{
    protected List<T> masters = new List<T>();

    public void Load(string filePath)
    {
        masters.Clear();
        TextAsset textAsset = Resources.Load(filePath) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError("there is no master:" + filePath);
            return;
        }
        string[] lines = textAsset.text.Replace("\r", string.Empty).Split('\n');
        string[] keys = lines[0].Split(',');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i] == string.Empty)
            {
                continue;
            }
            string[] values = lines[i].Split(',');
            Dictionary<string, string> param = new Dictionary<string, string>();
            for (int j = 0; j < keys.Length && j < values.Length; j++)
            {
                param.Add(keys[j], values[j]);
            }
            T master = new T();
            master.Load(param);
            masters.Add(master);
        }
    }
}
