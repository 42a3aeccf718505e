/// <summary>
/// Holds the error found while a row's product was resolved, until the row is written.
/// </summary>
internal sealed class ErrorSink
{
	private readonly ErrorMessageBuilder message;

	internal ErrorSink(ErrorMessageBuilder message)
	{
		this.message = message;
	}

	internal string qf()
	{
		return message.GetDetail();
	}

	internal string qg()
	{
		return message.GetHint();
	}
}
