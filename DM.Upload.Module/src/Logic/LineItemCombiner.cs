using System.Collections.Generic;
using System.Linq;

namespace DM.Upload.Module.Logic
{
    internal static class LineItemCombiner
    {
        /// <summary>
        /// Merges rows by index. Null or empty updates return original untouched, even if it is
        /// null. Example: 2 original rows and 3 update rows give up to 3 rows.
        /// </summary>
        public static IList<IDictionary<string, object>> Merge(IList<IDictionary<string,object>> original, IList<IDictionary<string, object>> updates)
        {
            if (updates == null || updates.Count == 0)
            {
                return original;
            }

            if (original == null)
            {
                original = new List<IDictionary<string, object>>();
            }

            var result = new List<IDictionary<string, object>>();
            var count = System.Math.Max(original.Count, updates.Count);

            for (int i = 0; i < count; i++)
            {
                // Past the end of either list, the missing row is treated as empty.
                IDictionary<string, object> originalRow = original.ElementAtOrDefault(i) ?? new Dictionary<string, object>();
                IDictionary<string, object> updateRow = updates.ElementAtOrDefault(i) ?? new Dictionary<string, object>();

                var updatedRow = MergeRow(originalRow, updateRow);
                // A row emptied by null updates is dropped, so later rows shift up one position.
                if (updatedRow.Count > 0)
                {
                    result.Add(updatedRow);
                }
            }

            return result;
        }

        /// <summary>
        /// Changes the original row in place and returns it.
        /// </summary>
        private static IDictionary<string, object> MergeRow(IDictionary<string, object> original, IDictionary<string, object> update)
        {
            foreach (var p in update)
            {
                // A null value deletes the key instead of storing null.
                if (p.Value == null)
                {
                    original.Remove(p.Key);
                }
                else
                {
                    original[p.Key] = p.Value;
                }
            }
            return original;
        }
    }
}
