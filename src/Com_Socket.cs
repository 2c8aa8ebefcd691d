/*
 * Keeps one TCP connection to a game server as a persistent Unity singleton and frames, masks,
 * serializes and deserializes the messages that pass over it. Outgoing values are staged in a send
 * buffer, either as primitives or as structs walked by reflection over their public fields.
 * SendMsg then frames the staged bytes with a six-byte header, XORs every byte, sends the packet
 * and empties the buffer. Incoming bytes are read each frame in Update, unmasked, appended to a
 * reassembly buffer and cut into whole packets held in a ring of commands. Handle_Commands passes
 * each payload to a GProtocol component by method name, and Get reads values back from a payload
 * by advancing its Index. The blocking connect runs on a worker thread started from a coroutine,
 * while reading, dispatch and sending run in the Unity callbacks and public calls.
 */
#define DEBUG_LEVEL_WARN

using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using Ionic.Zlib;

public class Com_Socket : MonoSingleton<Com_Socket>
{
	/// <summary>
	/// Capacity of the reassembly buffer and of the socket's receive buffer (512 KiB), and the
	/// first argument given to TCommands. A received chunk that would push mRec_Buffer past its
	/// array length is not appended.
	/// </summary>
	const int MAX_REC_BUFFER 	= 524288;
	/// <summary>
	/// Capacity of the staging buffer that the Push helpers fill. Each helper compares the
	/// remaining room with its own width and writes nothing when the value does not fit.
	/// </summary>
	const int MAX_SEND_BUFFER	= 1024*1024-1;
	const int MAX_CMDS 			= 1024;
	/// <summary>
	/// Every byte of a framed packet, header included, is XORed with this value on send and again
	/// on receive, and applying it twice restores the original byte.
	/// </summary>
	const byte COMMAND_XOR_BYTE = 168;
	/// <summary>
	/// Both marker bytes open every frame. Decode_Packet compares them as one UInt16 against the
	/// first two unmasked bytes received.
	/// </summary>
	const byte COMMAND_HEADER_BYTE1 = 123;	// 0x7b
	const byte COMMAND_HEADER_BYTE2 = 123;	// 0x7b

	protected string mConnectIP   = string.Empty;		// 접속할 주소
	protected int    mConnectPort = 0;					// 접속할 포트

	/// <summary>
	/// Added in Awake. Handle_Commands delivers every decoded payload to it through SendMessage,
	/// and skips dispatch while it is null.
	/// </summary>
	protected GProtocol mCommandReceiver = null;	

	/// <summary>
	/// Scratch header that Decode_Packet reuses on every call, so it only holds the last header it
	/// read.
	/// </summary>
	protected TGateHeader mRecHeader = new TGateHeader();
	
	/// <summary>
	/// Holds the raw receive array, the ring of decoded commands (CmdTail advanced by SocketRead,
	/// CmdHead by Handle_Commands) and the numbers of the command being dispatched.
	/// </summary>
	TCommands mCommands = new TCommands( MAX_REC_BUFFER, MAX_CMDS );
	/// <summary>
	/// Reassembly buffer of unmasked bytes. Size counts the bytes waiting to be cut into packets,
	/// and Index marks where the last decoded packet ended until SocketRead compacts the buffer.
	/// </summary>
	TByteArray		mRec_Buffer = new TByteArray( MAX_REC_BUFFER );
	TByteArray		mSend_Buffer = new TByteArray( MAX_SEND_BUFFER );

	#region Var
	
	/// <summary>
	/// Set while ConnectProc runs on its worker thread. Connect returns at once while it is true.
	/// </summary>
	bool mIsConnecting = false;
	
	System.Net.Sockets.Socket mSocket;
	
	/// <summary>
	/// Last failure code, set where failures are caught: 1 when the connect thread cannot start, 2
	/// when the connect fails, 3 when a send fails, and 9 when a receive, append or decode throws.
	/// </summary>
	int mConnectError = 0;
	#endregion
	
	#region Unity Func
	void Awake()
	{
		// The receiver sits on the same GameObject, so the DontDestroyOnLoad call below keeps it
		// alive across scene loads together with the socket.
		mCommandReceiver = gameObject.AddComponent<GProtocol>();
		DontDestroyOnLoad( gameObject );
	}
	
	void Update()
	{		
		// Reading and dispatch run only while a connected socket exists. The read comes first so
		// that commands decoded this frame are dispatched in the same frame.
		if( mSocket != null )
		{
			if( mSocket.Connected == true )
			{
				SocketRead();
				Handle_Commands();
			}
		}
	}
	#endregion
	
	#region Packet Func
	
	/// <summary>
	/// Tries to cut one whole packet from the start of RecBuf into Cmd. A frame is two marker
	/// bytes, a UInt16 total length that includes the six header bytes, a MsgNo byte, a SubNo byte
	/// and then the payload. Returns false and leaves the buffered bytes in place when fewer than
	/// six are buffered or the packet is still incomplete, so later chunks can finish it. On
	/// success RecBuf.Index points just past the packet so the caller can compact the buffer.
	/// </summary>
	bool Decode_Packet( ref TNetMsg Cmd, ref TByteArray RecBuf )
	{
		//Buffer size가 헤더 크기(6) 이상일 때만 실행
		int headerMinSize = 6;
		if( RecBuf.Size >= headerMinSize )
		{
			// Packet Header 읽기 // Tag Header 확인
			mRecHeader.Header = BitConverter.ToUInt16(RecBuf.Data, 0);
						
			byte[] headerArr = new byte[2];
			headerArr[0] = COMMAND_HEADER_BYTE1;
			headerArr[1] = COMMAND_HEADER_BYTE2;
			// The expected marker goes through the same BitConverter call as the received bytes,
			// so the comparison holds in either machine byte order.
			if(mRecHeader.Header  == BitConverter.ToUInt16(headerArr, 0))
			{
				mRecHeader.PacketLen = BitConverter.ToUInt16(RecBuf.Data, 2);

				mRecHeader.MsgNo = RecBuf.Data[4];
				mRecHeader.SubNo = RecBuf.Data[5];

				// 받아야 할 데이터 크기보다 버퍼 크기가 크지 않으면, 다음 패킷 읽으러
				if( RecBuf.Size < mRecHeader.PacketLen )
				{
					return false;
				}
				else
				{
					// Example: with 20 bytes buffered and a length field of 16, the 10-byte
					// payload is copied from offset 6, Index becomes 16, and 4 bytes of the next
					// packet remain.
					Cmd.MsgNo = mRecHeader.MsgNo;
					Cmd.SubNo = mRecHeader.SubNo;

					Cmd.Value.Index = 0;
					// A length field below 6 gives an empty payload rather than a negative size.
					Cmd.Value.Size = Math.Max( 0, mRecHeader.PacketLen - headerMinSize );

					if( Cmd.Value.Size > 0 )
					{
						// The slot's payload array is reused when it is large enough, so
						// Value.Data can be longer than Value.Size. Readers must stop at Size, not
						// at Data.Length.
						if(	Cmd.Value.Data == null 
							|| Cmd.Value.Size > Cmd.Value.Data.Length )
						{
							Cmd.Value.Data = new Byte[ Cmd.Value.Size ];
						}
						Array.Copy( RecBuf.Data, headerMinSize, Cmd.Value.Data, 0, Cmd.Value.Size );
					}

					// Get 처리 위치를 이동시킨다
					RecBuf.Index = Math.Min( RecBuf.Size, mRecHeader.PacketLen );

					return true;
				}
			}
			else
			{
				// When the first two bytes are not the marker, every buffered byte is dropped.
				// There is no scan for a later marker, so reading starts again with the next
				// chunk.
				RecBuf.Size = 0;
				return false;
			}
		}
		return false;
	}
	
	
	
	//소켓에서 읽기
	void SocketRead() 
	{
		// Receive is called only when Available reports waiting bytes, so the call from Update
		// returns with data that has already arrived.
		if( mSocket != null 
			&& mSocket.Available > 0 )
		{
			int read = 0;
			try
			{
				// Receive fills at most RecPacket.Length bytes. Any exception closes the
				// connection and records error 9.
				read = mSocket.Receive( mCommands.RecPacket );
			}
			catch 
			{
				//연결에러
				DisConnect();
				ConnectError = 9;
				
				return;
			}
			
			// Clamps the count to the array before the unmasking and the copy below.
			int len = Math.Min(mCommands.RecPacket.Length, read);
			
			try
			{
				// The chunk is stored only when all of it fits after the bytes already buffered.
				// Otherwise this chunk is not stored.
				if(	len > 0 
					&& (len + mRec_Buffer.Size) <= mRec_Buffer.Data.Length )
				{
					// Unmasking is done in place in RecPacket before the copy, so mRec_Buffer only
					// ever holds plain bytes.
					for( int i = 0; i < len; i++ )
					{
						mCommands.RecPacket[i] = (byte)( mCommands.RecPacket[i] ^ COMMAND_XOR_BYTE );
					}

					// 데이터 담기
					Array.Copy( mCommands.RecPacket, 0, mRec_Buffer.Data, mRec_Buffer.Size, len );
					
					// 가용 버퍼에 수신한 바이트만큼 증가
					mRec_Buffer.Size += len;

					// Cuts as many complete packets as the buffer holds, one ring slot each. The
					// loop stops at the first incomplete packet or at a bad marker.
					while( mRec_Buffer.Size > 0 )
					{
						if( Decode_Packet( ref mCommands.Cmds[mCommands.CmdTail], ref mRec_Buffer ) )
						{
							// Advancing the tail publishes the filled slot to Handle_Commands. The
							// slot array is used as a ring, and the tail wraps to 0 once it passes
							// the upper bound.
							mCommands.CmdTail++;

							if( mCommands.CmdTail == mCommands.CmdHead )
							{
								// 다 읽었으므로, 되돌림
								mCommands.CmdTail = 0;
								mCommands.CmdHead = 0;
							}
							if( mCommands.CmdTail > mCommands.Cmds.GetUpperBound( 0 ) )
							{
								mCommands.CmdTail = 0;
							}
							
							// 남은 바이트가 있으면 그것을 앞으로 옮김
							if( mRec_Buffer.Index > 0 
								&& mRec_Buffer.Index < mRec_Buffer.Size )
							{
								// Moves the unread remainder to the front so the next
								// Decode_Packet starts at offset 0. Example: with Size 20 and
								// Index 16, 4 bytes move to offsets 0 to 3 and Size becomes 4.
								Array.Copy( mRec_Buffer.Data, mRec_Buffer.Index, mRec_Buffer.Data, 0, mRec_Buffer.Size - mRec_Buffer.Index );

								mRec_Buffer.Size -= mRec_Buffer.Index;
							}
							else
							{
								// An Index equal to Size means the buffer was consumed exactly, so
								// nothing needs to move.
								mRec_Buffer.Size = 0;
							}

							// Index is reset because the remaining bytes now start at offset 0.
							mRec_Buffer.Index = 0;
						}
						else
						{
							break;
						}
					}
				}
			}
			catch 
			{
				// An exception while unmasking, copying or decoding is handled in the same way as
				// a receive failure.
				DisConnect();
				ConnectError = 9;
			}
		}
	}
	
	
	/// <summary>
	/// Drains the ring from CmdHead toward CmdTail. Each command is handed to the receiver under a
	/// method name built from its numbers, so MsgNo 1 and SubNo 12 become NetMsg_001_012, with the
	/// payload TByteArray as the argument. The loop stops after the 101st command, and the rest
	/// stay queued for the next Update.
	/// </summary>
	void Handle_Commands()
	{
		int cnt = 0;
		while( mCommands.CmdHead != mCommands.CmdTail )
		{
			int next = mCommands.CmdHead;
			
			// The current numbers are exposed on mCommands while the handler runs and are zeroed
			// after it returns.
			mCommands.Who = mCommands.Cmds[next].Who;
			mCommands.MsgNo = mCommands.Cmds[next].MsgNo;
			mCommands.SubNo = mCommands.Cmds[next].SubNo;			
				
			if( mCommandReceiver != null )
			{
				// The wait manager is given this reply's numbers before the handler runs.
				MonoSingleton<GWaitSvrMgr>.Inst.EndWaitServer( mCommands.Cmds[next].MsgNo, mCommands.Cmds[next].SubNo );
				// The handler receives the slot's own TByteArray and must read it during this
				// call, because its Index is reset just below and the slot is refilled when the
				// ring wraps.
				mCommandReceiver.SendMessage( string.Format( "NetMsg_{0:D3}_{1:D3}", mCommands.Cmds[next].MsgNo, mCommands.Cmds[next].SubNo ), mCommands.Cmds[next].Value );
			}
			
			mCommands.Who = 0;
			mCommands.MsgNo = 0;
			mCommands.SubNo = 0;
			
			mCommands.Cmds[next].Who = 0;
			mCommands.Cmds[next].MsgNo = 0;
			mCommands.Cmds[next].SubNo = 0;
			mCommands.Cmds[next].GSWho = 0;
			mCommands.Cmds[next].GSSN = 0;
			// Only Index is reset. Data stays in place for Decode_Packet to reuse.
			mCommands.Cmds[next].Value.Index = 0;
			
			mCommands.CmdHead++;
			if( mCommands.CmdHead > mCommands.Cmds.GetUpperBound( 0 ) )
			{
				mCommands.CmdHead = 0;
			}
			cnt++;
			// cnt reaches 101 after the 101st command, which ends this call.
			if( cnt > 100 )
			{
				return;
			}
		}
	}
	#endregion

	/// <summary>
	/// Returns the SizeConst of the field's first custom attribute, cast to OBTADORAttribute, or 0
	/// when the field has no attributes. EncodeField uses it as the fixed byte width of a string
	/// field.
	/// </summary>
	int GetTypeSize( FieldInfo Info )
	{
		object[] temp = Info.GetCustomAttributes(false);
		if( temp.Length > 0 )
		{
			OBTADORAttribute sa = (OBTADORAttribute)temp[0];
			return sa.SizeConst;
		}

		return 0;
	}

	#region Push Data

	/// <summary>
	/// Appends one field's value to the send buffer and returns true when the field's type name
	/// matches one of the handled primitives or primitive arrays. It returns false for any other
	/// type, so callers can recurse into struct arrays or nested structs. Values are written in
	/// BitConverter byte order with no padding between fields.
	/// </summary>
	bool EncodeField( object obj, FieldInfo Info )
	{
		try
		{
			// Types are matched by their short name, so enums, structs and any unlisted type
			// return false.
			if( Info.FieldType.Name.Equals( "Byte" ) == true )
			{
				byte Data = (byte)Info.GetValue( obj );
				
				PushByte( Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Boolean" ) == true )
			{
				bool Data = (bool)Info.GetValue( obj );
				
				byte DD = 0;
				if(Data == true){DD = 1;}
				
				PushByte( DD);
				return true;
			}
			else if( Info.FieldType.Name.Equals( "UInt16" ) == true )
			{
				UInt16 Data = (UInt16)Info.GetValue( obj );
				
				PushWord( Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "UInt32" ) == true )
			{
				uint Data = (uint)Info.GetValue( obj );
				
				PushDWord( Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "UInt64" ) == true )
			{
				UInt64 Data = (UInt64)Info.GetValue( obj );

				PushULong( Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Double" ) == true )
			{
				Double Data = (Double)Info.GetValue( obj );
				
				PushDouble( Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "String" ) == true )
			{
				// Strings are written as fixed-width UTF-16. For example, "AB" with SizeConst 8
				// becomes 41 00 42 00 followed by four zero bytes, and longer text is cut at len
				// bytes. A SizeConst of 0 writes nothing and returns false.
				int len = GetTypeSize( Info );
				
				if( len > 0 )
				{
					string Data = (string)Info.GetValue( obj );
					
					byte[] bytes_ = new byte[len];
					byte[] src_ = Encoding.Unicode.GetBytes( Data ?? string.Empty );
					Array.Copy(src_, 0, bytes_, 0, Math.Min( src_.Length, len ));
					
					//보내는 버퍼 채우기
					Array.Copy( bytes_, 0, mSend_Buffer.Data, mSend_Buffer.Size, bytes_.Length );
					mSend_Buffer.Size += len;//len = StringSize
					return true;
				}
			}
			else if( Info.FieldType.Name.Equals( "Byte[]" ) == true )
			{
				// Byte arrays are copied whole with no length prefix, so the reader has to know
				// the size in advance.
				byte[] Data = (byte[])Info.GetValue( obj );
				
				Array.Copy( Data, 0, mSend_Buffer.Data, mSend_Buffer.Size, Data.Length );
				mSend_Buffer.Size += Data.Length;
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Boolean[]" ) == true )
			{
				// Each bool becomes one byte, either 1 or 0.
				bool[] Data = (bool[])Info.GetValue( obj );
								
				for(int i = 0; i < Data.Length; i++)
				{
					mSend_Buffer.Data[mSend_Buffer.Size + i] = (byte)( Data[i] ? 1 : 0 );
				}
				mSend_Buffer.Size += Data.Length;
				return true;
			}
			else if( Info.FieldType.Name.Equals( "UInt16[]" ) == true )
			{
				// Each element goes through PushWord, which skips any element that no longer fits.
				UInt16[] Data = (UInt16[])Info.GetValue( obj );			
				
				for(int i = 0; i < Data.Length; i++)
				{
					PushWord( Data[i] );
				}
				return true;
			}
			else if( Info.FieldType.Name.Equals( "UInt32[]" ) == true )
			{
				uint[] Data = (uint[])Info.GetValue( obj );				
				for(int i = 0; i < Data.Length; i++)
				{
					PushDWord( Data[i] );
				}
				return true;
			}
			
			return false;
		}
		catch( Exception ex )
		{
			// An exception, such as a null array field, is logged and reported as a field that was
			// not encoded.
			D.log( "Com_Socket EncodeField Error !!" + ex.ToString() );
			return false;
		}
	}

	/// <summary>
	/// Encodes every element of a struct array, one public field at a time. A field that
	/// EncodeField rejects goes one level deeper, through EncodeArray2 for arrays and
	/// GetTypeString2 for structs. EncodeArray2 and EncodeArray3 repeat this pattern one level
	/// further down, and EncodeArray4 writes only the fields EncodeField accepts.
	/// </summary>
	void EncodeArray( object obj, FieldInfo info )
	{
		Array Datas = (Array)info.GetValue(obj);
		
		for( int i = 0; i < Datas.Length; i++ )
		{
			object Data = Datas.GetValue( i );
			// Bytes go on the wire in the order GetFields returns the fields, and the server side
			// must read them in that order.
			FieldInfo[] fields = Data.GetType().GetFields();
			
			for( int j = 0; j < fields.Length; j++ )
			{
				if( !EncodeField(Data, fields[j]) )
				{
					//배열 Type
					if( fields[j].FieldType.IsArray == true )
					{
						EncodeArray2( Data, fields[j] );
					}
					else
					{
						//구조체 Type
						object subObj = fields[j].GetValue( Data );

						GetTypeString2( subObj, fields[j] );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same walk as EncodeArray, one nesting level deeper, handing on to EncodeArray3 and
	/// GetTypeString3.
	/// </summary>
	void EncodeArray2( object obj, FieldInfo info )
	{
		Array Datas = (Array)info.GetValue(obj);
		
		for( int i = 0; i < Datas.Length; i++ )
		{
			object Data = Datas.GetValue( i );
			FieldInfo[] fields = Data.GetType().GetFields();
			
			for( int j = 0; j < fields.Length; j++ )
			{
				if( !EncodeField(Data, fields[j]) )
				{
					//배열 Type
					if( fields[j].FieldType.IsArray == true )
					{
						EncodeArray3( Data, fields[j] );
					}
					else
					{
						//구조체 Type
						object subObj = fields[j].GetValue( Data );
						
						GetTypeString3( subObj, fields[j] );
					}
				}
			}
		}
	}

	/// <summary>
	/// Third level of the array walk, handing on to EncodeArray4 and GetTypeString4.
	/// </summary>
	void EncodeArray3( object obj, FieldInfo info )
	{
		Array Datas = (Array)info.GetValue(obj);
		
		for( int i = 0; i < Datas.Length; i++ )
		{
			object Data = Datas.GetValue( i );
			FieldInfo[] fields = Data.GetType().GetFields();
			
			for( int j = 0; j < fields.Length; j++ )
			{
				if( !EncodeField(Data, fields[j]) )
				{
					//배열 Type
					if( fields[j].FieldType.IsArray == true )
					{
						EncodeArray4( Data, fields[j] );
					}
					else
					{
						//구조체 Type
						object subObj = fields[j].GetValue( Data );
						
						GetTypeString4( subObj, fields[j] );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Innermost level: fields that EncodeField rejects are skipped without a log entry.
	/// </summary>
	void EncodeArray4( object obj, FieldInfo info )
	{
		Array Datas = (Array)info.GetValue(obj);
		
		for( int i = 0; i < Datas.Length; i++ )
		{
			object Data = Datas.GetValue( i );
			FieldInfo[] fields = Data.GetType().GetFields();
			
			for( int j = 0; j < fields.Length; j++ )
			{
				EncodeField(Data, fields[j]);
			}
		}
	}
	
	/// <summary>
	/// Writes one byte, 1 for true and 0 for false, when at least one byte of room remains.
	/// </summary>
	void PushBool( bool Data )
	{
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - 1 ) )
		{
			if( Data == true )
			{
				mSend_Buffer.Data[mSend_Buffer.Size] = 1;
			}
			else
			{
				mSend_Buffer.Data[mSend_Buffer.Size] = 0;
			}
			mSend_Buffer.Size +=1;
		}
	}
	
	void PushByte( byte Data )
	{
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - 1 ) )
		{
			mSend_Buffer.Data[mSend_Buffer.Size] = Data;
			mSend_Buffer.Size +=1;
		}
	}
	
	/// <summary>
	/// Writes two bytes in BitConverter order. With a 1048575-byte array, the room check passes
	/// only while Size is at most 1048573.
	/// </summary>
	void PushWord( UInt16 Data )
	{
		int size = sizeof(UInt16);
		
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - size ) )
		{	
			Array.Copy( BitConverter.GetBytes( Data ), 0, mSend_Buffer.Data, mSend_Buffer.Size, size );		
			
			mSend_Buffer.Size += size;
		}
	}
	
	void PushDWord( uint Data )
	{
		int size = sizeof(uint);
		
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - size ) )
		{	
			Array.Copy( BitConverter.GetBytes( Data ), 0, mSend_Buffer.Data, mSend_Buffer.Size, size );		
			
			mSend_Buffer.Size += size;
		}
	}
	
	/// <summary>
	/// Signed overload used by Push&lt;int&gt;. It writes four bytes, just as the unsigned overload
	/// does.
	/// </summary>
	void PushDWord( int Data )
	{
		int size = sizeof(int);
		
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - size ) )
		{	
			Array.Copy( BitConverter.GetBytes( Data ), 0, mSend_Buffer.Data, mSend_Buffer.Size, size );		
			
			mSend_Buffer.Size += size;
		}
	}
	
	void PushULong( UInt64 Data )
	{
		int size = sizeof(UInt64);
		
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - size ) )
		{	
			Array.Copy( BitConverter.GetBytes( Data ), 0, mSend_Buffer.Data, mSend_Buffer.Size, size );		
			
			mSend_Buffer.Size += size;
		}
	}
	
	void PushDouble( Double Data )
	{
		int size = sizeof(Double);
		
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - size ) )
		{	
			Array.Copy( BitConverter.GetBytes( Data ), 0, mSend_Buffer.Data, mSend_Buffer.Size, size );		
			
			mSend_Buffer.Size += size;
		}
	}

	/// <summary>
	/// Writes a UInt16 count of UTF-16 code units followed by two bytes per unit, which is the
	/// layout GetBufToStr reads. For example, "Hi" becomes a count of 2 and then 4 bytes, 6 bytes
	/// in all.
	/// </summary>
	void PushString( string Data )
	{
		UInt16 len = (UInt16)Data.Length;
		
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - (len * 2) ) )
		{	
			PushWord( len );
			
			byte[] bytes_ = Encoding.Unicode.GetBytes( Data );
			Array.Copy( bytes_, 0, mSend_Buffer.Data, mSend_Buffer.Size, len * 2 );			
			mSend_Buffer.Size += len * 2;
		}
	}	

	
	/// <summary>
	/// Encodes a struct through its public fields. The Size from its layout attribute is used only
	/// to check for room beforehand and to log afterwards when the bytes written differ. For
	/// example, a declared Size of 12 with a UInt32 field and a UInt64 field writes 4 + 8 = 12
	/// bytes and logs nothing. A null object writes nothing.
	/// </summary>
	void PushType( object obj )
	{
		if( obj == null ) return;
		
		//레이아웃 설정에서 Size 읽기
		int size = obj.GetType().StructLayoutAttribute.Size;
		
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - size ) )
		{
			// temp is where the buffer should end if every field is written at its declared size.
			int temp = mSend_Buffer.Size + size;
			
			FieldInfo[] fields = obj.GetType().GetFields();
			
			for(int i = 0; i < fields.Length; i++)
			{
				// An exception on one field logs that field's name and stops encoding the rest of
				// the object. Bytes already written stay in the buffer.
				try
				{
					if( EncodeField( obj, fields[i] ) == false )
					{
						if( fields[i].FieldType.IsArray == true )
						{
							EncodeArray( obj, fields[i] );
						}
						else
						{
							object obj_sub = fields[i].GetValue( obj );

							GetTypeString2( obj_sub, fields[i] );
						}
					}
				}
				catch 
				{
					D.log( fields[i].Name + " Com_Socket PushType error" );
					return;
				}
			}
			
			if( mSend_Buffer.Size != temp )
			{
				D.log( obj.GetType().Name + " Com_Socket PushType size error" );
			}
		}
	}
	
	/// <summary>
	/// Appends everything from buf.Index to the end of buf.Data, without regard to buf.Size, when
	/// it all fits.
	/// </summary>
	void PushBuf( TByteArray buf )
	{
		int size = buf.Data.Length - buf.Index;
		
		if( mSend_Buffer.Size <= ( mSend_Buffer.Data.Length - size ) )
		{
			Array.Copy( buf.Data, buf.Index, mSend_Buffer.Data, mSend_Buffer.Size, size );
			
			mSend_Buffer.Size += size;
		}
	}
	
	/// <summary>
	/// Encodes the fields of a nested struct value. Array fields go to EncodeArray2 and struct
	/// fields to GetTypeString3, and the Info argument is not read. GetTypeString3 continues to
	/// level 4, and GetTypeString4 only logs the fields it cannot encode.
	/// </summary>
	void GetTypeString2( object obj, FieldInfo Info )
	{
		if( obj == null ) return;
		
		FieldInfo[] fields = obj.GetType().GetFields();
		
		for(int i = 0; i < fields.Length; i++)
		{
			try
			{	
				if( EncodeField( obj, fields[i] ) == false )
				{
					if( fields[i].FieldType.IsArray == true )
					{
						EncodeArray2( obj, fields[i] );
					}
					else
					{
						object temp = fields[i].GetValue( obj );
						GetTypeString3( temp, fields[i] );
					}
				}
			}
			catch 
			{
				D.log( fields[i].Name + " Com_Socket GetTypeString2 error" );
				// A failure skips this object's remaining fields, but the caller goes on with its
				// own loop.
				break;
			}
		}
	}
	
	void GetTypeString3( object obj, FieldInfo Info )
	{
		if( obj == null ) return;
		
		FieldInfo[] fields = obj.GetType().GetFields();
		
		for(int i = 0; i < fields.Length; i++)
		{
			try
			{	
				if( EncodeField( obj, fields[i] ) == false )
				{
					if( fields[i].FieldType.IsArray == true )
					{
						EncodeArray3( obj, fields[i] );
					}
					else
					{
						object temp = fields[i].GetValue( obj );
						GetTypeString4( temp, fields[i] );
					}
				}
			}
			catch 
			{
				D.log( fields[i].Name + " Com_Socket GetTypeString3 error" );
				break;
			}
		}
	}
	
	void GetTypeString4( object obj, FieldInfo Info )
	{
		if( obj == null ) return;
		
		FieldInfo[] fields = obj.GetType().GetFields();
		
		for(int i = 0; i < fields.Length; i++)
		{
			try
			{		
				if( EncodeField( obj, fields[i] ) == false )
				{
					D.log( fields[i].Name + " Com_Socket GetTypeString4 encode error" );
				}
			}
			catch 
			{
				D.log( fields[i].Name + " Com_Socket GetTypeString4 error" );
				break;
			}
		}
	}
	
	#endregion
	
	#region Get Data
	
	/// <summary>
	/// Reads one field's value from buf at buf.Index and stores it into obj. It mirrors EncodeField
	/// and also handles signed and float types. It returns false for a null obj or an unhandled
	/// type name so callers can recurse, and also after logging an exception. Scalar reads past
	/// Size give 0 and do not move Index.
	/// </summary>
	bool DecodeField( ref object obj, FieldInfo Info, ref TByteArray buf )
	{
		try
		{
			if( obj == null )
			{
				return false;
			}
			
			if( Info.FieldType.Name.Equals( "Byte" ) == true )
			{
				byte Data = GetBufToByte( ref buf );
				// When obj is a boxed struct, SetValue changes the box in place. Callers then
				// write the box back into its parent.
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Boolean" ) == true )
			{
				byte Data1 = GetBufToByte( ref buf );
				bool Data = false;
				// Only a byte value of 1 reads as true, and every other value reads as false.
				if( Data1 == 1 )
				{
					Data = true;
				}
				
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "SByte" ) == true )
			{
				sbyte Data = GetBufToSByte(ref buf);
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "UInt16" ) == true )
			{
				UInt16 Data = GetBufToWord( ref buf );
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Int16" ) == true )
			{
				Int16 Data = GetBufToShort( ref buf );
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "UInt32" ) == true )
			{
				uint Data = GetBufToDWord( ref buf );
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Int32" ) == true )
			{
				int Data = GetBufToInt( ref buf );
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Single" ) == true )
			{
				float Data = GetBufToFloat( ref buf );
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Double" ) == true )
			{
				Double Data = GetBufToDouble( ref buf );
				Info.SetValue( obj, Data );
				return true;
			}	
			else if( Info.FieldType.Name.Equals( "UInt64" ) == true )
			{
				UInt64 Data = GetBufToULong( ref buf );
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "String" ) == true )
			{
				// Strings are read in the length-prefixed form of GetBufToStr, not in the fixed
				// width that EncodeField writes.
				string Data = GetBufToStr( ref buf );	

				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Byte[]" ) == true )
			{
				// Array fields must already be allocated. Their existing Length decides how many
				// elements are read, and the same array is filled and then set back.
				byte[] Data = (byte[])Info.GetValue( obj );
				
				Array.Copy( buf.Data, buf.Index, Data, 0, Data.Length );
				buf.Index += Data.Length;
				
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Boolean[]" ) == true )
			{
				bool[] Data = (bool[])Info.GetValue( obj );
								
				for(int i = 0; i < Data.Length; i++)
				{
					Data[i] = ( buf.Data[buf.Index + i] == 1 );
				}
				buf.Index += Data.Length;
				
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "UInt16[]" ) == true )
			{
				UInt16[] Data = (UInt16[])Info.GetValue( obj );			
				for(int i = 0; i < Data.Length; i++)
				{
					Data[i] = GetBufToWord( ref buf );
				}
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Int16[]" ) == true )
			{
				Int16[] Data = (Int16[])Info.GetValue( obj );			
				for(int i = 0; i < Data.Length; i++)
				{
					Data[i] = GetBufToShort( ref buf );
				}
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "UInt32[]" ) == true )
			{
				uint[] Data = (uint[])Info.GetValue( obj );				
				for(int i = 0; i < Data.Length; i++)
				{
					Data[i] = GetBufToDWord( ref buf );
				}
				Info.SetValue( obj, Data );
				return true;
			}
			else if( Info.FieldType.Name.Equals( "Int32[]" ) == true )
			{
				int[] Data = (int[])Info.GetValue( obj );				
				for(int i = 0; i < Data.Length; i++)
				{
					Data[i] = GetBufToInt( ref buf );
				}
				Info.SetValue( obj, Data );
				return true;
			}
			
			return false;
		}
		catch 
		{
			D.log( "Com_Socket DecodeField error !!" );
			return false;
		}
	}
	
	/// <summary>
	/// Fills each element of an existing struct array. The element is read out as a boxed copy, its
	/// fields are decoded into that box, and Datas.SetValue writes it back, because changes made to
	/// the copy alone would be lost. Nested arrays and structs go to DecodeArray2 and
	/// GetStrToTypeData2, and each deeper level has one level less left.
	/// </summary>
	Array DecodeArray( object obj, FieldInfo info, ref TByteArray buf )
	{
		Array Datas = (Array)info.GetValue(obj);
		
		for( int i = 0; i < Datas.Length; i++ )
		{
			object Data = Datas.GetValue( i );
			FieldInfo[] fields = Data.GetType().GetFields();
			
			for( int j = 0; j < fields.Length; j++ )
			{
				if( !DecodeField( ref Data, fields[j], ref buf ) )
				{
					//배열 Type
					if( fields[j].FieldType.IsArray == true )
					{
						Array subVal = DecodeArray2( Data, fields[j], ref buf );
						fields[j].SetValue( Data, subVal );
					}
					else
					{
						//구조체 Type
						object subVal = fields[j].GetValue( Data );
						GetStrToTypeData2( ref subVal, fields[j], ref buf );
						// subVal is a boxed copy of the nested struct, so it has to be stored back
						// into Data for the decoded values to stay.
						fields[j].SetValue( Data, subVal );
					}
				}
			}
			Datas.SetValue( Data, i );
		}
		return Datas;
	}
	
	/// <summary>
	/// Second level of the array decode, handing on to DecodeArray3 and GetStrToTypeData3.
	/// </summary>
	Array DecodeArray2( object obj, FieldInfo info, ref TByteArray buf )
	{
		Array Datas = (Array)info.GetValue(obj);
		
		for( int i = 0; i < Datas.Length; i++ )
		{
			object Data = Datas.GetValue( i );
			FieldInfo[] fields = Data.GetType().GetFields();
			
			for( int j = 0; j < fields.Length; j++ )
			{
				if( !DecodeField( ref Data, fields[j], ref buf ) )
				{
					//배열 Type
					if( fields[j].FieldType.IsArray == true )
					{
						Array subVal = DecodeArray3( Data, fields[j], ref buf );
						fields[j].SetValue( Data, subVal );
					}
					else
					{
						//구조체 Type
						object subVal = fields[j].GetValue( Data );
						GetStrToTypeData3( ref subVal, fields[j], ref buf );
						fields[j].SetValue( Data, subVal );
					}
				}
			}
			Datas.SetValue( Data, i );
		}
		return Datas;
	}

	/// <summary>
	/// Third level of the array decode, handing on to DecodeArray4 and GetStrToTypeData4.
	/// </summary>
	Array DecodeArray3( object obj, FieldInfo info, ref TByteArray buf )
	{
		Array Datas = (Array)info.GetValue(obj);
		
		for( int i = 0; i < Datas.Length; i++ )
		{
			object Data = Datas.GetValue( i );
			FieldInfo[] fields = Data.GetType().GetFields();
			
			for( int j = 0; j < fields.Length; j++ )
			{
				if( !DecodeField( ref Data, fields[j], ref buf ) )
				{
					//배열 Type
					if( fields[j].FieldType.IsArray == true )
					{
						Array subVal = DecodeArray4( Data, fields[j], ref buf );
						fields[j].SetValue( Data, subVal );
					}
					else
					{
						//구조체 Type
						object subVal = fields[j].GetValue( Data );
						GetStrToTypeData4( ref subVal, fields[j], ref buf );
						fields[j].SetValue( Data, subVal );
					}
				}
			}
			Datas.SetValue( Data, i );
		}
		return Datas;
	}
	
	Array DecodeArray4( object obj, FieldInfo info, ref TByteArray buf )
	{
		Array Datas = (Array)info.GetValue(obj);
		
		for( int i = 0; i < Datas.Length; i++ )
		{
			object Data = Datas.GetValue( i );
			FieldInfo[] fields = Data.GetType().GetFields();
			
			for( int j = 0; j < fields.Length; j++ )
			{
				// Return values are ignored here, so a field of an unhandled type keeps whatever
				// value it had.
				DecodeField( ref Data, fields[j], ref buf );
			}
			Datas.SetValue( Data, i );
		}
		return Datas;
	}
	
	#endregion
	
	#region Buff To
	

	#region Buff To 기본형
	/// <summary>
	/// Reads one signed byte and advances Index, or returns 0 without moving when no byte remains
	/// before Size. The other GetBufTo readers follow the same pattern with their own widths.
	/// </summary>
	sbyte GetBufToSByte( ref TByteArray buf )
	{
		sbyte Data;
		int size = sizeof(sbyte);
		if( (buf.Index + size) <= buf.Size )
		{
			Data = (sbyte)buf.Data[buf.Index];
			
			buf.Index += size;
		}
		else
		{
			Data = 0;
		}
		return Data;
	}	
	
	byte GetBufToByte( ref TByteArray buf )
	{
		byte Data = 0;
		int size = sizeof(byte);
		if( (buf.Index + size) <= buf.Size )
		{
			Data = buf.Data[buf.Index];
			
			buf.Index += size;
		}
		return Data;
	}
	
	UInt16 GetBufToWord( ref TByteArray buf )
	{
		UInt16 Data = 0;
		int size = sizeof(UInt16);
		// Example: with Index 4 and Size 5, 4 + 2 is greater than 5, so the method returns 0 and
		// Index stays at 4.
		if( (buf.Index + size) <= buf.Size )
		{
			Data = BitConverter.ToUInt16( buf.Data, buf.Index );
			
			buf.Index += size;
		}
		return Data;
	}
	
	Int16 GetBufToShort( ref TByteArray buf )
	{
		Int16 Data = 0;
		int size = sizeof(Int16);
		if( (buf.Index + size) <= buf.Size )
		{
			Data = BitConverter.ToInt16( buf.Data, buf.Index );
			
			buf.Index += size;
		}
		
		return Data;
	}
	
	uint GetBufToDWord( ref TByteArray buf )
	{
		uint Data = 0;
		int size = sizeof(uint);
		if( (buf.Index + size) <= buf.Size )
		{
			Data = BitConverter.ToUInt32( buf.Data, buf.Index );
			
			buf.Index += size;
		}
		return Data;
	}
	
	int GetBufToInt( ref TByteArray buf )
	{
		int Data = 0;
		int size = sizeof(int);
		if( (buf.Index + size) <= buf.Size )
		{
			Data = BitConverter.ToInt32( buf.Data, buf.Index );
			
			buf.Index += size;
		}
		return Data;
	}
	
	float GetBufToFloat( ref TByteArray buf )
	{
		float Data = 0.0f;
		int size = sizeof(float);
		if( (buf.Index + size) <= buf.Size )
		{
			Data = BitConverter.ToSingle( buf.Data, buf.Index );
			
			buf.Index += size;
		}
		
		return Data;
	}
	
	UInt64 GetBufToULong( ref TByteArray buf )
	{
		UInt64 Data = 0;
		int size = sizeof(UInt64);
		if( (buf.Index + size) <= buf.Size )
		{
			Data = BitConverter.ToUInt64( buf.Data, buf.Index );
			
			buf.Index += size;
		}
		return Data;
	}	
	
	Double GetBufToDouble( ref TByteArray buf )
	{
		Double Data = 0.0;
		int size = sizeof(Double);
		
		if( (buf.Index + size) <= buf.Size )
		{
			Data = BitConverter.ToDouble( buf.Data, buf.Index );
			
			buf.Index += size;
		}
		return Data;
	}
	
	/// <summary>
	/// Reads a UInt16 count of code units and then that many UTF-16 units. The count is consumed
	/// even when the text does not fit, and the result is then an empty string. For example, a
	/// count of 3 needs 6 more bytes after the prefix.
	/// </summary>
	string GetBufToStr( ref TByteArray buf )
	{
		string Data = string.Empty;
	
		UInt16 len = GetBufToWord( ref buf );
		
		if( (len > 0) 
			&& ( buf.Index + (len * 2) ) <= buf.Size )
		{
			Data = Encoding.Unicode.GetString( buf.Data, buf.Index, len*2 );
			
			buf.Index += len*2;
		}
		
		return Data;
	}
	#endregion
	
	/// <summary>
	/// Top-level decode of obj's public fields, in order, from buf. Array fields go to DecodeArray
	/// and struct fields to GetStrToTypeData2, and each result is written back because GetValue
	/// returns copies of structs. Since obj is passed by ref as an object, a struct argument is
	/// decoded into its box, and GetData returns that box. Returns false for a null obj, or after a
	/// field throws, which ends decoding at that field.
	/// </summary>
	bool GetStrToTypeData( ref object obj, ref TByteArray buf )
	{
		if( obj == null ) return false;
		
		FieldInfo[] fields = obj.GetType().GetFields();
		
		for( int i = 0; i < fields.Length; i++ )
		{
			try
			{
				if( !DecodeField( ref obj, fields[i], ref buf ) )
				{
					if( fields[i].FieldType.IsArray == true )
					{
						Array temp = DecodeArray( obj, fields[i], ref buf );
						fields[i].SetValue( obj, temp );
					}
					else
					{
						object temp = fields[i].GetValue( obj );
						GetStrToTypeData2( ref temp, fields[i], ref buf );
						fields[i].SetValue( obj, temp );
					}
				}
			}
			catch 
			{
				D.log( fields[i].Name + " Com_Socket DeFieldToObj error" );
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// obj is the value held in the parent's field info. When DecodeField cannot read info's type
	/// directly, the fields of info.FieldType are decoded into obj through DecodeArray2 and
	/// GetStrToTypeData3. Level 4 logs the first field it cannot decode and stops there.
	/// </summary>
	void GetStrToTypeData2( ref object obj, FieldInfo info, ref TByteArray buf )
	{
		if( obj == null ) return;
		
		if( !DecodeField( ref obj, info, ref buf ) )
		{
			FieldInfo[] fields = info.FieldType.GetFields();
			
			for(int i = 0; i < fields.Length; i++)
			{
				try
				{
					if( !DecodeField( ref obj, fields[i], ref buf ) )
					{
						if( fields[i].FieldType.IsArray == true )
						{
							Array temp = DecodeArray2( obj, fields[i], ref buf );
							fields[i].SetValue( obj, temp );
						}
						else
						{
							object temp = fields[i].GetValue( obj );
							GetStrToTypeData3( ref temp, fields[i], ref buf );
							fields[i].SetValue( obj, temp );
						}
					}
				}
				catch 
				{
					D.log( fields[i].Name + " Com_Socket GetStrToTypeData2 error" );
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Third level of the struct decode, handing on to DecodeArray3 and GetStrToTypeData4.
	/// </summary>
	void GetStrToTypeData3( ref object obj, FieldInfo info, ref TByteArray buf )
	{
		if( obj == null ) return;
		
		if( !DecodeField( ref obj, info, ref buf ) )
		{
			FieldInfo[] fields = info.FieldType.GetFields();
			
			for(int i = 0; i < fields.Length; i++)
			{
				try
				{
					if( !DecodeField( ref obj, fields[i], ref buf ) )
					{
						if( fields[i].FieldType.IsArray == true )
						{
							Array temp = DecodeArray3( obj, fields[i], ref buf );
							fields[i].SetValue( obj, temp );
						}
						else
						{
							object temp = fields[i].GetValue( obj );
							GetStrToTypeData4( ref temp, fields[i], ref buf );
							fields[i].SetValue( obj, temp );
						}
					}
				}
				catch 
				{
					D.log( fields[i].Name + " Com_Socket GetStrToTypeData3 error" );
					break;
				}
			}
		}
	}
	
	void GetStrToTypeData4( ref object obj, FieldInfo info, ref TByteArray buf )
	{
		if( obj == null ) return;
		
		if( !DecodeField( ref obj, info, ref buf ) )
		{
			FieldInfo[] fields = info.FieldType.GetFields();
			
			for(int i = 0; i < fields.Length; i++)
			{
				try
				{
					if( !DecodeField( ref obj, fields[i], ref buf ) )
					{
						D.log( fields[i].Name + " Com_Socket GetStrToTypeData4 decode error" );
						break;
					}
				}
				catch 
				{
					D.log( fields[i].Name + " Com_Socket GetStrToTypeData4 error" );
					break;
				}
			}
		}
	}	
	
	#endregion

	
	
	/// <summary>
	/// Yields once, then closes any existing socket and starts ConnectProc on a new thread so that
	/// the blocking connect stays off the calling thread. PolicySuccess is never changed from true,
	/// so the check always passes.
	/// </summary>
	IEnumerator PolicyConnect()
	{
		bool PolicySuccess = true; 
		
		//정책이 실패라면 socket연결을 시도해보지 않음
		yield return PolicySuccess;
		
		if( PolicySuccess )
		{
			if( mSocket != null )
			{
				DisConnect();
			}
			
			try
			{
				//실제 연결 처리
				Thread connectthd = new Thread(ConnectProc);
				connectthd.Start();		
			}
			catch
			{
				ConnectError = 1;
			}
		}
	}

	/// <summary>
	/// Runs on the worker thread. It creates a TCP socket when none exists, sets its receive buffer
	/// size and blocks in Connect. On failure it closes through DisConnect(true), which does not
	/// call the wait manager, and sets error 2. mIsConnecting is cleared in both cases.
	/// </summary>
	void ConnectProc()
	{
		mIsConnecting = true;
		
		try
		{
			if( mSocket == null )
			{
				//socket선언
				mSocket = new System.Net.Sockets.Socket( System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp );
			
				mSocket.ReceiveBufferSize = MAX_REC_BUFFER;		// Receive Buffer Size
			}
			// Once this returns, the next Update sees Connected and starts reading.
			mSocket.Connect( mConnectIP, mConnectPort );
		}
		catch
		{
			DisConnect(true);
			ConnectError = 2;
		}
		mIsConnecting = false;
	}
	
	
	
	/// <summary>
	/// Starts the Connect coroutine through CoroutineManager. The connection is not open when this
	/// call returns.
	/// </summary>
	public void SocketConnect( string gsIp, int gsPort )
	{		    
		//코루틴 실행하여 접속한다.
		CoroutineManager.StartCoroutineEx(Connect( gsIp, gsPort ));
	}
	

	// 연결이 끊겼을때 처리
	public void SocketReConnect()
	{
		// Stops any pending server wait and reconnects to the last stored address when one was
		// set. GData is then flagged for a fresh login. SendMsg calls this whenever it cannot
		// send.
		ChkReConnectToDo();

		if( mConnectIP != string.Empty && mConnectPort != 0 )
		{
			CoroutineManager.StartCoroutineEx(Connect( mConnectIP, mConnectPort));
		}

		GData.mIsReLogin = true;
	}
	
	//어차피 서버에서 연결이 끊어졌으면 아무 항목도 할수 없다. 
	//이미 연결이 끊어진 상태(어쩔수없이 자동으로 재연결해 줘야 한다)
	public void ChkReConnectToDo() 
	{
		MonoSingleton<GWaitSvrMgr>.Inst.StopWaitServer();
	}

	/// <summary>
	/// Ignored while a connect is in progress. Otherwise it stores the address for later
	/// reconnects, starts the server wait with (1, 1) and runs PolicyConnect.
	/// </summary>
	public IEnumerator Connect( string gsIp, int gsPort )
	{
		if( mIsConnecting )
		{
			yield break;
		}
		
		mConnectIP 		= gsIp;
		mConnectPort	= gsPort;

		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer( 1, 1 );

		//Policy에싸여진 연결
		yield return PolicyConnect();
	}
	

	
	/// <summary>
	/// Shuts down and closes the socket, ignoring errors from a socket that is already broken, then
	/// clears the connecting and login flags and stops the server wait. With no socket, only the
	/// flags and the wait are reset.
	/// </summary>
	public void DisConnect()
	{
		if( mSocket != null )
		{
			try
			{
				mSocket.Shutdown( SocketShutdown.Both );
				mSocket.Disconnect( false );
				mSocket.Close();
			}
			catch
			{
			}
			
			// A null socket makes Update stop reading and lets ConnectProc create a new socket on
			// the next attempt.
			mSocket = null;
		}

		mIsConnecting = false;
		GData.mNowIsLogin = false;

		MonoSingleton<GWaitSvrMgr>.Inst.StopWaitServer();
	}
	/// <summary>
	/// Performs the same teardown as DisConnect() except for the StopWaitServer call. ConnectProc
	/// calls it from its worker thread, and the flag's value is not read.
	/// </summary>
	public void DisConnect( bool boolFlag )
	{
		if( mSocket != null )
		{
			try
			{
				mSocket.Shutdown( SocketShutdown.Both );
				mSocket.Disconnect( false );
				mSocket.Close();
			}
			catch
			{
			}
			
			mSocket = null;
		}
		
		mIsConnecting = false;
		GData.mNowIsLogin = false;
	}	
	
	
	//패킷을 보낸다
	public void SendMsg( byte Kind1, byte Kind2 )
	{
		//로그인 중이거나 Kind1이 1일때만 
		if( GData.mNowIsLogin == true 
			|| Kind1 == 1 )
		{
			//socket이 연결되어 있으면
			if( mSocket != null && mSocket.Connected == true )
			{
				//패킷 사이즈 설정 
				byte[] send_pck = new byte[6 + mSend_Buffer.Size];
				
				//패킷 헤더 설정 
				send_pck[0] = COMMAND_HEADER_BYTE1;
				// Frames whatever the Push helpers staged: six header bytes followed by the
				// payload. The length field takes the first two bytes of the packet length, which
				// is the UInt16 that Decode_Packet reads. For example, 10 staged bytes give a
				// 16-byte packet with a length field of 16, then Kind1 and Kind2, then the
				// payload.
				send_pck[1] = COMMAND_HEADER_BYTE2;
				
				//패킷 길이 설정 
				Array.Copy( BitConverter.GetBytes( send_pck.Length ), 0, send_pck, 2, 2 );
				
				//MAIN SUB 설정 
				//패킷 구별값
				send_pck[4] = Kind1;
				send_pck[5] = Kind2;
				
				//패킷 복사 
				Array.Copy( mSend_Buffer.Data, 0, send_pck, 6, mSend_Buffer.Size );
				
				// Masking covers the header too, matching SocketRead, which unmasks the bytes
				// before it looks for the marker.
				for(int i = 0; i < send_pck.Length; i++)
				{
					send_pck[i] ^= COMMAND_XOR_BYTE;
				}
				
				//패킷 송신
				try
				{
					// A send failure closes the connection and records error 3.
					mSocket.Send( send_pck );
				}
				catch
				{
					DisConnect();
					ConnectError = 3;
				}
			}
			else
			{
				// Without a connected socket nothing is sent and a reconnect starts instead. The
				// staged data is discarded below in either case.
				SocketReConnect();
			}
		}
		else
		{
			// Before login, only packets with Kind1 equal to 1 are sent. Any other packet starts a
			// reconnect instead.
			SocketReConnect();
		}
		
		//송신한 버퍼 비우기
		mSend_Buffer.Size = 0;
	}
	
	
	/// <summary>
	/// Stages one value according to its static type T. Types with no branch here, structs
	/// included, write nothing, and failures are logged rather than thrown.
	/// </summary>
	public void Push<T>( T aValue )
	{
		object aObject = aValue;
		try
		{
			if( typeof(T) == typeof(bool) )
			{
				PushBool( (bool) aObject );
			}
			else if( typeof(T) == typeof(byte) )
			{
				PushByte( (byte)aObject );
			}
			else if( typeof(T) == typeof(UInt16) )
			{
				PushWord( (UInt16) aObject );
			}
			else if( typeof(T) == typeof(UInt32) )
			{
				PushDWord( (uint) aObject );
			}
			else if( typeof(T) == typeof(int) )
			{
				PushDWord( (int) aObject );
			}
			else if( typeof(T) == typeof(UInt64) )
			{
				PushULong( (UInt64) aObject );
			}
			else if( typeof(T) == typeof(Double) )
			{
				PushDouble( (Double) aObject );
			}
			else if( typeof(T) == typeof(string) )
			{
				PushString( (string) aObject );
			}
		}
		catch
		{
			D.log( "Com_Socket Push error : " + typeof(T) );
		}
	}
	
	/// <summary>
	/// Reads a primitive or string value. For other types, use the overload that supplies the
	/// object to fill.
	/// </summary>
	public T Get<T>( ref TByteArray buf )
	{
		return (T)GetData<T>( null, ref buf );
	}
	public T Get<T>( T aObject, ref TByteArray buf )
	{
		return (T)GetData<T>( aObject, ref buf );
	}
	/// <summary>
	/// Picks a reader by typeof(T) and returns the value boxed. For any other type it decodes into
	/// aObject through GetStrToTypeData and returns that object. Exceptions are logged, and aObject
	/// is returned as it is.
	/// </summary>
	private object GetData<T>( object aObject, ref TByteArray buf )
	{
		try
		{
			if( typeof(T) == typeof(bool) )
			{
				// Reads one byte, and only 1 counts as true, matching DecodeField.
				return ( GetBufToByte(ref buf) == 1 );
			}
			else if( typeof(T) == typeof(byte) )
			{
				return GetBufToByte( ref buf );
			}
			else if( typeof(T) == typeof(sbyte) )
			{
				return GetBufToSByte( ref buf );
			}			
			else if( typeof(T) == typeof(UInt16) )
			{
				return GetBufToWord( ref buf );
			}
			else if( typeof(T) == typeof(Int16) )
			{
				return GetBufToShort( ref buf );
			}	
			else if( typeof(T) == typeof(UInt32) )
			{
				return GetBufToDWord( ref buf );
			}
			else if( typeof(T) == typeof(Int32) )
			{
				return GetBufToInt( ref buf );
			}
			else if( typeof(T) == typeof(Single) )
			{
				return GetBufToFloat( ref buf );
			}			
			else if( typeof(T) == typeof(UInt64) )
			{				
				return GetBufToULong( ref buf );
			}
			else if( typeof(T) == typeof(Double) )
			{
				return GetBufToDouble( ref buf );
			}			
			else if( typeof(T) == typeof(string) )
			{
				string str = GetBufToStr( ref buf );
				
				return str;
			}
			else
			{
				GetStrToTypeData( ref aObject, ref buf );
				return aObject;
			}
		}
		catch
		{
			D.log( "Com_Socket GetData error : " + typeof(T) );
			return aObject;
		}
	}

	/// <summary>
	/// Returns false when there is no socket. Otherwise it returns the socket's own Connected
	/// value, which reflects its most recent operation.
	/// </summary>
	public bool Connected
	{
		get
		{
			if( mSocket == null )
			{
				return false;
			}
			return mSocket.Connected;
		}
	}

	public bool Connecting
	{
		get { return mIsConnecting; }
	}

	/// <summary>
	/// Holds the code from the most recent failure. This class never sets it back to 0, so a code
	/// stays until a caller overwrites it.
	/// </summary>
	public int ConnectError
	{
		get { return mConnectError; }
		set { mConnectError = value; }
	}

	public string ConnectIp
	{
		get { return mConnectIP; }
	}

}
