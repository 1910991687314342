/*
 * Checks the Mersenne Twister against known MT19937 output, and checks that each draw stays within
 * the range System.Random gives for the same call.
 */
using System.Collections.Generic;
using RandomGenerators;
using Xunit;

namespace PortraitCreator.Tests
{
    public class MersenneTwisterTests
    {
        [Fact]
        public void SeedGivesTheReferenceSequence()
        {
            // The first two 53-bit doubles of MT19937 seeded with 42, as NumPy's RandomState(42) gives them.
            var rng = new MersenneTwister(42);

            Assert.Equal(0.3745401188473625, rng.NextDouble());
            Assert.Equal(0.9507143064099162, rng.NextDouble());
        }

        [Fact]
        public void DrawsStayInTheRangesOfSystemRandom()
        {
            var rng = new MersenneTwister(3);
            var seen = new HashSet<int>();
            // Two thousand draws of Next(1, 4) are expected to give each of 1, 2 and 3 at least
            // once, which the final count of 3 checks.
            for (var i = 0; i < 2000; i++)
            {
                var value = rng.Next(1, 4);
                Assert.InRange(value, 1, 3);
                seen.Add(value);
                Assert.InRange(rng.Next(99), 0, 98);
                Assert.InRange(rng.Next(), 0, int.MaxValue - 1);
            }
            Assert.Equal(3, seen.Count);
        }
    }
}
