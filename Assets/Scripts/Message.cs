/*
 * Builds outgoing packets and reads incoming ones in a single wire layout: a 4-byte total length,
 * a 4-byte protocol (major + minor), the body, and for outgoing packets one trailing counter byte.
 * Senders create Message(major, minor), Push each field, and then call PushEnd, which
 * ClientSocket.SendMessage does. Receivers get Message(length, buffer) from ClientSocket and read
 * fields in order with Pop, starting after the 8-byte header.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class Message
{
	public delegate void EventHandler (Message message);
	public byte[] message;
	private int _major;
	private int _minor;
	private int _protocol;
	private List<byte> _messageList = new List<byte> ();
	/// <summary>
	/// The read offset for Pop; it starts just past the length and protocol header.
	/// </summary>
	private int _pop = 8;

	public Message ()
	{
		
	}

	/// <summary>
	/// The receive buffer holds only the body, so the length prefix is written back in front of it
	/// to rebuild the full packet.
	/// </summary>
	public Message (int length, byte[] buffer)
	{
		this.message = new byte[length];
		Array.Copy (BinaryDigit.GetBytes (length), this.message, 4);
		Array.Copy (buffer, 0, this.message, 4, Math.Min (length - 4, buffer.Length));
	}

	public Message (int major, int minor)
	{
		this.major = major;
		this.minor = minor;
	}

	public int major {
		get {
			return this._major;
		}
		set {
			this._major = value;
		}
	}

	public int minor {
		get {
			return this._minor;
		}
		set {
			this._minor = value;
		}
	}

	public int protocol {
		get {
			// Once packet bytes exist, the protocol is read from bytes 4 to 7 and the major/minor
			// fields are ignored.
			if (this.message != null && this.message.Length >= 8) {
				BinaryDigit.GetValue (ref this._protocol, this.message, 4);
			} else {
				this._protocol = this.major + this.minor;
			}
			
			return this._protocol;
		}
		set {
			this._protocol = value;

			if (this.message != null && this.message.Length >= 8) {
				Array.Copy (BinaryDigit.GetBytes (this._protocol), 0, this.message, 4, 4);
			}
		}
	}

	public Message Push (object obj)
	{
		if (obj is string) {
			// Strings are written as UTF-8 with a terminating zero byte, which Pop uses to find
			// their end.
			this._messageList.AddRange (Encoding.UTF8.GetBytes ((string)obj + '\0'));
			Singleton<ClientSocket>.instance.NickName = Encoding.Default.GetBytes ((string)obj + '\0');
		} else {
			this._messageList.AddRange (BinaryDigit.GetBytes (obj));
		}

		return this;
	}
	
	public Message PushEnd (bool tcp = true)
	{
		// The 9 covers 4 length bytes, 4 protocol bytes and 1 trailing byte; a 6-byte body gives a
		// 15-byte packet.
		int totalLength = this._messageList.Count + 9; // 总长度 = 包长度 + 包协议 + 包体 + 包尾字段
		this.message = new byte[totalLength];
		Array.Copy (BinaryDigit.GetBytes (totalLength), this.message, 4); // 加上包长度
		Array.Copy (BinaryDigit.GetBytes (this.major + this.minor),  0, this.message, 4, 4);
		Array.Copy (this._messageList.ToArray (), 0, this.message, 8, this._messageList.Count);
		// The counter is post-incremented and cast to byte, so it wraps at 256; it is 0 when tcp
		// is false.
		this.message [totalLength - 1] = (byte)(tcp ? UserMgr.getInstance.MsgCount++ : 0);
		Singleton<LogManager>.instance.DebugLog (this.major + this.minor + "send");

		return this;
	}
	
	public Message Pop<T> (ref T obj)
	{
		// obj is string is false for null, so a caller must pass a non-null string to get string
		// decoding.
		if (obj is string) {
			int length = Array.IndexOf<byte> (this.message, 0, this._pop) - this._pop;
			obj = (T)(object)Encoding.UTF8.GetString (this.message, this._pop, length);
			this._pop += length + 1;
		} else {
			// Advances by the byte count that GetValue returns for this type.
			this._pop += BinaryDigit.GetValue<T> (ref obj, this.message, this._pop);
		}
		
		return this;
	}

	/// <summary>
	/// Resets the pushed fields and the read offset, but keeps the built message bytes.
	/// </summary>
	public Message Clear() {
		this._messageList.Clear ();
		this._pop = 8;
		
		return this;
	}

}
