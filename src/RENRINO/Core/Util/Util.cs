namespace RENRINO.Core.Util
{
    public static class Util
    {
        public static class Random
        {
            /// <summary>
            /// Returns one element picked at random; the array must not be empty.
            /// </summary>
            public static T Range<T>(T[] array)
            {
                return array[UnityEngine.Random.Range(0, array.Length)];
            }
        }
    }
}
