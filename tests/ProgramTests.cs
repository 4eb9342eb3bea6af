/*
 * Each test writes a sample linker map to disk, runs parsemap through its entry point with console
 * output captured, and compares the printed text. Only the three symbols under plain .text
 * sections are expected, in map order, as NASM equates or as C defines with -h.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public class ProgramTests
{
    /// <summary>
    /// The late symbol lies in a .text.late section, so expectations ending at bar show it is
    /// excluded.
    /// </summary>
    private const string map =
        ".text           0x00401000       0x40\r\n" +
        " *(.text)\r\n" +
        " .text          0x00401000       0x20 a.o\r\n" +
        "                0x00401000                _start\r\n" +
        "                0x00401010                foo\r\n" +
        " .text          0x00401020       0x10 b.o\r\n" +
        "                0x00401020                bar\r\n" +
        " *(.text.*)\r\n" +
        " .text.late     0x00401030       0x10 c.o\r\n" +
        "                0x00401030                late\r\n";

    // Runs parsemap through its own entry point and returns what it printed.
    private static string run(params string[] args)
    {
        File.WriteAllText("k.map", map);
        var output = new StringWriter();
        Console.SetOut(output);
        // Wrapping args in an object array passes it as Main's single string[] parameter.
        Assembly.Load("parsemap").EntryPoint.Invoke(null, new object[] { args });
        // Normalizing newlines keeps the expected strings platform independent.
        return output.ToString().Replace(Environment.NewLine, "\n");
    }

    [Fact]
    public void PrintsTextSymbolsAsNasmEquates()
    {
        var expected = "_start\t=\t0x00401000\nfoo\t=\t0x00401010\nbar\t=\t0x00401020\n";
        Assert.Equal(expected, run("k.map"));
        // LF-only line endings must yield identical output.
        File.WriteAllText("lf.map", map.Replace("\r\n", "\n"));
        Assert.Equal(expected, run("lf.map"));
    }

    [Fact]
    public void PrintsTextSymbolsAsCHeaderWithH()
    {
        Assert.Equal("#define\t_start\t0x00401000\n#define\tfoo\t0x00401010\n#define\tbar\t0x00401020\n", run("-h", "k.map"));
    }

    [Fact]
    public void PrintsUsageWithoutArguments()
    {
        Assert.Equal("Syntax: parsemap [-h] <map file>\n\n", run());
    }
}
