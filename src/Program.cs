/*
 * Times four ways of summing the squares of the even values in one generated array, printing each
 * result and its elapsed milliseconds. Main runs them in a fixed order. Each timing method builds
 * its own array with genMyArr before starting its stopwatch, so generation is not timed. The four
 * ways are a plain loop, a Parallel.For over fixed slices with one partial sum per slice, PLINQ,
 * and a chain of F# closures that push values through a filter, a squaring step and an
 * accumulating sink.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

public static class Program
{
    public static void Main(string[] args)
    {
        // Defaults to 10,000,000 elements; a non-numeric argument makes long.Parse throw.
        long n = args.Length > 0 ? long.Parse(args[0]) : 10000000;
        Console.Out.WriteLine("Time (imp, seq) {0} ms", getTimeImpSeq(n));
        Console.Out.WriteLine("Time (imp, par) {0} ms", getTimeImpPar(n));
        Console.Out.WriteLine("Time (par) {0} ms", getTimePar(n));
        Console.Out.WriteLine("Time (streams) {0} ms", getTimeStream(n));
    }

    public static long[] genMyArr(long n)
    {
        var values = new List<long>();
        for (long i = 1; i <= n; i++)
        {
            // Values cycle 1..999 then 0, so n = 1001 ends with 1000 % 1000 = 0 and 1001 % 1000 =
            // 1.
            values.Add(i % 1000);
        }
        return values.ToArray();
    }

    public static long getTimeImpSeq(long n)
    {
        long[] myseq = genMyArr(n);
        var stopwatch = new Stopwatch();
        stopwatch.Start();
        long x = 0;
        foreach (long i in myseq)
        {
            if (i % 2 == 0)
            {
                x += i * i;
            }
        }
        stopwatch.Stop();
        Console.Out.WriteLine("Result (imp, seq) {0}", x);
        return stopwatch.ElapsedMilliseconds;
    }

    public static void sumPart(int nparts, long[] arr, long[] sum, int i)
    {
        // Every slice is arr.Length / nparts long; for length 1005 and 100 parts, slice 99 starts
        // at 990.
        var start = i * (arr.Length / nparts);

        var end = (i + 1) * (arr.Length / nparts);

        // The last slice absorbs the remainder, so slice 99 in that example ends at 1005 rather
        // than 1000.
        if (i == nparts - 1 || end > arr.Length) end = arr.Length;

        long s = 0;
        for (var j = start; j < end; j++)
        {
            long value = arr[j];
            if (value % 2 == 0)
            {
                s += value * value;
            }
        }

        // Each index writes only its own slot, so the parallel calls never share a write.
        sum[i] = s;
    }

    public static long getTimeImpPar(long n)
    {
        long[] myseq = genMyArr(n);
        var stopwatch = new Stopwatch();
        stopwatch.Start();

        // One slot per slice, so 100 slices.
        long[] sum = ArrayModule.Create(100, 0L);

        Parallel.For(
            0,
            sum.Length, 
            (i) => sumPart(sum.Length, myseq, sum, i)
        );
        // Parallel.For returns only after all iterations finish, so every slot is filled before
        // the sum.
        var x = sum.Sum();
        stopwatch.Stop();
        Console.Out.WriteLine("Result (imp, par) {0}", x);

        return stopwatch.ElapsedMilliseconds;
    }

    public static long getTimePar(long n)
    {
        ParallelQuery<long> myseq = genMyArr(n).AsParallel();
        
        var stopwatch = new Stopwatch();
        stopwatch.Start();
        var x = myseq.Where(v => v % 2 == 0).Select(v => { return v * v; }).Sum();
        stopwatch.Stop();
        Console.Out.WriteLine("Result (par) {0}", x);
        return stopwatch.ElapsedMilliseconds;
    }

    internal static void iter(long[] myseq, FSharpFunc<long, bool> iterf)
    {
        long i = 0;
        bool more = true;
        while (i < myseq.Length && more)
        {
            // The callback's result decides whether to continue; false stops the loop early.
            more = iterf.Invoke(myseq[i]);
            i++;
        }
    }

    public static long getTimeStream(long n)
    {
        long[] myseq = genMyArr(n);

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        FSharpRef<long> accRef = new FSharpRef<long>(0);
        Func<FSharpFunc<long, bool>, Unit> flter =
            (
                iterf =>
                {
                    // Odd values return true, so they are skipped without ending the iteration.
                    iter(myseq, FSharpFunc<long, bool>.FromConverter(value => (value % 2 == 0) ? iterf.Invoke(value) : true));
                    return null;
                }
            );
        Func<FSharpFunc<long, bool>, Unit> mappr =
            (
                iterf => flter(FSharpFunc<long, bool>.FromConverter(value =>
                {
                    return iterf.Invoke(value * value);
                }))
            );
        var sumr = FSharpFunc<long, bool>.FromConverter(y =>
            {
                accRef.contents = accRef.contents + y;
                return true;
            });

        // This one call drives the whole chain: iter feeds each element to flter, then to the
        // squaring step, then to sumr.
        mappr(sumr);

        var x = accRef.contents;
        stopwatch.Stop();
        Console.Out.WriteLine("Result (streams) {0}", x);
        return stopwatch.ElapsedMilliseconds;
    }
}
