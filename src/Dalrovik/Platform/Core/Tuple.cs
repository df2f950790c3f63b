namespace Dalrovik.Platform.Core
{
    /// <summary>
    /// A box with settable items, which native callbacks fill through a GCHandle.
    /// </summary>
    public class Tuple<T1>
    {
        public T1 Item1 { get; set; }
    }

    public class Tuple<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    public static class Tuple
    {
        public static Tuple<T1> Create<T1>(T1 item1)
        {
            return new Tuple<T1> { Item1 = item1 };
        }

        public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
        {
            return new Tuple<T1, T2> { Item1 = item1, Item2 = item2 };
        }
    }

    public struct Optional<T>
    {
    }
}
