using System;

namespace Torvorio.Support.Obfuscation
{
    /// <summary>
    /// Inline replacement for the primitive type `ushort` to get obfuscated memory layout.
    /// </summary>
    public struct ObfuscatedUShort : IFormattable, IConvertible, IComparable, IComparable<ushort>, IEquatable<ushort>
    {
        private readonly Obfuscator obfuscator;
        private ushort obfuscated;

        private ushort value
        {
            get => obfuscator?.Mask(obfuscated) ?? obfuscated;
            set => obfuscated = obfuscator?.Mask(value) ?? value;
        }

        private ObfuscatedUShort(ushort value) : this(value, Obfuscator.GetInstance())
        {
        }

        private ObfuscatedUShort(ushort value, Obfuscator obfuscator)
        {
            this.obfuscator = obfuscator;
            obfuscated = obfuscator.Mask(value);
        }

        public static ObfuscatedUShort Create(ushort value, Obfuscator obfuscator)
        {
            return new ObfuscatedUShort(value, obfuscator);
        }

        /// <summary>
        /// Unmasking is XOR with the same key, e.g. stored 6 with low key bits 3 gives back 5.
        /// </summary>
        public ushort GetObfuscatedValue() => obfuscated;

        public static implicit operator ObfuscatedUShort(ushort value)
        {
            return new ObfuscatedUShort(value);
        }

        public static implicit operator ushort(ObfuscatedUShort value)
        {
            return value.value;
        }

        public static ObfuscatedUShort operator ++(ObfuscatedUShort value)
        {
            // value is decoded, incremented and re-encoded on the by-value copy; 65535 wraps to 0
            // in an unchecked context.
            value.value++;
            return value;
        }

        public static ObfuscatedUShort operator --(ObfuscatedUShort value)
        {
            value.value--;
            return value;
        }

        #region Well implemented others

        public int CompareTo(ushort value) => this.value.CompareTo(value);
        public int CompareTo(object obj) => value.CompareTo(obj is ObfuscatedUShort other ? other.value : obj);
        public bool Equals(ushort value) => this.value.Equals(value);
        public override bool Equals(object obj) => value.Equals(obj is ObfuscatedUShort other ? other.value : obj);
        /// <summary>
        /// Uses the decoded number so the hash agrees with Equals regardless of key.
        /// </summary>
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
        /// <summary>
        /// Narrowing casts are unchecked here: 200 becomes -56 as sbyte, and 300 becomes 44 as
        /// byte.
        /// </summary>
        sbyte IConvertible.ToSByte(IFormatProvider provider) => (sbyte) value;
        byte IConvertible.ToByte(IFormatProvider provider) => (byte) value;
        short IConvertible.ToInt16(IFormatProvider provider) => (short) value;
        ushort IConvertible.ToUInt16(IFormatProvider provider) => value;
        int IConvertible.ToInt32(IFormatProvider provider) => value;
        uint IConvertible.ToUInt32(IFormatProvider provider) => value;
        long IConvertible.ToInt64(IFormatProvider provider) => value;
        ulong IConvertible.ToUInt64(IFormatProvider provider) => value;
        float IConvertible.ToSingle(IFormatProvider provider) => value;
        double IConvertible.ToDouble(IFormatProvider provider) => value;
        decimal IConvertible.ToDecimal(IFormatProvider provider) => value;
        DateTime IConvertible.ToDateTime(IFormatProvider provider) => throw new InvalidCastException();
        object IConvertible.ToType(Type conversionType, IFormatProvider provider) => throw new InvalidCastException();

        #endregion
    }
}
