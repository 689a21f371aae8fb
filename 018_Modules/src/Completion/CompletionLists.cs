/*
 * Supplies fixed string sets drawn from StringTable: three public arrays filled once when the
 * class is first used, and three iterators that choose their output by comparing a clause or
 * dialect argument with StringTable values. The comparisons use string equality, so they are
 * ordinal and case-sensitive. An argument that matches none of the tested values falls through to
 * the last branch. The iterators share no state with each other or with the arrays, except that
 * ListSchemaKeywords reads BaseKeywords.
 */
using App.Strings;
using System.Collections.Generic;

namespace Completion;

internal static class CompletionLists
{
	/// <summary>
	/// Twenty entries built once during type initialization; the order of the StringTable calls
	/// here is the order in which the entries are enumerated.
	/// </summary>
	public static readonly string[] SqlKeywords = new string[20]
	{
		StringTable.Xo(),
		StringTable.XE(),
		StringTable.So(),
		StringTable.SO(),
		StringTable.Xw(),
		StringTable.xt(),
		StringTable.wR(),
		StringTable.wk(),
		StringTable.wu(),
		StringTable.xV(),
		StringTable.wW(),
		StringTable.wT(),
		StringTable.XP(),
		StringTable.XC(),
		StringTable.XW(),
		StringTable.wN(),
		StringTable.YH(),
		StringTable.XM(),
		StringTable.wQ(),
		StringTable.Xn()
	};

	/// <summary>
	/// LoadString679 and sD appear in both ClauseKeywords and JoinKeywords, in swapped positions,
	/// so those two arrays share two entries.
	/// </summary>
	public static readonly string[] ClauseKeywords = new string[2] { StringTable.LoadString679(), StringTable.sD() };

	public static readonly string[] JoinKeywords = new string[3] { StringTable.Yh(), StringTable.sD(), StringTable.LoadString679() };

	/// <summary>
	/// Private, so it is reached only through ListSchemaKeywords, which yields all fifteen entries
	/// before any clause-specific ones.
	/// </summary>
	private static readonly string[] BaseKeywords = new string[15]
	{
		StringTable.wL(),
		StringTable.XJ(),
		StringTable.Xh(),
		StringTable.Xc(),
		StringTable.XH(),
		StringTable.wn(),
		StringTable.YI(),
		StringTable.Yi(),
		StringTable.wX(),
		StringTable.wo(),
		StringTable.Xv(),
		StringTable.XQ(),
		StringTable.wV(),
		StringTable.wv(),
		StringTable.LoadString679()
	};

	/// <summary>
	/// Yields twelve strings, or thirteen when dialect equals GetString740's value; that extra
	/// string comes second, right after wU's. Because this is an iterator, the comparison and the
	/// array build run again on each enumeration, not when the method is called.
	/// </summary>
	public static IEnumerable<string> ListKeywords(string dialect)
	{
		yield return StringTable.wU();
		if(dialect == StringTable.GetString740())
		{
			yield return StringTable.XR();
		}
		var keywords = new string[11]
		{
			StringTable.wK(),
			StringTable.wo(),
			StringTable.Xv(),
			StringTable.XQ(),
			StringTable.wV(),
			StringTable.wv(),
			StringTable.wZ(),
			StringTable.wM(),
			StringTable.LoadString679(),
			StringTable.Xh(),
			StringTable.wX()
		};
		foreach(var keyword in keywords)
		{
			yield return keyword;
		}
	}

	/// <summary>
	/// Yields the fifteen BaseKeywords and then a clause-dependent tail. The clause is tested
	/// against each value in order and the first match decides. For example, a clause equal to xw's
	/// value gives seventeen strings in all, and an unmatched clause gives only the fifteen.
	/// </summary>
	public static IEnumerable<string> ListSchemaKeywords(string clause)
	{
		foreach(var keyword in BaseKeywords)
		{
			yield return keyword;
		}
		string[] followUps;
		if(clause == StringTable.xv())
		{
			followUps = new string[4]
			{
				StringTable.aaD(),
				StringTable.aad(),
				StringTable.Xb(),
				StringTable.Xs()
			};
		}
		else if(clause == StringTable.Xz())
		{
			followUps = new string[9]
			{
				StringTable.SP(),
				StringTable.Xf(),
				StringTable.aaa(),
				StringTable.aaB(),
				StringTable.aab(),
				StringTable.aaC(),
				StringTable.aac(),
				StringTable.aaD(),
				StringTable.aad()
			};
		}
		else if(clause == StringTable.xw())
		{
			followUps = new string[2]
			{
				StringTable.Xb(),
				StringTable.aad()
			};
		}
		else if(clause == StringTable.xW())
		{
			followUps = new string[2]
			{
				StringTable.aad(),
				StringTable.Xs()
			};
		}
		else if(clause == StringTable.xX())
		{
			followUps = new string[2]
			{
				StringTable.wm(),
				StringTable.wt()
			};
		}
		else if(clause == StringTable.xx())
		{
			followUps = new string[2]
			{
				StringTable.SP(),
				StringTable.wZ()
			};
		}
		else
		{
			// An empty tail lets the final loop run unchanged for unmatched clauses.
			followUps = new string[0];
		}
		foreach(var keyword in followUps)
		{
			yield return keyword;
		}
	}

	/// <summary>
	/// Branches on clause first and then, inside some branches, on dialect. For example, a clause
	/// equal to xn's value yields Xi and wM, plus xr only when dialect differs from GetString740's
	/// value: three strings for other dialects and two for that one. The xN and xJ branches instead
	/// add entries only when the dialect matches.
	/// </summary>
	public static IEnumerable<string> ListQualifiedKeywords(string clause, string dialect)
	{
		if(clause == StringTable.xN())
		{
			var keywords = new string[13]
			{
				StringTable.SP(),
				StringTable.Xf(),
				StringTable.aaa(),
				StringTable.aaB(),
				StringTable.aab(),
				StringTable.aaC(),
				StringTable.aac(),
				StringTable.aaD(),
				StringTable.aad(),
				StringTable.Xb(),
				StringTable.Xs(),
				StringTable.aaE(),
				StringTable.wM()
			};
			foreach(var keyword in keywords)
			{
				yield return keyword;
			}
			if(dialect == StringTable.GetString740())
			{
				yield return StringTable.aae();
				yield return StringTable.aaF();
			}
		}
		else if(clause == StringTable.xn())
		{
			yield return StringTable.Xi();
			yield return StringTable.wM();
			if(dialect != StringTable.GetString740())
			{
				yield return StringTable.xr();
			}
		}
		else if(clause == StringTable.se())
		{
			yield return StringTable.XP();
			yield return StringTable.wM();
		}
		else if(clause == StringTable.xJ())
		{
			yield return StringTable.Xu();
			yield return StringTable.Xo();
			if(dialect == StringTable.GetString740())
			{
				yield return StringTable.aaf();
			}
		}
		else if(clause == StringTable.sE())
		{
			yield return StringTable.Xe();
		}
		else
		{
			// Fallback for a clause matching none of the five tested values; it yields the same
			// four strings whatever the dialect.
			var keywords = new string[4]
			{
				StringTable.SP(),
				StringTable.xr(),
				StringTable.Xi(),
				StringTable.wM()
			};
			foreach(var keyword in keywords)
			{
				yield return keyword;
			}
		}
	}
}
