/*
 * Tests Program by checking the tail of the array genMyArr builds, and by running Main on 1050
 * values with console output captured, expecting four labelled sums to agree.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void genMyArrCyclesThroughZeroTo999()
    {
        long[] values = Program.genMyArr(2500);

        Assert.Equal(2500, values.Length);
        // Index 1997 holds 998 and index 1999 wraps to 0, so the last 503 values run 998, 999,
        // then 0 to 500.
        Assert.Equal(
            new long[] { 998, 999 }.Concat(Enumerable.Range(0, 501).Select(v => (long)v)),
            values.Skip(1997));
    }

    [Fact]
    public void mainPrintsTheSameSumFourWays()
    {
        // With 1050 values part 99 of the parallel sum takes indices 990 to 1049; dropping them
        // would leave the sum 22100 short.
        TextWriter original = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Program.Main(new[] { "1050" });
        }
        finally
        {
            // Restoring in finally means a throwing Main cannot leave later tests writing into
            // this buffer.
            Console.SetOut(original);
        }

        string text = output.ToString();
        Assert.Contains("Result (imp, seq) 166189100", text);
        Assert.Contains("Result (imp, par) 166189100", text);
        Assert.Contains("Result (par) 166189100", text);
        Assert.Contains("Result (streams) 166189100", text);
    }
}
