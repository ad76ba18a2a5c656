/*
 * A one-to-one map kept as two dictionaries, one for each direction, so either side can look up
 * the other. Add keeps the two mirrored, and nothing here removes entries.
 */
namespace Welvidor.IRTParams
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class BiDirectionalDictionary<TFirst, TSecond>
    {
        private readonly Dictionary<TFirst, TSecond> secondByFirst = new Dictionary<TFirst, TSecond>();
        private readonly Dictionary<TSecond, TFirst> firstBySecond = new Dictionary<TSecond, TFirst>();

        public void Add(TFirst first, TSecond second)
        {
            // Both checks run before either write, so a duplicate on one side throws while neither
            // dictionary has changed.
            if (secondByFirst.ContainsKey(first) || firstBySecond.ContainsKey(second))
            {
                throw new ArgumentException("Duplicate first or second value");
            }
            secondByFirst.Add(first, second);
            firstBySecond.Add(second, first);
        }

        public bool TryGetByFirst(TFirst first, out TSecond second)
        {
            return secondByFirst.TryGetValue(first, out second);
        }

        public bool TryGetBySecond(TSecond second, out TFirst first)
        {
            return firstBySecond.TryGetValue(second, out first);
        }
    }
}
