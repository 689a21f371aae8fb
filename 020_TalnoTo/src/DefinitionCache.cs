namespace TalnoTo.NavigatorModel;

using System;
using System.Collections.Generic;

/// <summary>Size-bounded LRU cache of object source texts, so that repeated code searches
/// (see CodeSearcher) do not read the same definitions again.</summary>
public sealed class DefinitionCache
{
	public DefinitionCache(long maxBytes)
	{
		MaxBytes = System.Math.Max(0L, maxBytes);
	}
	
	public long MaxBytes
	{
		get; 
		private set; 
	}
	
	public long Size
	{
		get
		{
			lock (sync)
			{
				return size;
			}
		}
	}
	
	public int Count
	{
		get
		{
			lock (sync)
			{
				return entries.Count;
			}
		}
	}
	
	public bool TryGet(string key, out string text)
	{
		lock (sync)
		{
			if (entries.TryGetValue(key, out var node))
			{
				order.Remove(node);
				order.AddLast(node);
				text = (node.Value.Text);
				return true;
			}
		}
		text = (null);
		return false;
	}
	
	public void Put(string key, string text)
	{
		long entrySize = (text == null ? 0L : text.Length * 2L) + 64L;
		
		// Single entry larger than whole cache -> do not cache (otherwise it would evict
		// the whole cache for nothing).
		if (entrySize > MaxBytes)
			return;
		
		lock (sync)
		{
			if (entries.TryGetValue(key, out var existing))
			{
				size -= existing.Value.Size;
				
				order.Remove(existing);
				entries.Remove(key);
			}
			
			var node = order.AddLast(new CacheEntry { Key = key, Text = text, Size = entrySize });
			entries[key] = node;
			size += entrySize;
			
			// Evict the least recently used entries until the cache fits again.
			while (size > MaxBytes && order.First != null)
			{
				var oldest = order.First.Value;
				order.RemoveFirst();
				entries.Remove(oldest.Key);
				size -= oldest.Size;
			}
		}
	}
	
	public void Clear()
	{
		lock (sync)
		{
			entries.Clear();
			order.Clear();
			size = 0L;
		}
	}

	private sealed class CacheEntry
	{
		public string Key;
		
		public string Text;
		
		public long Size;
	}

	private readonly object sync = new();
	
	private readonly Dictionary<string, LinkedListNode<CacheEntry>> entries = new(StringComparer.Ordinal);
	
	private readonly LinkedList<CacheEntry> order = new();
	
	private long size;
}
