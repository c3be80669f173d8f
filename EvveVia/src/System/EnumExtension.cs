/*
 * Declares field attributes for tooltip, index and code values, plus extension methods that read
 * these, DescriptionAttribute and TextAttribute from an enum member through reflection. Each
 * lookup finds the member by the text ToString() gives, so an undefined number or a combination of
 * flags has no matching field and the lookup fails instead of falling back. When the attribute is
 * missing, description falls back to the member name, tooltip, code and text fall back to an empty
 * string, and index falls back to 0.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using EvveVia.Attributes;

namespace System
{
    //각각의 EnumType을 위한 Attibute를 만든다
    [AttributeUsage(AttributeTargets.Field)]
    public class TootipAttribute : Attribute
    {
        public TootipAttribute(string tooltip)
        {
            this.Tooltip = tooltip;
        }

        public string Tooltip { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class IndexAttribute : Attribute
    {
        public IndexAttribute(int index)
        {
            this.Index = index;
        }

        public int Index { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class CodeAttribute : Attribute
    {
        public CodeAttribute(string code)
        {
            this.Code = code;
        }

        public string Code { get; private set; }
    }

    /// <summary>Enumeration의 분류자에 따라 값을 매겨서 가져오도록 한다</summary>
    /// <remarks>일반적인 상황에서는 Enumeration을 사용하면 index번호로 값을 판단하지만 index를 통해서만 값을 넘겨주면 불편할 수 있어 Comment 등을 입력하고
    /// 코멘트를 통해 값을 읽을 수 있도록 하였음.
    /// 이 과정에서 Enumeration을 확장하는 방법이 필요하였는데 Extension을 통하여 효율적으로 Enumeration 타입을 확장할 수 있었음
    /// </remarks>
    public static class EnumExtension
    {
        /// <summary>
        /// Returns null when the member lacks the attribute, since FirstOrDefault yields null and
        /// the cast passes it through. A value with no member of that name leaves memInfo empty,
        /// and the indexing throws.
        /// </summary>
        public static T GetAttributeOfType<T>(this Enum enumVal)
           where T : Attribute
        {
            var type = enumVal.GetType();
            var memInfo = type.GetMember(enumVal.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            return (T)attributes.FirstOrDefault();
        }

        public static string GetDescription(this Enum value)
        {
            var fieldInfo = value.GetType().GetField(value.ToString());

            var attributes = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            // A missing description returns the member name, for example "Red".
            if (attributes == null || attributes.Length == 0)
                return value.ToString();

            return attributes[attributes.Length - 1].Description;
        }


        public static string GetTooltip(this Enum enumValue)
        {
            var fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
            var tooltipAttribute = fieldInfo.GetCustomAttributes(typeof(TootipAttribute), false).FirstOrDefault() as TootipAttribute;

            if (tooltipAttribute == null)
                return string.Empty;

            return tooltipAttribute.Tooltip;
        }

        public static int GetIndex(this Enum enumValue)
        {
            var fieldinfo = enumValue.GetType().GetField(enumValue.ToString());
            var indexAttribute = fieldinfo.GetCustomAttributes(typeof(IndexAttribute), false).FirstOrDefault() as IndexAttribute;

            // A missing attribute gives 0, the same as an explicit [Index(0)], so the two can't be
            // told apart.
            if (indexAttribute == null)
                return 0;

            return indexAttribute.Index;
        }

        public static string GetCode(this Enum enumValue)
        {
            var fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
            var codeAttribute = fieldInfo.GetCustomAttributes(typeof(CodeAttribute), false).FirstOrDefault() as CodeAttribute;

            if (codeAttribute == null)
                return string.Empty;

            return codeAttribute.Code;
        }


        /// <summary>
        /// Same pattern as GetCode, but for TextAttribute, returning an empty string when it is
        /// absent.
        /// </summary>
        public static string GetText(this Enum enumValue)
        {
            var fieldInfo = enumValue.GetType().GetField(enumValue.ToString());
            var textAttribute = fieldInfo.GetCustomAttributes(typeof(TextAttribute), false).FirstOrDefault() as TextAttribute;

            if (textAttribute == null)
                return string.Empty;

            return textAttribute.Text;
        }
    }
}
