using System;

internal sealed class ErrorSink
{
	internal ErrorSink(ErrorMessageBuilder message) { throw new NotImplementedException("FILL"); }
	internal string qf() { throw new NotImplementedException("FILL"); }
	internal string qg() { throw new NotImplementedException("FILL"); }
}
