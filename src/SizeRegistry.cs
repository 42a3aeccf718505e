using System;
using System.Collections.Generic;
using MelteTia.Data;

internal static class SizeRegistry
{
	internal static List<ProductSelector> bsx(Product.SystemType? systemType) { throw new NotImplementedException("FILL"); }
	internal static List<ProductSelector> bsv(Product.SystemType? systemType) { throw new NotImplementedException("FILL"); }
	internal static List<ProductSelector> bsw(Product.SystemType? systemType) { throw new NotImplementedException("FILL"); }
}
