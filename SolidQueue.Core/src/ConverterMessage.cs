using System;

namespace SolidQueue;

/// <summary>
/// Message used for returning a message from worker processor back to service
/// </summary>
public record ConverterMessage(string Message, ConverterMessageTypeE Type);
