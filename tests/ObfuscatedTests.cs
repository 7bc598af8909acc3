using System;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace Torvorio.Support.Obfuscation.Tests
{
    public class ObfuscatedTests
    {
        [Fact]
        public void ImplicitConversionsKeepTheValue()
        {
            ObfuscatedShort s = short.MinValue;
            ObfuscatedUShort us = ushort.MaxValue;
            ObfuscatedUInt ui = uint.MaxValue;
            ObfuscatedULong ul = ulong.MaxValue;
            Assert.Equal(short.MinValue, (short) s);
            Assert.Equal(ushort.MaxValue, (ushort) us);
            Assert.Equal(uint.MaxValue, (uint) ui);
            Assert.Equal(ulong.MaxValue, (ulong) ul);
        }

        [Fact]
        public void CreateStoresTheMaskedValue()
        {
            var o = Obfuscator.GetInstance();
            Assert.Equal(o.Mask((short) -2), ObfuscatedShort.Create(-2, o).GetObfuscatedValue());
            Assert.Equal(o.Mask((ushort) 2), ObfuscatedUShort.Create(2, o).GetObfuscatedValue());
            Assert.Equal(o.Mask(2u), ObfuscatedUInt.Create(2u, o).GetObfuscatedValue());
            Assert.Equal(o.Mask(2UL), ObfuscatedULong.Create(2UL, o).GetObfuscatedValue());
        }

        [Fact]
        public void IncrementAndDecrementWrapAtTheEdges()
        {
            // Wrapping is unchecked: MaxValue plus one gives MinValue for short and zero for the
            // unsigned types, and decrement undoes it without an OverflowException.
            ObfuscatedShort s = short.MaxValue;
            s++;
            Assert.Equal(short.MinValue, (short) s);
            s--;
            Assert.Equal(short.MaxValue, (short) s);
            ObfuscatedUShort us = ushort.MaxValue;
            us++;
            Assert.Equal((ushort) 0, (ushort) us);
            us--;
            Assert.Equal(ushort.MaxValue, (ushort) us);
            ObfuscatedUInt ui = uint.MaxValue;
            ui++;
            Assert.Equal(0u, (uint) ui);
            ui--;
            Assert.Equal(uint.MaxValue, (uint) ui);
            ObfuscatedULong ul = ulong.MaxValue;
            ul++;
            Assert.Equal(0UL, (ulong) ul);
            ul--;
            Assert.Equal(ulong.MaxValue, (ulong) ul);
            // A default struct, never built from a value, must read as zero, so ++ on it gives 1.
            ObfuscatedShort ds = default;
            Assert.Equal((short) 1, (short) ++ds);
            ObfuscatedUShort dus = default;
            Assert.Equal((ushort) 1, (ushort) ++dus);
            ObfuscatedUInt dui = default;
            Assert.Equal(1u, (uint) ++dui);
            ObfuscatedULong dul = default;
            Assert.Equal(1UL, (ulong) ++dul);
        }

        [Fact]
        public void ActsAsThePrimitive()
        {
            // The greater values passed below must exceed these: 0 for short's -1234, and MaxValue
            // for the unsigned types.
            ObfuscatedShort s = (short) -1234;
            ObfuscatedUShort us = (ushort) 65000;
            ObfuscatedUInt ui = 4000000000u;
            ObfuscatedULong ul = 10000000000UL;
            AssertActsAs(s, (short) -1234, (short) 0, v => (ObfuscatedShort) v);
            AssertActsAs(us, (ushort) 65000, ushort.MaxValue, v => (ObfuscatedUShort) v);
            AssertActsAs(ui, 4000000000u, uint.MaxValue, v => (ObfuscatedUInt) v);
            AssertActsAs(ul, 10000000000UL, ulong.MaxValue, v => (ObfuscatedULong) v);
            // Hex follows the primitive's bits: short -1234 is 65536 - 1234 = 64302, which prints
            // as FB2E.
            Assert.Equal("FB2E", s.ToString("X"));
            Assert.Equal("FDE8", us.ToString("X"));
            Assert.Equal("EE6B2800", ui.ToString("X"));
            Assert.Equal("2540BE400", ul.ToString("X"));
            Assert.Equal("-1234", s.ToString(CultureInfo.InvariantCulture));
            Assert.Equal("65000", us.ToString(CultureInfo.InvariantCulture));
            Assert.Equal("4000000000", ui.ToString(CultureInfo.InvariantCulture));
            Assert.Equal("10000000000", ul.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Compares a wrapper holding value with wrappers rebuilt through create. greater must
        /// compare above value, and the constraints let the wrapper be compared and equated
        /// directly with T as well as with boxed wrappers.
        /// </summary>
        private static void AssertActsAs<TObfuscated, T>(TObfuscated obfuscated, T value, T greater, Func<T, TObfuscated> create)
            where TObfuscated : IComparable, IComparable<T>, IEquatable<T>, IFormattable
            where T : IFormattable
        {
            // HashSet lookup needs both an equal hash code and Equals between two separately built
            // wrappers of the same value.
            Assert.True(new HashSet<TObfuscated> { obfuscated }.Contains(create(value)));
            Assert.False(obfuscated.Equals((object) create(greater)));
            Assert.Equal(0, obfuscated.CompareTo((object) create(value)));
            Assert.True(obfuscated.CompareTo((object) create(greater)) < 0);
            // A default wrapper must equal default(T), the primitive's zero.
            Assert.True(default(TObfuscated).Equals(default(T)));
            Assert.True(obfuscated.CompareTo(greater) < 0);
            Assert.Equal(0, obfuscated.CompareTo((object) value));
            Assert.True(obfuscated.Equals(value));
            Assert.False(obfuscated.Equals(greater));
            Assert.True(obfuscated.Equals((object) value));
            // The hash code must match the primitive's own, so a wrapper and its raw value hash
            // alike.
            Assert.Equal(value.GetHashCode(), obfuscated.GetHashCode());
            Assert.Equal(value.ToString(), obfuscated.ToString());
            Assert.Equal(value.ToString("N0", CultureInfo.InvariantCulture), obfuscated.ToString("N0", CultureInfo.InvariantCulture));
            // Convert on the boxed wrapper needs it to implement IConvertible: numeric targets
            // must give the primitive's results, while bool, DateTime and Guid must throw
            // InvalidCastException.
            object boxed = obfuscated;
            Assert.Equal(Convert.ToInt64(value), Convert.ToInt64(boxed));
            Assert.Equal(Convert.ToDouble(value), Convert.ToDouble(boxed));
            Assert.Equal(Convert.ToDecimal(value), Convert.ToDecimal(boxed));
            Assert.Equal(Convert.ToInt64(value), Convert.ChangeType(boxed, typeof(long)));
            Assert.Throws<InvalidCastException>(() => Convert.ToBoolean(boxed));
            Assert.Throws<InvalidCastException>(() => Convert.ToDateTime(boxed));
            Assert.Throws<InvalidCastException>(() => Convert.ChangeType(boxed, typeof(Guid)));
        }
    }
}
