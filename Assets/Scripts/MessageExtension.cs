/// <summary>
/// Message.Pop for callers that pop into locals with out.
/// </summary>
public static class MessageExtension
{
	public static Message Pop<T> (this Message message, out T obj)
	{
		obj = typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
		return message.Pop (ref obj);
	}
}
