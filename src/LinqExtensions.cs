/*
 * Splits a sequence into runs of neighbouring items, starting a new run whenever the predicate
 * rejects an item paired with the one just before it.
 */
using System.Collections.Generic;

public static class LinqExtensions
{
    public static IEnumerable<IEnumerable<T>> GroupAdjacentBy<T>(this IEnumerable<T> source,
                                                                 System.Func<T, T, bool> predicate)
    {
        using (var e = source.GetEnumerator())
        {
            // An empty source yields no groups, not one empty group.
            if (e.MoveNext())
            {
                var list = new List<T> { e.Current };
                var pred = e.Current;
                while (e.MoveNext())
                {
                    if (predicate(pred, e.Current))
                    {
                        list.Add(e.Current);
                    }
                    else
                    {
                        yield return list;
                        // A fresh list is needed because the yielded one is still held by the
                        // caller.
                        list = new List<T> { e.Current };
                    }
                    // Each item is compared with its predecessor, not the run's first item; with
                    // (a,b)=>b-a==1, the sequence 1,2,3,7 gives {1,2,3} and {7}.
                    pred = e.Current;
                }
                yield return list;
            }
        }
    }


}
