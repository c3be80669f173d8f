/*
 * Takes the PropertyInfo out of a lambda such as () => obj.Name. BindableBaseExtend uses it to get
 * property names for change notices.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace EvveVia
{
    public static class PropertySupport
    {
        /// <summary>
        /// () => obj.Name 형식의 식에서 프로퍼티 정보를 가져옵니다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression"></param>
        /// <returns></returns>
        public static PropertyInfo GetProperty<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            // The lambda body must be a member access. Any other body, such as a method call or a
            // constant, yields null here.
            var memberExpression = propertyExpression.Body as MemberExpression;
            // Field access is also a MemberExpression but not a PropertyInfo, so fields are
            // rejected with the ArgumentException below.
            var property = memberExpression == null ? null : memberExpression.Member as PropertyInfo;

            if (property == null)
            {
                throw new ArgumentException("프로퍼티를 가리키는 식이 아닙니다.", "propertyExpression");
            }

            return property;
        }
    }
}
