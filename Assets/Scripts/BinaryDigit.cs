/*
 * Encodes message fields to bytes and decodes them back. GetBytes picks the encoding from the
 * runtime type of the boxed value. GetValue reads one value of type T at an offset and returns how
 * many bytes it used, so a caller can step its index from field to field. Numbers use
 * BitConverter's byte order, and strings end in a single 0 byte.
 */
using System;
using System.Text;

/// <summary>
/// The wire encoding of message fields: integers and floats little-endian, strings UTF-8 ending in 0.
/// </summary>
public static class BinaryDigit
{
	public static byte[] GetBytes (object obj)
	{
		if (obj is int) {
			return BitConverter.GetBytes ((int)obj);
		} else if (obj is uint) {
			return BitConverter.GetBytes ((uint)obj);
		} else if (obj is short) {
			return BitConverter.GetBytes ((short)obj);
		} else if (obj is ushort) {
			return BitConverter.GetBytes ((ushort)obj);
		} else if (obj is long) {
			return BitConverter.GetBytes ((long)obj);
		} else if (obj is ulong) {
			return BitConverter.GetBytes ((ulong)obj);
		} else if (obj is float) {
			return BitConverter.GetBytes ((float)obj);
		} else if (obj is double) {
			return BitConverter.GetBytes ((double)obj);
		} else if (obj is byte) {
			return new byte[] { (byte)obj };
		} else if (obj is sbyte) {
			// The cast keeps the bit pattern, so -1 is written as 255.
			return new byte[] { (byte)(sbyte)obj };
		} else if (obj is bool) {
			return new byte[] { (byte)((bool)obj ? 1 : 0) };
		} else if (obj is string) {
			// The appended '\0' becomes one 0 byte, so "ab" yields 3 bytes, and that terminator is
			// what GetValue<string> looks for.
			return Encoding.UTF8.GetBytes ((string)obj + '\0');
		} else if (obj is byte[]) {
			// Raw bytes go out unchanged, with no length or terminator, so the reader must already
			// know their size.
			return (byte[])obj;
		}
		// Null and every type not listed above, such as char or decimal, are rejected here.
		throw new ArgumentException ("Unsupported field type: " + (obj == null ? "null" : obj.GetType ().Name));
	}

	/// <summary>
	/// Reads a T at index into obj and answers the number of bytes read.
	/// </summary>
	public static int GetValue<T> (ref T obj, byte[] buffer, int index)
	{
		object value;
		int length;
		Type type = typeof(T);
		if (type == typeof(int)) {
			value = BitConverter.ToInt32 (buffer, index);
			length = 4;
		} else if (type == typeof(uint)) {
			value = BitConverter.ToUInt32 (buffer, index);
			length = 4;
		} else if (type == typeof(short)) {
			value = BitConverter.ToInt16 (buffer, index);
			length = 2;
		} else if (type == typeof(ushort)) {
			value = BitConverter.ToUInt16 (buffer, index);
			length = 2;
		} else if (type == typeof(long)) {
			value = BitConverter.ToInt64 (buffer, index);
			length = 8;
		} else if (type == typeof(ulong)) {
			value = BitConverter.ToUInt64 (buffer, index);
			length = 8;
		} else if (type == typeof(float)) {
			value = BitConverter.ToSingle (buffer, index);
			length = 4;
		} else if (type == typeof(double)) {
			value = BitConverter.ToDouble (buffer, index);
			length = 8;
		} else if (type == typeof(byte)) {
			value = buffer [index];
			length = 1;
		} else if (type == typeof(sbyte)) {
			value = (sbyte)buffer [index];
			length = 1;
		} else if (type == typeof(bool)) {
			value = buffer [index] != 0;
			length = 1;
		} else if (type == typeof(string)) {
			// Searches from index onward for the first 0 byte; a string with no terminator throws
			// below.
			int end = Array.IndexOf<byte> (buffer, 0, index);
			if (end < 0) {
				throw new ArgumentException ("String without its terminating 0 at " + index);
			}
			value = Encoding.UTF8.GetString (buffer, index, end - index);
			// The count includes the terminator: "ab" at index 5 ends at 7, which gives 3, so the
			// next field starts at 8.
			length = end - index + 1;
		} else {
			throw new ArgumentException ("Unsupported field type: " + type.Name);
		}
		obj = (T)value;
		return length;
	}

	/// <summary>
	/// Reads one value when the caller does not need the byte count.
	/// </summary>
	public static T GetValue<T> (byte[] buffer, int index)
	{
		T obj = default(T);
		GetValue<T> (ref obj, buffer, index);
		return obj;
	}
}
