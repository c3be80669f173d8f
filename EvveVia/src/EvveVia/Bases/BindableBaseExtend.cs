using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace EvveVia.Bases
{
    /// <summary>
    /// 프로퍼티 변경 알림을 위한 기본 클래스
    /// 파생 클래스가 Xml 직렬화 되므로 public 프로퍼티를 두지 않는다.
    /// </summary>
    [Serializable]
    public abstract class BindableBaseExtend : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 값이 다를 경우에만 저장하고 변경을 알립니다.
        /// </summary>
        /// <returns>값이 변경되었으면 true</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 값 비교 없이 항상 변경을 알립니다.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(PropertySupport.GetProperty(propertyExpression).Name);
        }

        /// <summary>
        /// 모든 프로퍼티가 변경되었음을 알립니다. (빈 이름)
        /// </summary>
        protected void UpdatedAllProperty()
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
