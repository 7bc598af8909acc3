using System;

namespace Torvorio.Support.Obfuscation
{
    /// <summary>
    /// Inline replacement for the primitive type `short` to get obfuscated memory layout.
    /// </summary>
    public struct ObfuscatedShort : IFormattable, IConvertible, IComparable, IComparable<short>, IEquatable<short>
    {
        private readonly Obfuscator obfuscator;
        private short obfuscated;

        /// <summary>
        /// XOR undoes itself, so the same Mask call both decodes in the getter and encodes in the
        /// setter.
        /// </summary>
        private short value
        {
            get => obfuscator?.Mask(obfuscated) ?? obfuscated;
            set => obfuscated = obfuscator?.Mask(value) ?? value;
        }

        private ObfuscatedShort(short value) : this(value, Obfuscator.GetInstance())
        {
        }

        private ObfuscatedShort(short value, Obfuscator obfuscator)
        {
            this.obfuscator = obfuscator;
            obfuscated = obfuscator.Mask(value);
        }

        public static ObfuscatedShort Create(short value, Obfuscator obfuscator)
        {
            return new ObfuscatedShort(value, obfuscator);
        }

        /// <summary>
        /// Returns the stored bits, so 5 masked with low key bits 3 is returned as 6.
        /// </summary>
        public short GetObfuscatedValue() => obfuscated;

        public static implicit operator ObfuscatedShort(short value)
        {
            return new ObfuscatedShort(value);
        }

        public static implicit operator short(ObfuscatedShort value)
        {
            return value.value;
        }

        public static ObfuscatedShort operator ++(ObfuscatedShort value)
        {
            value.value++;
            return value;
        }

        public static ObfuscatedShort operator --(ObfuscatedShort value)
        {
            value.value--;
            return value;
        }

        #region Well implemented others

        public int CompareTo(short value) => this.value.CompareTo(value);
        public int CompareTo(object obj) => value.CompareTo(obj is ObfuscatedShort other ? other.value : obj);
        public bool Equals(short value) => this.value.Equals(value);
        public override bool Equals(object obj) => value.Equals(obj is ObfuscatedShort other ? other.value : obj);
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
        short IConvertible.ToInt16(IFormatProvider provider) => value;
        ushort IConvertible.ToUInt16(IFormatProvider provider) => (ushort) value;
        int IConvertible.ToInt32(IFormatProvider provider) => value;
        uint IConvertible.ToUInt32(IFormatProvider provider) => (uint) value;
        long IConvertible.ToInt64(IFormatProvider provider) => value;
        ulong IConvertible.ToUInt64(IFormatProvider provider) => (ulong) value;
        float IConvertible.ToSingle(IFormatProvider provider) => value;
        double IConvertible.ToDouble(IFormatProvider provider) => value;
        decimal IConvertible.ToDecimal(IFormatProvider provider) => value;
        DateTime IConvertible.ToDateTime(IFormatProvider provider) => throw new InvalidCastException();
        object IConvertible.ToType(Type conversionType, IFormatProvider provider) => throw new InvalidCastException();

        #endregion
    }
}
