/// <summary>
/// Conversions between the model's internal length unit (feet) and millimetres.
/// </summary>
internal static class RoundingHelper
{
	internal static double MillimetersToFeet(int millimeters)
	{
		return millimeters / 304.8;
	}

	internal static double FeetToMillimeters(double feet)
	{
		return feet * 304.8;
	}
}
