namespace TalnoTo.NavigatorModel;

using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using TalnoTo.Models;

/// <summary>Search inside the source code of objects: definitions are read in parallel and the
/// matching lines of each object are passed to a callback. Filtering by name is done by
/// <see cref="SearchResults"/>, not here.</summary>
public static class CodeSearcher
{
	public static async Task<CodeSearchSummary> RunAsync(IReadOnlyList<DbObject> objects, TextMatcher matcher, System.Func<DbObject, CancellationToken, Task<string>> read, DefinitionCache cache, CodeSearchOptions options, System.Action<int, int> progress, System.Action<DbObject, List<CodeLineHit>> onHit, CancellationToken cancel)
	{
		CodeSearchSummary summary = new();
		summary.Total = (objects.Count);
		// With nothing to match or nothing to search, only Total is set and Cancelled stays false.
		if (matcher == null || matcher.IsEmpty || objects.Count == 0)
			return summary;
		
		options = options ?? new CodeSearchOptions();
		int timedOut = 0, matched = 0, searched = 0, tooLarge = 0, failed = 0, notAvailable = 0;
		int done = 0;
		object sync = new();
		
		// At most 16 definitions are read at once; a task is only started after the semaphore
		// was entered, so huge lists do not create thousands of pending tasks.
		int parallel = System.Math.Max(1, System.Math.Min(16, options.Parallel));
		
		using System.Threading.SemaphoreSlim throttle = new(parallel);
		
		List<Task> tasks = new();
		foreach (DbObject item in objects)
		{
			if (cancel.IsCancellationRequested)
				break;
			try
			{
				// A cancelled wait ends the loop; objects after it are never started or counted.
				await throttle.WaitAsync(cancel).ConfigureAwait(false);
			}
			catch (System.OperationCanceledException)
			{
				break;
			}
			DbObject obj = item;
			tasks.Add(Task.Run(
			async () =>
			{
				try
				{
					if (cancel.IsCancellationRequested)
						return;
					
					string key = SearchResults.KeyOf(obj);
					string? text;
					
					// A missing definition (null) is cached as well, so that it is not read again.
					if (!(cache != null && cache.TryGet(key, out text)))
					{
						try
						{
							text = await read(obj, cancel).ConfigureAwait(false);
						}
						catch (System.OperationCanceledException)
						{
							// A cancelled read is neither cached nor counted in done, so progress
							// then never reaches the total.
							return;
						}
						catch (System.Exception)
						{
							System.Threading.Interlocked.Increment(ref failed);
							System.Threading.Interlocked.Increment(ref done);
							ReportProgress(progress, sync, ref done, objects.Count);

							return;
						}
						
						// A null result is cached too, so the object is not read again.
						if (cache != null)
							cache.Put(key, text);
					}
					
					if (string.IsNullOrWhiteSpace(text))
						System.Threading.Interlocked.Increment(ref notAvailable);
					else if (text.Length > options.MaxDefinitionChars)
					{
						System.Threading.Interlocked.Increment(ref tooLarge);
					}
					else
					{
						try
						{
							var hits = CodeLines.Find(text, matcher, options.MaxLinesPerObject);
							System.Threading.Interlocked.Increment(ref searched);
							if (hits.Count > 0)
							{
								System.Threading.Interlocked.Increment(ref matched);
								// The callback runs under the same lock as progress, so it is
								// never called concurrently.
								lock (sync)
								{
									onHit(obj, hits);
								}
							}
						}
						catch (RegexMatchTimeoutException)
						{
							// The object is not fully checked; it is counted as a timeout so that
							// the note shows it.
							System.Threading.Interlocked.Increment(ref timedOut);
						}
					}
					
					System.Threading.Interlocked.Increment(ref done);
					ReportProgress(progress, sync, ref done, objects.Count);
				}
				finally
				{
					// Every path frees its slot, including early returns and exceptions.
					throttle.Release();
				}
			}));
		}
		
		// Failed tasks are ignored; the counters still report what was done.
		try
		{
			await Task.WhenAll(tasks).ConfigureAwait(false);
		}
		catch (System.Exception)
		{
		}

		// The counters are read only after all started tasks have ended.
		summary.Searched = (searched);
		summary.Matched = (matched);
		summary.NotAvailable = (notAvailable);
		summary.TooLarge = (tooLarge);
		summary.TimedOut = (timedOut);
		summary.Failed = (failed);
		// This reflects the token at the end, even if every object was already processed.
		summary.Cancelled = (cancel.IsCancellationRequested);
		
		return summary;
	}
	
	private static void ReportProgress(System.Action<int, int> progress, object sync, ref int done, int total, bool force = false)
	{
		if (progress == null)
			return;

		int current = System.Threading.Volatile.Read(ref done);
		// Reports every tenth completion and the final one. A multiple of ten can be skipped when
		// another task increments first.
		if (!(force || current == total || current % 10 == 0))
			return;

		lock (sync)
		{
			progress(current, total);
		}
	}
}
