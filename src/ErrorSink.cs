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

	internal string GetDetail()
	{
		return message.GetDetail();
	}

	internal string GetHint()
	{
		return message.GetHint();
	}
}
