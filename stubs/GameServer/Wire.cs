// Stand-in for the server side of the client's payload encoding (Com_Socket Push/Get): little-endian
// numbers, strings as u16 UTF-16 unit count + UTF-16LE, structs field by field by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// Reads a request payload as Com_Socket.GetBufTo* does: a value that runs past the end reads as
	/// 0 (or an empty string) and the cursor does not move.
	/// </summary>
	public sealed class Reader
	{
		readonly byte[] mData;
		int mIndex;

		public Reader(byte[] data)
		{
			mData = data ?? new byte[0];
		}

		public int Remaining { get { return mData.Length - mIndex; } }
		public int Length { get { return mData.Length; } }

		bool Has(int n) { return mIndex + n <= mData.Length; }

		public byte U8()
		{
			if (!Has(1)) return 0;
			return mData[mIndex++];
		}

		public bool Bool() { return U8() == 1; }

		public sbyte I8() { return (sbyte)U8(); }

		public ushort U16()
		{
			if (!Has(2)) return 0;
			ushort v = BitConverter.ToUInt16(mData, mIndex);
			mIndex += 2;
			return v;
		}

		public short I16()
		{
			if (!Has(2)) return 0;
			short v = BitConverter.ToInt16(mData, mIndex);
			mIndex += 2;
			return v;
		}

		public uint U32()
		{
			if (!Has(4)) return 0;
			uint v = BitConverter.ToUInt32(mData, mIndex);
			mIndex += 4;
			return v;
		}

		public int I32()
		{
			if (!Has(4)) return 0;
			int v = BitConverter.ToInt32(mData, mIndex);
			mIndex += 4;
			return v;
		}

		public ulong U64()
		{
			if (!Has(8)) return 0;
			ulong v = BitConverter.ToUInt64(mData, mIndex);
			mIndex += 8;
			return v;
		}

		public double F64()
		{
			if (!Has(8)) return 0;
			double v = BitConverter.ToDouble(mData, mIndex);
			mIndex += 8;
			return v;
		}

		public string Str()
		{
			ushort len = U16();
			if (len > 0 && Has(len * 2))
			{
				string s = Encoding.Unicode.GetString(mData, mIndex, len * 2);
				mIndex += len * 2;
				return s;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Builds a reply payload. Struct(...) writes a struct the way Com_Socket.Get&lt;T&gt; reads it:
	/// public fields in declaration order; primitive arrays element by element with their allocated
	/// length (no count); arrays of structs element by element; struct fields recursively.
	/// </summary>
	public sealed class Writer
	{
		readonly List<byte> mBuf = new List<byte>();

		public int Length { get { return mBuf.Count; } }

		public byte[] ToArray() { return mBuf.ToArray(); }

		public Writer U8(byte v) { mBuf.Add(v); return this; }
		public Writer U8(int v) { mBuf.Add((byte)v); return this; }
		public Writer Bool(bool v) { mBuf.Add(v ? (byte)1 : (byte)0); return this; }
		public Writer I8(sbyte v) { mBuf.Add((byte)v); return this; }
		public Writer U16(ushort v) { mBuf.AddRange(BitConverter.GetBytes(v)); return this; }
		public Writer U16(int v) { return U16((ushort)v); }
		public Writer I16(short v) { mBuf.AddRange(BitConverter.GetBytes(v)); return this; }
		public Writer U32(uint v) { mBuf.AddRange(BitConverter.GetBytes(v)); return this; }
		public Writer I32(int v) { mBuf.AddRange(BitConverter.GetBytes(v)); return this; }
		public Writer F32(float v) { mBuf.AddRange(BitConverter.GetBytes(v)); return this; }
		public Writer U64(ulong v) { mBuf.AddRange(BitConverter.GetBytes(v)); return this; }
		public Writer F64(double v) { mBuf.AddRange(BitConverter.GetBytes(v)); return this; }
		public Writer Bytes(byte[] v) { mBuf.AddRange(v); return this; }

		public Writer Str(string v)
		{
			v = v ?? string.Empty;
			U16((ushort)v.Length);
			mBuf.AddRange(Encoding.Unicode.GetBytes(v));
			return this;
		}

		/// <summary>Writes a struct (or class) value field by field, mirroring Com_Socket.Get&lt;T&gt;.</summary>
		public Writer Struct(object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			foreach (FieldInfo f in value.GetType().GetFields())
			{
				if (f.IsStatic)
				{
					throw new InvalidOperationException("static field on a wire struct: " + value.GetType().Name + "." + f.Name);
				}
				Value(f.FieldType, f.GetValue(value), value.GetType().Name + "." + f.Name);
			}
			return this;
		}

		void Value(Type t, object v, string what)
		{
			if (t == typeof(byte)) { U8((byte)v); }
			else if (t == typeof(bool)) { Bool((bool)v); }
			else if (t == typeof(sbyte)) { I8((sbyte)v); }
			else if (t == typeof(ushort)) { U16((ushort)v); }
			else if (t == typeof(short)) { I16((short)v); }
			else if (t == typeof(uint)) { U32((uint)v); }
			else if (t == typeof(int)) { I32((int)v); }
			else if (t == typeof(float)) { F32((float)v); }
			else if (t == typeof(double)) { F64((double)v); }
			else if (t == typeof(ulong)) { U64((ulong)v); }
			else if (t == typeof(string)) { Str((string)v); }
			else if (t.IsArray)
			{
				if (v == null)
				{
					throw new InvalidOperationException("unallocated array " + what + ": the client reads it with its allocated length");
				}
				Type et = t.GetElementType();
				foreach (object e in (Array)v)
				{
					Value(et, e, what + "[]");
				}
			}
			else if (t.IsValueType && !t.IsPrimitive && !t.IsEnum)
			{
				Struct(v);
			}
			else
			{
				throw new InvalidOperationException("type the client's reader does not decode: " + t.Name + " at " + what);
			}
		}
	}
}
