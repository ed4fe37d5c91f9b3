using System;

namespace SolidQueue;

/// <inheritdoc cref="ISpecialVariablesNonModelData"/>
public class SpecialVariablesNonModelData : ISpecialVariablesNonModelData
{
    /// <inheritdoc cref="ISpecialVariablesNonModelData"/>
    public SpecialVariablesNonModelData(FileNameVariable file)
    {
        File = file;
        // Captured once, in local time. All date and time items in one name then agree, and unique
        // number attempts keep the same time.
        TimeStamp = DateTime.Now;
    }

    /// <inheritdoc/>
    public FileNameVariable File { get; }

    /// <inheritdoc/>
    public DateTime TimeStamp { get; }

    /// <summary>
    /// Gets the <see cref="SpecialVariablesNonModelData"/> component object from a given file
    /// </summary>
    public static SpecialVariablesNonModelData GetSpecialVariablesNonModelData(IFile file)
    {
        return new(new(file.FilePath));
    }
}
