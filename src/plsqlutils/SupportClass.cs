using System;
using System.IO;

public class SupportClass
{
    /// <summary>
    /// Writes the exception, its message and stack trace, to the given writer.
    /// </summary>
    public static void WriteStackTrace(Exception throwable, TextWriter stream)
    {
        stream.WriteLine(throwable.ToString());
        stream.Flush();
    }
}
