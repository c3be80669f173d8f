using System;
using System.ComponentModel;
using System.Configuration;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace EvveVia.Configurations {
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public sealed class UserSettings : ApplicationSettingsBase, INotifyPropertyChanged, ISerializable {
        // 속성 이름 정의
        const string ProcessPathProperty = "ProcessPath";
        const string FormLocationProperty = "FormLocation";
        const string FormSizeProperty = "FormSize";

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            // Serialization records only the helper type, so no setting values go into the stream;
            // deserializing always yields the existing Default instance instead of a second copy.
            info.SetType(typeof(SingletonSerializationHelper));
        }
        // 디자인 타임에서 파생클래스를 생성하면 기본 생성자가 호출되므로 new UserSettings처럼 생성 할 수 없게 구분한 것임
        UserSettings() { } // 설정 클래스는 기본 생성자가 private이므로 new로 인스턴스를 생성 할 수 없다.

        /// <summary>
        /// Created once in the static initializer; the private constructor means this is the only
        /// instance this type ever creates, so every Default read shares one settings store.
        /// </summary>
        static UserSettings _defaultInstance = new UserSettings();// 우리가 이후로 사용할 설정클래스 인스턴스(싱글톤)
        public static UserSettings Default => _defaultInstance; // 타입명.Default(타입은 클래스도 가능하고 int도 가능합니다.) 로 사용

        // 설정 생성
        [UserScopedSettingAttribute()]
        [DefaultSettingValueAttribute("")]
        public string ProcessPath {
            get {
                // Returns the empty string default from DefaultSettingValue until a value is
                // stored; the key must match the property name the attributes register.
                return ((string)(this[ProcessPathProperty]));
            }
            set {
                this[ProcessPathProperty] = value;
            }
        }
    }

    [Serializable]
    internal sealed class SingletonSerializationHelper : IObjectReference {
        /// <summary>
        /// Runs after deserialization and swaps the helper for the shared singleton, keeping
        /// UserSettings.Default the one live instance.
        /// </summary>
        public object GetRealObject(StreamingContext context) {
            // Always return the real instance when deserializing
            return UserSettings.Default;
        }
    }
}
