using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// A singleton that keeps records of TItem by key. A record's public fields, in declaration
/// order, are what a message (or a table row) holds; the field numbered indexerFieldID (from 1)
/// is its key. OnInformationHanlder sees each record first and may refuse it.
/// </summary>
public abstract class CollectionSingleton<TSelf, TItem, TKey> : Singleton<TSelf> where TSelf : new() where TItem : class, new()
{
	protected Dictionary<TKey, TItem> _informations = new Dictionary<TKey, TItem> ();

	static readonly FieldInfo[] fields = typeof(TItem).GetFields (BindingFlags.Public | BindingFlags.Instance);

	/// <summary>
	/// The record, or null when the key is unknown.
	/// </summary>
	public TItem this [TKey key] {
		get {
			TItem item;
			return _informations.TryGetValue (key, out item) ? item : null;
		}
	}

	protected abstract Int32 indexerFieldID { get; }

	protected virtual bool OnInformationHanlder (TItem information)
	{
		return true;
	}

	public virtual void Clear ()
	{
		_informations.Clear ();
	}

	/// <summary>
	/// Reads an Int32 count, then each record's fields by their types.
	/// </summary>
	public void ParseMessage (Message message)
	{
		Int32 count = 0;
		message.Pop (ref count);
		MethodInfo pop = typeof(Message).GetMethod ("Pop");
		for (Int32 i = 0; i != count; i++) {
			TItem item = new TItem ();
			foreach (FieldInfo field in fields) {
				object[] value = { field.GetValue (item) };
				pop.MakeGenericMethod (field.FieldType).Invoke (message, value);
				field.SetValue (item, value [0]);
			}
			Add (item);
		}
	}

	/// <summary>
	/// A table: a header line, then one record a line, its fields separated by ','.
	/// </summary>
	public string streamReader {
		set {
			string[] lines = value.Split ('\n');
			for (int i = 1; i < lines.Length; i++) {
				string[] row = lines [i].TrimEnd ('\r').Split (',');
				if (row.Length < fields.Length) {
					continue;
				}
				TItem item = new TItem ();
				for (int f = 0; f != fields.Length; f++) {
					fields [f].SetValue (item, Convert.ChangeType (row [f], fields [f].FieldType));
				}
				Add (item);
			}
		}
	}

	void Add (TItem item)
	{
		if (OnInformationHanlder (item)) {
			_informations [(TKey)fields [indexerFieldID - 1].GetValue (item)] = item;
		}
	}
}
