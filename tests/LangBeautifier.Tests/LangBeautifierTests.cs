/*
 * Invokes the beautifier's non-public static Main in-process with console output captured, then
 * checks how it rewrites a temp file of key=value lines and what it prints when the argument or
 * the file is missing.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public class LangBeautifierTests
{
    static string Run(params string[] args)
    {
        MethodInfo main = Assembly.Load("LangBeautifier").GetType("LangBeautifier.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { main.Invoke(null, new object[] { args }); }
        finally { Console.SetOut(old); }
        return output.ToString().Trim();
    }

    [Fact]
    public void AlignsKeysAndDropsKeylessLines()
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "a=1\nno key here\nabc = x=y\n");
        Assert.Equal("", Run(file));
        // Keys are padded to the longest key plus one space, so a gets three spaces and abc one.
        // Only the first = splits a line, so abc keeps x=y. The line without any = is dropped, and
        // the lines come back with CRLF endings.
        Assert.Equal("a   =1\r\nabc = x=y\r\n", File.ReadAllText(file));
    }

    [Fact]
    public void ReportsMissingArgumentAndFile()
    {
        Assert.Equal("Please select a file.", Run());
        Assert.Equal("File does not exist.", Run(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid() + ".lang")));
    }
}
