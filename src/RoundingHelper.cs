using System;

internal static class RoundingHelper
{
	internal static double MillimetersToFeet(int millimeters) { throw new NotImplementedException("FILL"); }
	internal static double ciq(double feet) { throw new NotImplementedException("FILL"); }
}
