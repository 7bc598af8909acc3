using System;

namespace Torvorio.Support.Obfuscation
{
    /// <summary>
    /// Inline replacement for the primitive type `ulong` to get obfuscated memory layout.
    /// </summary>
    public struct ObfuscatedULong : IFormattable, IConvertible, IComparable, IComparable<ulong>, IEquatable<ulong>
    {
        private readonly Obfuscator obfuscator;
        private ulong obfuscated;

        private ulong value
        {
            get => obfuscator?.Mask(obfuscated) ?? obfuscated;
            set => obfuscated = obfuscator?.Mask(value) ?? value;
        }

        /// <summary>
        /// Each implicit conversion calls GetInstance, so consecutive values get successive pool
        /// entries.
        /// </summary>
        private ObfuscatedULong(ulong value) : this(value, Obfuscator.GetInstance())
        {
        }

        private ObfuscatedULong(ulong value, Obfuscator obfuscator)
        {
            this.obfuscator = obfuscator;
            obfuscated = obfuscator.Mask(value);
        }

        public static ObfuscatedULong Create(ulong value, Obfuscator obfuscator)
        {
            return new ObfuscatedULong(value, obfuscator);
        }

        /// <summary>
        /// Exposes the masked bits without decoding; XOR them with the same key to recover the
        /// number.
        /// </summary>
        public ulong GetObfuscatedValue() => obfuscated;

        public static implicit operator ObfuscatedULong(ulong value)
        {
            return new ObfuscatedULong(value);
        }

        public static implicit operator ulong(ObfuscatedULong value)
        {
            return value.value;
        }

        public static ObfuscatedULong operator ++(ObfuscatedULong value)
        {
            // Decodes, adds one, re-encodes on the local copy and returns it; 18446744073709551615
            // wraps to 0 in an unchecked context.
            value.value++;
            return value;
        }

        public static ObfuscatedULong operator --(ObfuscatedULong value)
        {
            value.value--;
            return value;
        }

        #region Well implemented others

        public int CompareTo(ulong value) => this.value.CompareTo(value);
        public int CompareTo(object obj) => value.CompareTo(obj is ObfuscatedULong other ? other.value : obj);
        public bool Equals(ulong value) => this.value.Equals(value);
        /// <summary>
        /// Compares decoded numbers, so two instances with different keys but the same value are
        /// equal.
        /// </summary>
        public override bool Equals(object obj) => value.Equals(obj is ObfuscatedULong other ? other.value : obj);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
        public string ToString(IFormatProvider provider) => value.ToString(provider);
        public string ToString(string format) => value.ToString(format);
        public string ToString(string format, IFormatProvider provider) => value.ToString(format, provider);

        #endregion

        #region Implicit convert

        TypeCode IConvertible.GetTypeCode() => value.GetTypeCode();
        bool IConvertible.ToBoolean(IFormatProvider provider) => throw new InvalidCastException();
        char IConvertible.ToChar(IFormatProvider provider) => (char) value;
        sbyte IConvertible.ToSByte(IFormatProvider provider) => (sbyte) value;
        byte IConvertible.ToByte(IFormatProvider provider) => (byte) value;
        short IConvertible.ToInt16(IFormatProvider provider) => (short) value;
        ushort IConvertible.ToUInt16(IFormatProvider provider) => (ushort) value;
        int IConvertible.ToInt32(IFormatProvider provider) => (int) value;
        uint IConvertible.ToUInt32(IFormatProvider provider) => (uint) value;
        /// <summary>
        /// Values above long.MaxValue turn negative in an unchecked context, e.g.
        /// 9223372036854775808 becomes -9223372036854775808.
        /// </summary>
        long IConvertible.ToInt64(IFormatProvider provider) => (long) value;
        ulong IConvertible.ToUInt64(IFormatProvider provider) => value;
        float IConvertible.ToSingle(IFormatProvider provider) => value;
        /// <summary>
        /// double keeps 53 significant bits, so 9007199254740993 converts to 9007199254740992.
        /// </summary>
        double IConvertible.ToDouble(IFormatProvider provider) => value;
        decimal IConvertible.ToDecimal(IFormatProvider provider) => value;
        DateTime IConvertible.ToDateTime(IFormatProvider provider) => throw new InvalidCastException();
        object IConvertible.ToType(Type conversionType, IFormatProvider provider) => throw new InvalidCastException();

        #endregion
    }
}
