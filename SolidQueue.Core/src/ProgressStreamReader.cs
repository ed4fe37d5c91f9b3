using System;
using System.IO;
using System.Text;

namespace SolidQueue;

/// <summary>
/// A stream reader over a file that reports how much of the file has been read, each time the whole
/// percentage changes.
/// </summary>
public class ProgressStreamReader : StreamReader
{
    private int _lastReportedPercentage = -1;

    /// <summary>
    /// A byte order mark in the file takes precedence over the given encoding.
    /// </summary>
    public ProgressStreamReader(string filePath, Encoding encoding) : base(filePath, encoding, true)
    {
    }

    public event ProgressStreamReaderReportDelegate ProgressChanged;

    public override int Read(char[] buffer, int index, int count)
    {
        int read = base.Read(buffer, index, count);
        ReportProgress();
        return read;
    }

    public override int Read(Span<char> buffer)
    {
        int read = base.Read(buffer);
        ReportProgress();
        return read;
    }

    /// <summary>
    /// The position is that of the underlying file, which runs ahead of the characters handed out
    /// by up to one buffer.
    /// </summary>
    private void ReportProgress()
    {
        long length = BaseStream.Length;
        double percentage = length == 0 ? 100 : Math.Min(100, BaseStream.Position * 100.0 / length);

        if ((int)percentage != _lastReportedPercentage)
        {
            _lastReportedPercentage = (int)percentage;
            ProgressChanged?.Invoke(this, new ProgressStreamReaderEventArgs(percentage));
        }
    }
}

/// <summary>
/// How much of the stream has been read, as a percentage from 0 to 100.
/// </summary>
public class ProgressStreamReaderEventArgs : EventArgs
{
    public ProgressStreamReaderEventArgs(double percentage)
    {
        Percentage = percentage;
    }

    public double Percentage { get; }
}
