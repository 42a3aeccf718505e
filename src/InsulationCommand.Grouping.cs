/*
 * Turns grouped DataRows into summary rows for several schedule tables. SourceTableHolder
 * collapses equal rows into one row carrying their count. The other holders build one row per key,
 * summing quantity, length, count, pieces or area. DelegateCache supplies the key and value
 * selectors. Each value selector is wrapped in a delegate only once, on first use, and stored in a
 * static field for later Sum calls. Column names are looked up through StringTable.Get.
 */
using System;
using System.Data;
using System.Linq;
using MelteTia;
using Description = MelteTia.Data.Description;
using ProductMaterial = MelteTia.Data.Material;

internal sealed partial class InsulationCommand {
	private sealed partial class SourceTableHolder {
		// Rows equal in all thirteen key columns become one row; the factor counts them, and
		// EnsureParameterFactor later multiplies the quantities by it.
		internal DataRow CreateGroupRow(IGrouping<CompositeKey13<object, object, object, object, object, object, object, object, object, object, object, object, object>, DataRow> group) {
			// NewRow gives a detached row with the table's schema; the caller must add it to the
			// table.
			DataRow row = SourceTable.NewRow();
			// All key columns are equal within the group, but every other column is taken from the
			// group's first row only.
			row.ItemArray = group.First().ItemArray;
			// The count overwrites the copied factor value. Three equal rows give 3.
			row[StringTable.Get(-1999506491)] = group.Count();
			return row;
		}
	}

	private sealed partial class CategoryTableHolder {
		// One schedule row per category, product, thickness and nominal size (and, for pipes, part
		// type): quantity in square metres, length in metres and the number of elements.
		internal DataRow CreateGroupRow<TKey>(IGrouping<TKey, DataRow> group) {
			// The key is used by index, so positions 0 to 3 follow the selector's field order in
			// SelectPipeRowKey or SelectDuctRowKey.
			CompositeKey key = group.Key as CompositeKey;
			DataRow row = CategoryTable.NewRow();
			row[StringTable.Get(-1999506537)] = key[0];
			row[StringTable.Get(-1999506532)] = key[1];
			row[StringTable.Get(-1999506510)] = key[2];
			row[StringTable.Get(-1999506523)] = key[3];
			row[StringTable.Get(-1999506553)] = group.Sum(DelegateCache.DiameterSelector ?? (DelegateCache.DiameterSelector = DelegateCache.Instance.SelectQuantity));
			// Lengths are summed as integers and then divided by 1000 to give metres. For example,
			// 1500 + 2500 = 4000 gives 4.0.
			row[StringTable.Get(-1999532346)] = group.Sum(DelegateCache.InsulationLengthSelector ?? (DelegateCache.InsulationLengthSelector = DelegateCache.Instance.SelectLength)) / 1000d;
			// Sums the factor column, which for collapsed source rows holds the count set in
			// SourceTableHolder. The result is therefore the number of original elements.
			row[StringTable.Get(-1999506545)] = group.Sum(DelegateCache.ThicknessSelector ?? (DelegateCache.ThicknessSelector = DelegateCache.Instance.SelectFactor));
			// Only pipe keys have a fifth, string part, so duct rows leave the part-type column
			// unset.
			if (group.Key is CompositeKey5<object, object, object, object, string>) {
				row[StringTable.Get(-1999503666)] = key[4];
			}
			return row;
		}
	}

	private sealed partial class DefaultTableHolder {
		// One row per product with the pieces (bands) of its rows.
		internal DataRow CreateGroupRow(IGrouping<SingleKey<object>, DataRow> group) {
			DataRow row = DefaultTable.NewRow();
			row[StringTable.Get(-1999506532)] = group.Key[0];
			row[StringTable.Get(-1999506545)] = group.Sum(DelegateCache.FittingLengthSelector ?? (DelegateCache.FittingLengthSelector = DelegateCache.Instance.SelectPieces));
			return row;
		}
	}

	private sealed partial class FallbackTableHolder {
		// One row per product with the insulated area of its rows.
		internal DataRow CreateGroupRow(IGrouping<SingleKey<object>, DataRow> group) {
			DataRow row = FallbackTable.NewRow();
			row[StringTable.Get(-1999506532)] = group.Key[0];
			row[StringTable.Get(-1999506553)] = group.Sum(DelegateCache.AccessoryDiameterSelector ?? (DelegateCache.AccessoryDiameterSelector = DelegateCache.Instance.SelectArea));
			return row;
		}
	}

	private sealed partial class DelegateCache {
		/// <summary>
		/// A difference in any one of these thirteen columns starts a separate group. The values
		/// are compared as boxed objects by the key type.
		/// </summary>
		internal CompositeKey13<object, object, object, object, object, object, object, object, object, object, object, object, object> SelectComplexRowKey(DataRow row) {
			return new CompositeKey13<object, object, object, object, object, object, object, object, object, object, object, object, object>(
				row[StringTable.Get(-1999535666)], row[StringTable.Get(-1999507968)], row[StringTable.Get(-1999535274)],
				row[StringTable.Get(-1999531445)], row[StringTable.Get(-1999536117)], row[StringTable.Get(-1999507849)],
				row[StringTable.Get(-1999531435)], row[StringTable.Get(-1999507371)], row[StringTable.Get(-1999536084)],
				row[StringTable.Get(-1999531333)], row[StringTable.Get(-1999536098)], row[StringTable.Get(-1999507344)],
				row[StringTable.Get(-1999505853)]);
		}

		internal CompositeKey5<object, object, object, object, string> SelectPipeRowKey(DataRow row) {
			// The fifth value goes through ToString, so DBNull becomes an empty string and those
			// rows group together.
			return new CompositeKey5<object, object, object, object, string>(row[StringTable.Get(-1999507968)], row[StringTable.Get(-1999507344)],
				row[StringTable.Get(-1999507453)], row[StringTable.Get(-1999507440)], row[StringTable.Get(-1999531333)].ToString());
		}

		internal CompositeKey4<object, object, object, object> SelectDuctRowKey(DataRow row) {
			return new CompositeKey4<object, object, object, object>(row[StringTable.Get(-1999507968)], row[StringTable.Get(-1999507344)],
				row[StringTable.Get(-1999507453)], row[StringTable.Get(-1999507440)]);
		}

		// Only rows with pieces go into the band rows.
		internal bool IsFittingRow(DataRow row) {
			// The cell is parsed from its text. A DBNull cell becomes "" and makes Convert.ToInt32
			// throw a FormatException.
			return Convert.ToInt32(row[StringTable.Get(-1999506471)].ToString()) != 0;
		}

		internal SingleKey<object> SelectFittingKey(DataRow row) {
			// Fitting and accessory rows both group by the same product column.
			return new SingleKey<object>(row[StringTable.Get(-1999507344)]);
		}

		internal SingleKey<object> SelectAccessoryKey(DataRow row) {
			return new SingleKey<object>(row[StringTable.Get(-1999507344)]);
		}

		internal double SelectQuantity(DataRow row) {
			return Convert.ToDouble(row[StringTable.Get(-1999506453)]);
		}

		internal double SelectArea(DataRow row) {
			return Convert.ToDouble(row[StringTable.Get(-1999507398)]);
		}

		internal int SelectLength(DataRow row) {
			// Integer length, later summed and divided by 1000 in CategoryTableHolder.
			return Convert.ToInt32(row[StringTable.Get(-1999507371)]);
		}

		internal int SelectFactor(DataRow row) {
			// Reads the count written by SourceTableHolder.CreateGroupRow.
			return Convert.ToInt32(row[StringTable.Get(-1999506491)]);
		}

		internal int SelectPieces(DataRow row) {
			return Convert.ToInt32(row[StringTable.Get(-1999506471)]);
		}

		internal string SelectRegionName(RegionConfiguration configuration) {
			return configuration.Name;
		}

		internal string SelectMaterialName(ProductMaterial material) {
			return material.MaterialName;
		}

		internal string SelectMaterialColorKey(ProductMaterial material) {
			// Colour entries are keyed by the material name, the same value SelectMaterialName
			// returns.
			return material.MaterialName;
		}

		// Descriptions in the current group's language are preferred; the fixed fallback language
		// is used when there are none.
		internal bool IsPreferredDescription(Description description) {
			// The group name is fetched on every call, so a change takes effect for the next
			// description checked.
			return description.Language == AppState.GetGroupName();
		}

		internal string SelectDescriptionKey(Description description) {
			return description.FieldName;
		}

		internal bool IsFallbackDescription(Description description) {
			return description.Language == StringTable.Get(-1999506439);
		}

		/// <summary>
		/// Keys the same field as SelectDescriptionKey, so preferred and fallback descriptions line
		/// up by field name.
		/// </summary>
		internal string SelectFallbackDescriptionKey(Description description) {
			return description.FieldName;
		}
	}
}
