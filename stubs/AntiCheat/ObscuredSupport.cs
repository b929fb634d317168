// Stand-in support for CodeStage Anti-Cheat's obscured types (CodeStage Anti-Cheat Toolkit): per-instance
// random keys, and the TypeConverter that lets Newtonsoft.Json and other converters read and write
// an obscured value as its plain value.
using System;
using System.ComponentModel;
using System.Globalization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>An obscured type that wraps a plain value and gives it back.</summary>
    internal interface IObscuredValue<TSelf, TPlain> where TSelf : IObscuredValue<TSelf, TPlain>
    {
        static abstract TSelf Wrap(TPlain value);

        TPlain Unwrap();
    }

    internal static class ObscuredKeys
    {
        /// <summary>A fresh random non-zero key for one instance.</summary>
        public static int NextKey()
        {
            return System.Random.Shared.Next(1, int.MaxValue);
        }
    }

    /// <summary>Converts an obscured value to and from its plain value's invariant text (and from plain values).</summary>
    internal sealed class ObscuredConverter<TObscured, TPlain> : TypeConverter where TObscured : IObscuredValue<TObscured, TPlain>
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(IConvertible).IsAssignableFrom(sourceType) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is IConvertible)
            {
                TPlain plain = (TPlain)Convert.ChangeType(value, typeof(TPlain), CultureInfo.InvariantCulture);
                return TObscured.Wrap(plain);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is TObscured obscured)
            {
                return Convert.ToString(obscured.Unwrap(), CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
