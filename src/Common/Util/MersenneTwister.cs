namespace RandomGenerators
{
    /// <summary>
    /// The MT19937 Mersenne Twister. Each method returns numbers in the same range as the
    /// System.Random method of the same name.
    /// </summary>
    public class MersenneTwister
    {
        private const int N = 624;
        private const int M = 397;
        private const uint MatrixA = 0x9908b0df;
        private const uint UpperMask = 0x80000000;
        private const uint LowerMask = 0x7fffffff;

        private readonly uint[] _state = new uint[N];
        private int _index = N;

        public MersenneTwister(int seed)
        {
            _state[0] = (uint)seed;
            for (var i = 1; i < N; i++)
                _state[i] = 1812433253u * (_state[i - 1] ^ (_state[i - 1] >> 30)) + (uint)i;
        }

        /// <summary>
        /// A number from 0 up to but not including int.MaxValue.
        /// </summary>
        public int Next()
        {
            return (int)(NextDouble() * int.MaxValue);
        }

        /// <summary>
        /// A number from 0 up to but not including max.
        /// </summary>
        public int Next(int max)
        {
            return (int)(NextDouble() * max);
        }

        /// <summary>
        /// A number from min up to but not including max.
        /// </summary>
        public int Next(int min, int max)
        {
            return (int)(min + (long)(NextDouble() * ((long)max - min)));
        }

        /// <summary>
        /// A number from 0.0 up to but not including 1.0, with 53 random bits.
        /// </summary>
        public double NextDouble()
        {
            double high = NextUInt() >> 5;
            double low = NextUInt() >> 6;
            return (high * 67108864.0 + low) / 9007199254740992.0;
        }

        private uint NextUInt()
        {
            if (_index >= N)
            {
                for (var i = 0; i < N; i++)
                {
                    var y = (_state[i] & UpperMask) | (_state[(i + 1) % N] & LowerMask);
                    _state[i] = _state[(i + M) % N] ^ (y >> 1) ^ ((y & 1) == 0 ? 0 : MatrixA);
                }
                _index = 0;
            }

            var x = _state[_index++];
            x ^= x >> 11;
            x ^= (x << 7) & 0x9d2c5680;
            x ^= (x << 15) & 0xefc60000;
            x ^= x >> 18;
            return x;
        }
    }
}
