// Stands in for the ObservableDictionary that BestHTTP bundles: a dictionary that reports its changes.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace PlatformSupport.Collections.ObjectModel
{
	public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
	{
		private readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

		public event NotifyCollectionChangedEventHandler CollectionChanged;
		public event PropertyChangedEventHandler PropertyChanged;

		public ICollection<TKey> Keys
		{
			get { return dictionary.Keys; }
		}

		public ICollection<TValue> Values
		{
			get { return dictionary.Values; }
		}

		public int Count
		{
			get { return dictionary.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public TValue this[TKey key]
		{
			get { return dictionary[key]; }
			set
			{
				TValue old;
				if (dictionary.TryGetValue(key, out old))
				{
					dictionary[key] = value;
					Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old)), false);
				}
				else
				{
					Add(key, value);
				}
			}
		}

		public void Add(TKey key, TValue value)
		{
			dictionary.Add(key, value);
			Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)), true);
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public bool Remove(TKey key)
		{
			TValue value;
			if (!dictionary.TryGetValue(key, out value))
			{
				return false;
			}
			dictionary.Remove(key);
			Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)), true);
			return true;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return Contains(item) && Remove(item.Key);
		}

		public void Clear()
		{
			dictionary.Clear();
			Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), true);
		}

		public bool ContainsKey(TKey key)
		{
			return dictionary.ContainsKey(key);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return dictionary.TryGetValue(key, out value);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private void Changed(NotifyCollectionChangedEventArgs args, bool countChanged)
		{
			CollectionChanged?.Invoke(this, args);
			if (PropertyChanged != null)
			{
				if (countChanged)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Count"));
				}
				PropertyChanged(this, new PropertyChangedEventArgs("Item[]"));
				PropertyChanged(this, new PropertyChangedEventArgs("Keys"));
				PropertyChanged(this, new PropertyChangedEventArgs("Values"));
			}
		}
	}
}
