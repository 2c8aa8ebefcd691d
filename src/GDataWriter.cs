using System;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// Writes data files in the format the table loaders read with Com_Socket.Get (see GData.TableLoaders.cs):
/// little-endian values; a string is a u16 count of UTF-16 code units then the UTF-16LE bytes; a
/// struct is its public fields in declaration order (Type.GetFields, as the reader walks them); a
/// fixed array is its elements one after another with no count; nested structs and struct arrays
/// are written the same way. A variable array needs its u16 count written first by the caller, as
/// Scene_AvgEditor.SaveAvgData does. Strings are written here byte by byte, so the encoding the
/// BinaryWriter was made with does not matter.
/// </summary>
public static class GDataWriter
{
	public static void SaveValue(BinaryWriter bw, byte value)
	{
		bw.Write(value);
	}

	/// <summary>One byte, 1 for true.</summary>
	public static void SaveValue(BinaryWriter bw, bool value)
	{
		bw.Write((byte)(value ? 1 : 0));
	}

	public static void SaveValue(BinaryWriter bw, sbyte value)
	{
		bw.Write(value);
	}

	public static void SaveValue(BinaryWriter bw, ushort value)
	{
		bw.Write(value);
	}

	public static void SaveValue(BinaryWriter bw, short value)
	{
		bw.Write(value);
	}

	public static void SaveValue(BinaryWriter bw, uint value)
	{
		bw.Write(value);
	}

	public static void SaveValue(BinaryWriter bw, int value)
	{
		bw.Write(value);
	}

	public static void SaveValue(BinaryWriter bw, float value)
	{
		bw.Write(value);
	}

	public static void SaveValue(BinaryWriter bw, ulong value)
	{
		bw.Write(value);
	}

	public static void SaveValue(BinaryWriter bw, double value)
	{
		bw.Write(value);
	}

	/// <summary>
	/// u16 count of UTF-16 code units, then the UTF-16LE bytes; null is written as an empty string.
	/// </summary>
	public static void SaveValue(BinaryWriter bw, string value)
	{
		if (value == null)
		{
			value = string.Empty;
		}
		bw.Write((ushort)value.Length);
		bw.Write(Encoding.Unicode.GetBytes(value));
	}

	/// <summary>
	/// Writes a record: each public field in declaration order, arrays element by element with no
	/// count, nested structs by their own fields.
	/// </summary>
	public static void SaveStruct(BinaryWriter bw, object obj)
	{
		FieldInfo[] fields = obj.GetType().GetFields();
		for (int i = 0; i < fields.Length; i++)
		{
			SaveField(bw, fields[i].FieldType, fields[i].GetValue(obj));
		}
	}

	private static void SaveField(BinaryWriter bw, Type fieldType, object value)
	{
		if (fieldType == typeof(byte))
		{
			SaveValue(bw, (byte)value);
		}
		else if (fieldType == typeof(bool))
		{
			SaveValue(bw, (bool)value);
		}
		else if (fieldType == typeof(sbyte))
		{
			SaveValue(bw, (sbyte)value);
		}
		else if (fieldType == typeof(ushort))
		{
			SaveValue(bw, (ushort)value);
		}
		else if (fieldType == typeof(short))
		{
			SaveValue(bw, (short)value);
		}
		else if (fieldType == typeof(uint))
		{
			SaveValue(bw, (uint)value);
		}
		else if (fieldType == typeof(int))
		{
			SaveValue(bw, (int)value);
		}
		else if (fieldType == typeof(float))
		{
			SaveValue(bw, (float)value);
		}
		else if (fieldType == typeof(ulong))
		{
			SaveValue(bw, (ulong)value);
		}
		else if (fieldType == typeof(double))
		{
			SaveValue(bw, (double)value);
		}
		else if (fieldType == typeof(string))
		{
			SaveValue(bw, (string)value);
		}
		else if (fieldType.IsArray)
		{
			Array valueAy = (Array)value;
			if (valueAy == null)
			{
				return;
			}
			Type elementType = fieldType.GetElementType();
			for (int i = 0; i < valueAy.Length; i++)
			{
				SaveField(bw, elementType, valueAy.GetValue(i));
			}
		}
		else
		{
			SaveStruct(bw, value);
		}
	}
}
