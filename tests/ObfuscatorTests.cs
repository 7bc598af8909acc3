using System.Collections.Generic;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torvorio.Support.Obfuscation.Tests
{
    public class ObfuscatorTests
    {
        private static List<Obfuscator> TakeInstances(int count)
        {
            var taken = new List<Obfuscator>();
            for (var i = 0; i < count; i++) taken.Add(Obfuscator.GetInstance());
            return taken;
        }

        [Fact]
        public void GetInstanceHandsOutTenInstancesInTurn()
        {
            // Eleven calls cover one full cycle plus one: the first ten are distinct and the
            // eleventh repeats the first, whatever position the rotation started at.
            var taken = TakeInstances(11);
            Assert.Equal(10, new HashSet<Obfuscator>(taken.GetRange(0, 10)).Count);
            Assert.Same(taken[0], taken[10]);
        }

        [Fact]
        public void GetInstanceRenewsThePoolAfterFiveSeconds()
        {
            var before = new HashSet<Obfuscator>(TakeInstances(10));
            // 5100 ms passes the five-second renewal with a margin, after which none of the ten
            // instances may come from the old pool.
            Thread.Sleep(5100);
            Assert.DoesNotContain(TakeInstances(10), before.Contains);
        }

        [Fact]
        public void MaskIsReversed()
        {
            var o = Obfuscator.GetInstance();
            Assert.Equal(char.MaxValue, o.Mask(o.Mask(char.MaxValue)));
            Assert.Equal(sbyte.MinValue, o.Mask(o.Mask(sbyte.MinValue)));
            Assert.Equal(byte.MaxValue, o.Mask(o.Mask(byte.MaxValue)));
            Assert.Equal(short.MinValue, o.Mask(o.Mask(short.MinValue)));
            Assert.Equal(ushort.MaxValue, o.Mask(o.Mask(ushort.MaxValue)));
            Assert.Equal(int.MinValue, o.Mask(o.Mask(int.MinValue)));
            Assert.Equal(uint.MaxValue, o.Mask(o.Mask(uint.MaxValue)));
            Assert.Equal(long.MinValue, o.Mask(o.Mask(long.MinValue)));
            Assert.Equal(ulong.MaxValue, o.Mask(o.Mask(ulong.MaxValue)));
            // Zero must not be stored as zero.
            Assert.NotEqual(0UL, o.Mask(0UL));
        }
    }
}
