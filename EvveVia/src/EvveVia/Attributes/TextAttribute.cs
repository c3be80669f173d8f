using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace EvveVia.Attributes
{
    /// <summary>
    /// 프로퍼티에 부가적인 설명을 하기위한 attribute입니다.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class TextAttribute : System.Attribute
    {
        /// <summary>
        /// 어트리뷰트의 값을 리턴합니다.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetText(PropertyInfo obj)
        {
            // inherit is false, so attributes declared on a base property are not found.
            var attribute = obj.GetCustomAttributes(typeof(TextAttribute), false).FirstOrDefault();

            if (attribute == null)
            {
                return "";
            }

            return (attribute as TextAttribute).Text;
        }

        /// <summary>
        /// 어트리뷰트의 값을 리턴합니다.
        /// </summary>
        /// <param name="selector"></param>
        /// <returns></returns>
        public static string GetText<T>(Expression<Func<T>> selector)
        {
            // The selector must be a property access such as () => obj.Name.
            return GetText(PropertySupport.GetProperty(selector));
        }

        public TextAttribute()
        {
            this.Text = string.Empty;
        }

        /// <param name="text"></param>
        public TextAttribute(string text)
            : this()
        {
            this.Text = text;
        }

        /// <summary>
        /// 저장된 text를 가져옵니다.
        /// </summary>
        public string Text { get; set; }
    }
}
