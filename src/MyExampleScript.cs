/*
 * Holds a sample component with two public fields and an ES2Type serializer for AudioClip. Write
 * emits a property count, then the name, sample count, channel count and frequency, then the
 * sample array. Read takes that count and reads the fields back by position in the same order,
 * creating the clip at index 4.
 */
using UnityEngine;
using System.ComponentModel;

public class MyExampleScript : MonoBehaviour
{
    public int[] intArray = { 1, 2, 3, 4, 5 };
    public string myString = "myString";
}

[EditorBrowsable(EditorBrowsableState.Never)]  // Hides this class from ES2 users, not meant to be used directly
public sealed class ES2_AudioClip : ES2Type
{ 
	public ES2_AudioClip() : base(typeof(AudioClip))
    {
        key = 25;  // Unique key for this binary format
    }
	
	public override void Write(object data, ES2Writer writer)
	{
		AudioClip audioClip = (AudioClip)data;
		writer.writer.Write((byte)(5)); // 5 properties
		// Retrieve AudioClip data	
		float[] samples = new float[audioClip.samples * audioClip.channels];
		audioClip.GetData(samples, 0);
		// Store AudioClip data	
		writer.writer.Write(audioClip.name);
		writer.writer.Write(audioClip.samples);
		writer.writer.Write(audioClip.channels);
		writer.writer.Write(audioClip.frequency);
		writer.Write(samples);
	}
	
    public override object Read(ES2Reader reader)
	{
		AudioClip audioClip = null;
		string name = string.Empty;
		int samplesLength = 0;
		int samplesChannels = 0;
		int samplesFrequency = 0;
	    int numProperties = reader.reader.ReadByte();
	    // If the count is below 5, the loop ends before index 4 and the method returns null.
	    for (int i = 0; i < numProperties; i++)
	    {
			switch (i)
			{
			case 0:
				name = reader.reader.ReadString();
				break;
			case 1:
				samplesLength = reader.reader.ReadInt32();
				break;
			case 2:
				samplesChannels = reader.reader.ReadInt32();
				break;
			case 3:
				samplesFrequency = reader.reader.ReadInt32();
				break;
			case 4:
				// The clip is created non-streamed and then filled from the float array that
				// follows the header fields.
				audioClip = AudioClip.Create(name, samplesLength, samplesChannels, samplesFrequency, false);
				audioClip.SetData(reader.ReadArray<float>(new ES2_float()), 0);
				break;
			default:
				return audioClip;
			}
	    }
		return audioClip;		
	}
}
