using System;
using System.Collections.Generic;

internal static class TextTemplate
{
	internal static string pu(string text, int value, string token) { throw new NotImplementedException("FILL"); }
	internal static string pu(string text, Dictionary<string, object> values, string token, string key) { throw new NotImplementedException("FILL"); }
	internal static string pu(string text, Dictionary<string, object> values, string token, string[] keys) { throw new NotImplementedException("FILL"); }
}
