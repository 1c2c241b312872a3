/*
 * Packs a ghost run into one byte array and reads it back. Every value goes through one shared
 * MemoryStream, and each writer and reader is left open on it, so fields follow one another with
 * no separators. Decoding depends only on reading the same types in the same order.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// A ghost's run packed into bytes: bike, bike level, track, finish time, the raw replay and the
/// rider's customization. BuildPackage writes the fields in that order and DecomposePackage reads
/// them back in the same order.
/// </summary>
public class GhostReplayData
{
	protected string _BikeId = string.Empty;
	protected int _BikeLevel;
	protected string _Track = string.Empty;
	protected float _FinishTime;
	protected byte[] _ReplayData = new byte[0];
	protected string _Customization = string.Empty;

	/// <summary>
	/// Shared by every WriteValue and ReadValue call; its position carries over from one call to
	/// the next.
	/// </summary>
	private MemoryStream _Stream = new MemoryStream ();
	private byte[] _Package = new byte[0];

	public GhostReplayData ()
	{
	}

	public GhostReplayData (string bikeId, int bikeLevel, string track, float finishTime, byte[] rawData, string customization)
	{
		_BikeId = bikeId;
		_BikeLevel = bikeLevel;
		_Track = track;
		_FinishTime = finishTime;
		_ReplayData = rawData;
		_Customization = customization;
		BuildPackage ();
	}

	/// <summary>
	/// Reads every field at once. A package cut short throws EndOfStreamException on a string, int
	/// or float, while a short byte block just comes back shorter.
	/// </summary>
	public GhostReplayData (byte[] data)
	{
		_Package = data;
		_Stream = new MemoryStream (data);
		DecomposePackage ();
	}

	public string BikeId { get { return _BikeId; } }
	public int BikeLevel { get { return _BikeLevel; } }
	public string Track { get { return _Track; } }
	public float FinishTime { get { return _FinishTime; } }
	public byte[] RawData { get { return _ReplayData; } }
	public string Customization { get { return _Customization; } }

	/// <summary>
	/// The bytes of the whole package.
	/// </summary>
	public byte[] Package { get { return _Package; } }

	public virtual void BuildPackage ()
	{
		WriteValue<string> (_BikeId);
		WriteValue<int> (_BikeLevel);
		WriteValue<string> (_Track);
		WriteValue<float> (_FinishTime);
		WriteValue<byte[]> (_ReplayData);
		WriteValue<string> (_Customization);
		_Package = _Stream.ToArray ();
	}

	public virtual void DecomposePackage ()
	{
		_BikeId = ReadValue<string> ();
		_BikeLevel = ReadValue<int> ();
		_Track = ReadValue<string> ();
		_FinishTime = ReadValue<float> ();
		_ReplayData = ReadValue<byte[]> ();
		_Customization = ReadValue<string> ();
	}

	protected void WriteValue<T> (T value)
	{
		BinaryWriter writer = new BinaryWriter (_Stream, Encoding.UTF8, true);
		object v = value;
		// Strings are written length-prefixed in UTF-8, and ints and floats take four bytes each,
		// so "b1" takes 3 bytes. A null value matches none of the cases and throws
		// NotSupportedException.
		if (v is string)
			writer.Write ((string)v);
		else if (v is int)
			writer.Write ((int)v);
		else if (v is float)
			writer.Write ((float)v);
		else if (v is byte[]) {
			// Byte arrays get their length as a 4-byte int first, which ReadValue reads to know
			// how many bytes to take.
			writer.Write (((byte[])v).Length);
			writer.Write ((byte[])v);
		} else
			throw new NotSupportedException ("GhostReplayData can't write " + typeof(T).Name);
		writer.Flush ();
	}

	protected T ReadValue<T> ()
	{
		BinaryReader reader = new BinaryReader (_Stream, Encoding.UTF8, true);
		object v;
		if (typeof(T) == typeof(string))
			v = reader.ReadString ();
		else if (typeof(T) == typeof(int))
			v = reader.ReadInt32 ();
		else if (typeof(T) == typeof(float))
			v = reader.ReadSingle ();
		else if (typeof(T) == typeof(byte[]))
			v = reader.ReadBytes (reader.ReadInt32 ());
		else
			throw new NotSupportedException ("GhostReplayData can't read " + typeof(T).Name);
		return (T)v;
	}
}
