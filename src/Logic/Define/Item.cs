/*
 * A value type pairing an item id with a count, built from single values, from an id-and-count
 * pair, or from an array of pairs.
 */
namespace Logic.Define
{
    public struct Item
    {
        public int Id { get; private set; }
        public int Count { get; private set; }

        /// <summary>
        /// Because Item is a struct, calling this on a copy changes only that copy; indexing an
        /// array element changes it in place. No checks stop the count from going negative.
        /// </summary>
        public void AddCount(int count)
        {
            Count += count;
        }

        public void ReduceCount(int count)
        {
            Count -= count;
        }

        public static Item Get(int id, int count)
        {
            return new Item { Id = id, Count = count };
        }

        public static Item Get(int[] idAndCount)
        {
            // Index 0 is the id and index 1 the count; {3, 5} gives Id 3 and Count 5. Extra
            // elements are ignored, and fewer than two throw.
            return new Item { Id = idAndCount[0], Count = idAndCount[1] };
        }

        public static Item[] Get(int[][] idAndCountArray)
        {
            Item[] items = new Item[idAndCountArray.Length];
            for (int i = 0; i < idAndCountArray.Length; i++)
            {
                var idAndCount = idAndCountArray[i];
                items[i] = Item.Get(idAndCount);
            }

            return items;
        }
    }
}
