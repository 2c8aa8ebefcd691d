// Stand-in for the game server's side of the socket frame codec that the client's Com_Socket speaks:
// [7B 7B][u16 total length incl. the 6-byte header][kind1][kind2][payload], every byte XOR 0xA8.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>One decoded frame.</summary>
	public sealed class Frame
	{
		public byte K1;
		public byte K2;
		public byte[] Payload;

		/// <summary>Whole frame length as it travelled (header included).</summary>
		public int Length { get { return Payload.Length + FrameCodec.HeaderSize; } }
	}

	/// <summary>Encodes frames and decodes a received byte stream the way Com_Socket does.</summary>
	public sealed class FrameCodec
	{
		public const int HeaderSize = 6;
		public const byte XorByte = 168;
		public const byte HeaderByte = 0x7B;

		readonly List<byte> mBuf = new List<byte>();

		/// <summary>Builds the XORed frame bytes for k1,k2 and the payload.</summary>
		public static byte[] Encode(byte k1, byte k2, byte[] payload)
		{
			int len = HeaderSize + payload.Length;
			if (len > ushort.MaxValue)
			{
				throw new InvalidOperationException("frame too long: " + len);
			}
			byte[] f = new byte[len];
			f[0] = HeaderByte;
			f[1] = HeaderByte;
			f[2] = (byte)(len & 0xFF);
			f[3] = (byte)(len >> 8);
			f[4] = k1;
			f[5] = k2;
			Array.Copy(payload, 0, f, HeaderSize, payload.Length);
			for (int i = 0; i < f.Length; i++)
			{
				f[i] ^= XorByte;
			}
			return f;
		}

		/// <summary>
		/// Adds received bytes and returns the frames now complete. As in Com_Socket.Decode_Packet, a
		/// header that is not 7B 7B drops everything buffered.
		/// </summary>
		public List<Frame> Feed(byte[] data, int count)
		{
			for (int i = 0; i < count; i++)
			{
				mBuf.Add((byte)(data[i] ^ XorByte));
			}
			List<Frame> frames = new List<Frame>();
			while (mBuf.Count >= HeaderSize)
			{
				if (mBuf[0] != HeaderByte || mBuf[1] != HeaderByte)
				{
					mBuf.Clear();
					break;
				}
				int len = mBuf[2] | (mBuf[3] << 8);
				if (len < HeaderSize)
				{
					mBuf.Clear();
					break;
				}
				if (mBuf.Count < len)
				{
					break;
				}
				Frame fr = new Frame();
				fr.K1 = mBuf[4];
				fr.K2 = mBuf[5];
				fr.Payload = mBuf.GetRange(HeaderSize, len - HeaderSize).ToArray();
				mBuf.RemoveRange(0, len);
				frames.Add(fr);
			}
			return frames;
		}
	}
}
