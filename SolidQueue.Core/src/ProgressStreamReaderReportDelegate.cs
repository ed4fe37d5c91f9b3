/*
 * Declares the callback signature for progress reports, taking a sender and event arguments.
 */
namespace SolidQueue;

public delegate void ProgressStreamReaderReportDelegate( object sender, ProgressStreamReaderEventArgs args );
