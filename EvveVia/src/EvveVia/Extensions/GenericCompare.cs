using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace EvveVia.Extensions
{
    //GenericCompare 정의. Expression<Func<T, object>> 를 전달하는 람다식은 자동으로 Func<T,object>로 캐스팅이 가능하다.
    // 이의 장점은 Compile()등을 브릿징하지 않아도 됨.
    public class GenericCompare<T> : IEqualityComparer<T> where T : class
    {
        Func<T, object> _expr { get; set; }
        /// <summary>
        /// Items are equal when their selected keys are equal by object.Equals, so boxed numbers
        /// compare by value. GetHashCode hashes the same key, which keeps the two consistent.
        /// </summary>
        public GenericCompare(Func<T, object> expr)
        {
            this._expr = expr;
        }
        public bool Equals(T x, T y)
        {
            var first = _expr.Invoke(x);
            var sec = _expr.Invoke(y);
            if (object.Equals(first, sec))
                return true;
            else
                return false;
        }
        public int GetHashCode(T obj)
        {
            return _expr.Invoke(obj)?.GetHashCode() ?? 0;
        }
    }
}
