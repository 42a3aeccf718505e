using System;
using System.Collections.Generic;

internal sealed class RecentItemStore
{
	internal void MoveToFront(string key, ITextRenderer item) { throw new NotImplementedException("FILL"); }
	internal List<ITextRenderer> GetItems(string key) { throw new NotImplementedException("FILL"); }
	internal List<ITextRenderer> agt(string key) { throw new NotImplementedException("FILL"); }
	internal void agt(string key, ConductivityMaterial item) { throw new NotImplementedException("FILL"); }
}
