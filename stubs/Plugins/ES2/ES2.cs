// Stand-in for Easy Save 2: ES2.Load of a value saved in a file (the value as BinaryWriter writes it: Int32,
// Single, or a length-prefixed UTF-8 string); a relative path is under Application.persistentDataPath.
using System.IO;
using UnityEngine;

public static class ES2
{
    public static T Load<T>(string identifier)
    {
        string path = Path.IsPathRooted(identifier) ? identifier : Path.Combine(Application.persistentDataPath, identifier);
        using (var reader = new BinaryReader(File.OpenRead(path)))
        {
            return (T)ES2Type.For(typeof(T)).Read(new ES2Reader(reader));
        }
    }
}
