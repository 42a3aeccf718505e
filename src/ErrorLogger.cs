using System.Diagnostics;

/// <summary>
/// Writes the add-in's errors and traces to the trace listeners of the host process.
/// </summary>
internal static class ErrorLogger
{
	internal static void Log(string message)
	{
		Trace.WriteLine(message);
	}

	internal static void WriteLine(string format, params object[] args)
	{
		Log(string.Format(format, args));
	}
}
