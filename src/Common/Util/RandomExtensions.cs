/*
 * Adds coin-flip and normal-distribution draws to Random, and defines a weighted picker built on
 * Vose's alias method. The picker keeps a list of (weight, value) pairs. Every mutating call
 * except Add with recalculate false rebuilds two parallel arrays: an acceptance probability and an
 * alias index for each column. Next then picks a column uniformly and decides between that
 * column's own value and its alias.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using RandomGenerators;
using X2CharacterCreator;

namespace Common.Util
{
    public static class RandomExtensions
    {
        public static bool NextBool(this Random r)
        {
            // True for roughly half of draws, since NextDouble gives values in [0,1) and only the
            // upper half [0.5,1) maps to true.
            return r.NextDouble() >= 0.5;
        }

        public static double NextGaussian(this Random rng, double mean = 0.5, double standardDeviation = 0.25)
        {
            var u1 = rng.NextDouble(); //these are uniform(0,1) random doubles
            var u2 = rng.NextDouble();
            // Box-Muller transform: two uniform draws become one standard normal value, and the
            // second value the transform could give is not computed.
            var randStdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) *
                                Math.Sin(2.0 * Math.PI * u2); //random normal(0,1)
            // The result is not clamped, so with the defaults (mean 0.5, deviation 0.25) roughly
            // one draw in twenty falls outside [0,1].
            var randNormal = mean + standardDeviation * randStdNormal; //random normal(mean,stdDev^2)
            return randNormal;
        }
    }

    /// <summary>
    /// Creates a random number generator.
    /// </summary>
    /// <typeparam name="T">The thing the random number generator will produce.</typeparam>
    public class OddmentTable<T> : IEnumerable<Tuple<float, T>>
    {
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<Tuple<float, T>> GetEnumerator()
        {
            return _options.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// List of options that the hat holds.
        /// </summary>
        List<Tuple<float, T>> _options;

        /// <summary>
        /// Used by the Vose alias method.
        /// </summary>
        int[] _alias;

        /// <summary>
        /// Used by the Vose alias method
        /// </summary>
        float[] _probability;

        public OddmentTable()
        {
            if (_options == null)
                _options = new List<Tuple<float, T>>();
            // For the empty list this builds zero-length probability and alias arrays.
            Recalculate(_options);
        }

        public OddmentTable(List<Tuple<float, T>> options)
        {
            // The list passed in is kept, not copied, so a caller editing it later changes this
            // table's options without refreshing the arrays until Recalculate runs.
            Recalculate(options);
        }

        public OddmentTable(Tuple<float, T> option)
        {
            Recalculate(new List<Tuple<float, T>> {option});
        }

        /// <summary>
        /// Recreates the weights for when the inital input is changed.
        /// </summary>
        public void Recalculate()
        {
            Recalculate(_options);
        }

        public void Recalculate(List<Tuple<float, T>> allOptions)
        {
            float totalWeight = 0;
            foreach (var option in allOptions)
                totalWeight += option.Item1;

            _options = allOptions;

            this._probability = new float[this._options.Count];
            this._alias = new int[this._options.Count];

            var average = 1f / this._options.Count;
            var normalizedWeights = new List<float>();

            var smalls = new List<int>();
            var bigs = new List<int>();

            foreach (var option in allOptions)
            {
                // With min 0 this is weight divided by total weight; a total of 0 makes Normalize
                // return 1 for every option.
                var normalized = option.Item1.Normalize(0, totalWeight);
                normalizedWeights.Add(normalized);
            }

            for (var i = 0; i < normalizedWeights.Count; i++)
            {
                if (normalizedWeights[i] >= average)
                    bigs.Add(i);
                else
                    smalls.Add(i);
            }

            while (smalls.Count != 0 && bigs.Count != 0)
            {
                var small = smalls.Pop();
                var big = bigs.Pop();

                // A small column keeps its own weight scaled so that a full column is 1, and it
                // borrows the rest from big. Example: weights 10 and 30 normalize to 0.25 and 0.75
                // with average 0.5, so column 0 gets probability 0.5 and alias 1.
                this._probability[small] = normalizedWeights[small] * this._options.Count;
                this._alias[small] = big;

                // Big gives up average minus small to fill the small column. In the example 0.75 +
                // 0.25 - 0.5 leaves 0.5, which still counts as big and later gets probability 1,
                // so option 1 wins half of column 0 plus all of column 1, which is 0.75.
                normalizedWeights[big] = normalizedWeights[big] + normalizedWeights[small] - average;
                if (normalizedWeights[big] >= (1.0 / this._options.Count))
                    bigs.Add(big);
                else
                    smalls.Add(big);
            }

            // Any index left in either list holds about a full column, so it gets probability 1
            // and its alias entry is never read.
            while (bigs.Count != 0)
                _probability[bigs.Pop()] = 1;

            while (smalls.Count != 0)
                _probability[smalls.Pop()] = 1;
        }

        /// <summary>
        /// Gets the next random object based on the weightings in the collection.
        /// </summary>
        /// <returns>The next random object.</returns>
        public T Next()
        {
            // Uses the Vose alias method
            int column = X2CharacterCreator.Constants.GetRandom(_probability.Length);

            // Both draws come from the shared generator in Constants; a probability of 1 keeps the
            // column's own value whenever the double is below 1.
            return X2CharacterCreator.Constants.GetRandomDouble() < _probability[column]
                ? _options[column].Item2
                : _options[_alias[column]].Item2;
        }

        public void Add(Tuple<float, T> value)
        {
            _options.Add(value);
            Recalculate(_options);
        }

        public void Add(float chance, T value)
        {
            Add(chance, value, true);
        }

        /// <summary>
        /// Passing false defers the rebuild, which lets a batch of adds pay for one Recalculate()
        /// at the end. Until then Next uses the old arrays, whose length leaves the new options out
        /// of every draw.
        /// </summary>
        public void Add(float chance, T value, bool recalculate)
        {
            _options.Add(new Tuple<float, T>(chance, value));
            if (recalculate)
                Recalculate(_options);
        }

        public void AddAll(List<Tuple<float, T>> options)
        {
            _options.AddRange(options);
            Recalculate(_options);
        }

        public bool Contains(Tuple<float, T> value)
        {
            return _options.Contains(value);
        }

        public bool RemoveValue(Tuple<float, T> value)
        {
            // Recalculates even when the value was not found.
            var removed = _options.Remove(value);
            Recalculate(_options);
            return removed;
        }

        public Tuple<float, T> RemoveIndex(int index)
        {
            // An out-of-range index throws from the list indexer before anything changes.
            var value = _options[index];
            _options.RemoveAt(index);
            Recalculate(_options);
            return value;
        }

        public void Clear()
        {
            _options.Clear();
            Recalculate(_options);
        }

        public OddmentTable<T> Copy()
        {
            // Copies the list so later edits to the copy don't reach this table; the tuples and
            // values inside are shared.
            return new OddmentTable<T>(new List<Tuple<float, T>>(_options));
        }

        protected bool Equals(OddmentTable<T> other)
        {
            // Equals on arrays and lists compares references, so two tables are equal only when
            // they share the same list and arrays. Tables built separately with identical options
            // are not equal.
            return Equals(_alias, other._alias) && Equals(_probability, other._probability) &&
                   Equals(_options, other._options);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((OddmentTable<T>) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = _alias != null ? _alias.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (_probability != null ? _probability.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (_options != null ? _options.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
