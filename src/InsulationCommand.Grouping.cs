using System;
using System.Data;
using System.Linq;
using MelteTia;
using Description = MelteTia.Data.Description;
using ProductMaterial = MelteTia.Data.Material;

internal sealed partial class InsulationCommand {
	private sealed partial class SourceTableHolder {
		internal DataRow CreateGroupRow(IGrouping<CompositeKey13<object, object, object, object, object, object, object, object, object, object, object, object, object>, DataRow> group) { throw new NotImplementedException("FILL"); }
	}

	private sealed partial class CategoryTableHolder {
		internal DataRow CreateGroupRow<TKey>(IGrouping<TKey, DataRow> group) { throw new NotImplementedException("FILL"); }
	}

	private sealed partial class DefaultTableHolder {
		internal DataRow CreateGroupRow(IGrouping<SingleKey<object>, DataRow> group) { throw new NotImplementedException("FILL"); }
	}

	private sealed partial class FallbackTableHolder {
		internal DataRow CreateGroupRow(IGrouping<SingleKey<object>, DataRow> group) { throw new NotImplementedException("FILL"); }
	}

	private sealed partial class DelegateCache {
		internal CompositeKey13<object, object, object, object, object, object, object, object, object, object, object, object, object> SelectComplexRowKey(DataRow row) { throw new NotImplementedException("FILL"); }
		internal CompositeKey5<object, object, object, object, string> SelectPipeRowKey(DataRow row) { throw new NotImplementedException("FILL"); }
		internal CompositeKey4<object, object, object, object> SelectDuctRowKey(DataRow row) { throw new NotImplementedException("FILL"); }
		internal bool IsFittingRow(DataRow row) { throw new NotImplementedException("FILL"); }
		internal SingleKey<object> SelectFittingKey(DataRow row) { throw new NotImplementedException("FILL"); }
		internal SingleKey<object> SelectAccessoryKey(DataRow row) { throw new NotImplementedException("FILL"); }
		internal string SelectRegionName(RegionConfiguration configuration) { throw new NotImplementedException("FILL"); }
		internal string SelectMaterialName(ProductMaterial material) { throw new NotImplementedException("FILL"); }
		internal string SelectMaterialColorKey(ProductMaterial material) { throw new NotImplementedException("FILL"); }
		internal bool IsPreferredDescription(Description description) { throw new NotImplementedException("FILL"); }
		internal string SelectDescriptionKey(Description description) { throw new NotImplementedException("FILL"); }
		internal bool IsFallbackDescription(Description description) { throw new NotImplementedException("FILL"); }
		internal string SelectFallbackDescriptionKey(Description description) { throw new NotImplementedException("FILL"); }
	}
}
