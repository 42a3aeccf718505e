using System;
using MelteTia.Data;

/// <summary>
/// A dialog that edits a calculation method.
/// </summary>
internal interface IToggleable
{
	void SetEnabled2(bool enabled);
	void SetEnabled(ConductivityMaterial material);
	ConductivityMaterial GetResult();
}

internal static class ProductDialogFactory
{
	internal static IToggleable bpd(Product.SystemType systemType) { throw new NotImplementedException("FILL"); }
}
