using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// 람다식으로 같음을 비교하는 IEqualityComparer
    /// </summary>
    public class LambdaComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _comparer;

        public LambdaComparer(Func<T, T, bool> comparer)
        {
            if (comparer == null)
            {
                throw new ArgumentNullException("comparer");
            }

            _comparer = comparer;
        }

        public bool Equals(T x, T y)
        {
            return _comparer(x, y);
        }

        // 같음 함수만 있으므로 해시값은 상수로 두어 항상 Equals로 비교되게 한다
        public int GetHashCode(T obj)
        {
            return 0;
        }
    }
}
