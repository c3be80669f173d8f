/*
 * Converts enum values to and from display text, and maps a value of one enum type onto another by
 * member name. EnumTypeConverter turns a value into its DescriptionAttribute text, or into its
 * name when the field has no description. It turns a string back into a value by first matching
 * descriptions and then parsing the string as a member name. EnumConverter.ConvertEnumToEnum
 * matches on the name text alone and ignores the numeric value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace EvveVia
{
    public class EnumTypeConverter : System.ComponentModel.EnumConverter
    {
        private Type _enumType;
        public EnumTypeConverter(Type type) : base(type)
        {
            _enumType = type;
        }

        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(String);
        }

        public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value, Type destType)
        {
            var fieldInfo = _enumType.GetField(Enum.GetName(_enumType, value));
            DescriptionAttribute descriptionAttribute = (DescriptionAttribute)Attribute.GetCustomAttribute(fieldInfo, typeof(DescriptionAttribute));

            return descriptionAttribute != null ? descriptionAttribute.Description : value.ToString();
        }

        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(String);
        }

        public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value)
        {
            // Scans every public field, and the first whose description equals the text wins. For
            // a member Fast marked [Description("Quick")], "Quick" gives Fast here, and "Fast"
            // gives Fast through the case-sensitive Enum.Parse fallback below.
            foreach (var fieldInfo in _enumType.GetFields())
            {
                DescriptionAttribute descriptionAttribute =
                   (DescriptionAttribute)Attribute.GetCustomAttribute(fieldInfo,
                    typeof(DescriptionAttribute));

                if ((descriptionAttribute != null) && ((String)value == descriptionAttribute.Description))
                    return Enum.Parse(_enumType, fieldInfo.Name);
            }

            return Enum.Parse(_enumType, (String)value);
        }
    }
    public class EnumConverter
    {
        public static ReturnType ConvertEnumToEnum<ReturnType>(Enum type)
            where ReturnType : struct
        {
            // A source value named Code128 becomes the target member Code128 whatever the two
            // numbers are. A name the target lacks throws InvalidEnumArgumentException, and so
            // does combined flags text such as "A, B", because IsDefined checks for a single exact
            // name.
            string Check = type.ToString();

            if (Enum.IsDefined(typeof(ReturnType), Check))
                return (ReturnType)Enum.Parse(typeof(ReturnType), Check);

            throw new InvalidEnumArgumentException("Unmatched Barcode Type.");
        }
    }
}
