// Stand-in for Easy Save 2: the type-writer base (ES2Type), its reader and writer over BinaryReader/BinaryWriter,
// and the built-in types the game's loads and custom types use (int, float, string).
using System;
using System.IO;

/// <summary>
/// Unlike Easy Save 2, which knows many built-in types and writes its own tagged format, For here
/// knows only float, int and string and throws NotSupportedException for any other type, and key is
/// never written or read, so a saved value is only its BinaryWriter bytes.
/// </summary>
public abstract class ES2Type
{
    public byte key;

    internal readonly Type type;

    protected ES2Type(Type type)
    {
        this.type = type;
    }

    public abstract void Write(object data, ES2Writer writer);

    public abstract object Read(ES2Reader reader);

    // The built-in ES2Type for a value type.
    internal static ES2Type For(Type type)
    {
        if (type == typeof(float))
        {
            return new ES2_float();
        }
        if (type == typeof(int))
        {
            return new ES2_int();
        }
        if (type == typeof(string))
        {
            return new ES2_string();
        }
        throw new NotSupportedException("ES2 stand-in: no type for " + type);
    }
}

public class ES2Reader
{
    public BinaryReader reader;

    public ES2Reader(BinaryReader reader)
    {
        this.reader = reader;
    }

    // An Int32 count, then each element.
    public T[] ReadArray<T>(ES2Type type)
    {
        int count = reader.ReadInt32();
        var result = new T[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = (T)type.Read(this);
        }
        return result;
    }
}

public class ES2Writer
{
    public BinaryWriter writer;

    public ES2Writer(BinaryWriter writer)
    {
        this.writer = writer;
    }

    // An Int32 count, then each element.
    public void Write<T>(T[] data)
    {
        ES2Type type = ES2Type.For(typeof(T));
        writer.Write(data.Length);
        foreach (T item in data)
        {
            type.Write(item, this);
        }
    }
}

public sealed class ES2_float : ES2Type
{
    public ES2_float() : base(typeof(float))
    {
    }

    public override void Write(object data, ES2Writer writer)
    {
        writer.writer.Write((float)data);
    }

    public override object Read(ES2Reader reader)
    {
        return reader.reader.ReadSingle();
    }
}

internal sealed class ES2_int : ES2Type
{
    public ES2_int() : base(typeof(int))
    {
    }

    public override void Write(object data, ES2Writer writer)
    {
        writer.writer.Write((int)data);
    }

    public override object Read(ES2Reader reader)
    {
        return reader.reader.ReadInt32();
    }
}

internal sealed class ES2_string : ES2Type
{
    public ES2_string() : base(typeof(string))
    {
    }

    public override void Write(object data, ES2Writer writer)
    {
        writer.writer.Write((string)data);
    }

    public override object Read(ES2Reader reader)
    {
        return reader.reader.ReadString();
    }
}
