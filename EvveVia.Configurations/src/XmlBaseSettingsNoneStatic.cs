/*
 * Declares the crypt marker attributes and a base class that persists settings objects as XML
 * while keeping the file path on each instance. Load deserializes a file into a T, decrypts marked
 * strings, runs InitializeClassOrCollection and stamps the object's FilePath. Save writes an
 * object back, encrypting a copy when the class is marked. For one T, Load and Save share a static
 * lock, and EncryptFunc and DecryptFunc are shared by all instances.
 */
using EvveVia.Bases;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;

namespace EvveVia.Configurations {
    /// <summary>
    /// NONE switches marking off; only CRYPT enables the class check or a property's encryption.
    /// </summary>
    public enum CRYPT {
        NONE,
        CRYPT
    }

    /// <summary>
    /// Marks a string property for encryption. It takes effect only when the settings class also
    /// carries UseCryptAttribute with CRYPT.CRYPT, and non-string properties are skipped even when
    /// marked.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CryptPropertyAttribute: Attribute {
        public CryptPropertyAttribute(CRYPT type) {
            Crypt = type;
        }
        public CRYPT Crypt { get; private set; }
    }

    /// <summary>
    /// CheckCryptClass reads this only from the settings type itself. CRYPT.NONE or no attribute
    /// means no property is encrypted or decrypted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class )]
    public class UseCryptAttribute : Attribute {
        public UseCryptAttribute(CRYPT type) {
            Crypt = type;
        }
        public CRYPT Crypt { get; private set; }
    }

    // 역직렬화 단계 동시 호출을 막아 줄 것.
    public abstract class XmlBaseSettingsNoneStatic<T> : BindableBaseExtend where T : class, new() {
        // 동시 조회시 lock
        static object instanceGuard = new object();

        // 외부에서 암호화,복호화 할 수 있도록 함수 지정가능 하도록 프로퍼티 선언
        public static Func<string, string> EncryptFunc { get; set; }
        /// <summary>
        /// Must be assigned, together with EncryptFunc, before a crypt-marked T with nonblank
        /// marked values is loaded or saved. A null delegate throws, and Load or Save wraps that
        /// exception.
        /// </summary>
        public static Func<string, string> DecryptFunc { get; set; }

        // 파생 클래스 상속 후 저장 해당 함수 오버라이드 해야 함(외부에서 호출)
        public virtual void InitializeClassOrCollection() { }

        /// <summary>
        /// 역직렬화시 파일 경로 할당 위해 따로 관리, 파일저장시 경로 재활용 해야함
        /// </summary>
        [XmlIgnore]
        public string FilePath { get; protected set; }
        /// <summary>
        /// Writes to the path stamped by Load. An instance built with new has a null FilePath, so
        /// saving it fails inside the static Save and surfaces as the wrapped exception.
        /// </summary>
        public void Save() {
            Save(this, FilePath);
        }
        /// <summary>
        /// Takes object so this, typed as the base class, can be cast to T. If it is not a T,
        /// nothing is written.
        /// </summary>
        void Save(object obj, string filepath) {
            var t = obj as T;
            if (t != null)
                XmlBaseSettingsNoneStatic<T>.Save(t, filepath);
        }
        /// <summary>
        /// 불변 클래스 이므로 인스턴스 멤버로 사용하려면 에디터보호 색션을 속성 멤버 처리 해야 함. 
        /// Save함수에 this를 첫 번째 파라미터로 넘기면 XmlSerialize 작업 가능
        /// </summary>
        /// <param name="pSettings"></param>
        /// <param name="fileName"></param>
        public static void Save(T pSettings, string fileName) {
            // The lock is static per closed generic type, so operations on one T are serialized
            // while different T types do not block each other.
            lock (instanceGuard) {
                TextWriter twriter = null;
                XmlSerializer xmlSerializer = null;
                try {
                    // The XmlSerializer(Type) constructor reuses the serializer the runtime caches
                    // per type, so frequent saves emit no new assemblies.
                    xmlSerializer = new XmlSerializer(typeof(T));
                    // 암호화 대상 클래스는 사본의 표시된 속성을 암호화하여 저장, 원본 개체는 평문 유지
                    if (CheckCryptClass(pSettings)) {
                        pSettings = pSettings.DeepCopyUsingXml();
                        foreach (var property in typeof(T).GetProperties())
                            EncryptProperty(property, pSettings);
                    }
                    // No backup or text copy is made here. The file is overwritten directly, and
                    // errors are rethrown with the type and file name attached.
                    using (twriter = new StreamWriter(fileName))
                        xmlSerializer.Serialize(twriter, pSettings);
                }
                catch (Exception ex) { throw new Exception(string.Format("{0}을 저장하는 중 예외 발생(파일명:{1})-{2}", typeof(T).ToString(), fileName, ex.Message), ex); }
                finally {
                    if (twriter != null)
                        twriter.Close();
                }
            }
        }
        /// <summary>
        /// FilePath is set only on the returned object, after a successful read or creation, so a
        /// failed load leaves no path behind.
        /// </summary>
        public static T Load(string fileName, bool createNew = false) {
            lock (instanceGuard)
                try {
                    if (!File.Exists(fileName)) {
                        if (createNew) {
                            var directory = Path.GetDirectoryName(fileName);
                            if (!string.IsNullOrEmpty(directory))
                                Directory.CreateDirectory(directory);
                            T tempObj = new T();
                            (tempObj as XmlBaseSettingsNoneStatic<T>)?.InitializeClassOrCollection(); // 파생클래스에서 오버라이드된 함수가 실행될 것...
                            // The path is stamped before the first save so the new object can
                            // later use the parameterless Save. FilePath is XmlIgnore, so it never
                            // appears in the file.
                            if (tempObj is XmlBaseSettingsNoneStatic<T>)
                                (tempObj as XmlBaseSettingsNoneStatic<T>).FilePath = fileName;
                            Save(tempObj, fileName);
                            return tempObj;
                        }
                        else if (!createNew)
                            throw new Exception(fileName + "파일이 존재 하지 않습니다.");
                    }
                    XmlSerializer xmlserializer = new XmlSerializer(typeof(T));
                    T obj;
                    StreamReader sreader = null;
                    try {
                        using (sreader = new StreamReader(fileName))
                            obj = (T)xmlserializer.Deserialize(sreader);
                    }
                    finally {
                        if (sreader != null)
                            sreader.Close();
                    }
                    // Decryption runs before InitializeClassOrCollection, so the override and the
                    // caller both see plain values.
                    if (CheckCryptClass(obj))
                        foreach (var property in typeof(T).GetProperties())
                            DecryptProperty(property, obj);
                    // Objects that do not derive from this class get neither initialization nor a
                    // FilePath, but they are still returned as read.
                    var settings = obj as XmlBaseSettingsNoneStatic<T>;
                    if (settings != null) {
                        settings.InitializeClassOrCollection();
                        settings.FilePath = fileName;
                    }
                    return obj;
                }
                catch (Exception ex) { throw new Exception(string.Format("{0}을 읽는 중 예외 발생(파일명:{1})-{2}", typeof(T).ToString(), fileName, ex.Message), ex); }
        }
        /// <summary>
        /// The settings argument is not consulted; only the type T decides, and only through its
        /// first UseCryptAttribute.
        /// </summary>
        private static bool CheckCryptClass(T settings) {
            foreach (var attr in typeof(T).GetCustomAttributes(false)) {
                if (attr as UseCryptAttribute != null)
                    if ((attr as UseCryptAttribute).Crypt == CRYPT.CRYPT)
                        return true;
                    else
                        return false;
            }
            return false;
        }

        /// <summary>
        /// Replaces each nonblank marked string in place with DecryptFunc's result. Null, empty or
        /// whitespace values stay as they are.
        /// </summary>
        private static void DecryptProperty(PropertyInfo property, T t) {
            if (property.PropertyType == typeof(string)) {
                foreach (var attr in property.GetCustomAttributes(true)) {
                    if (attr is CryptPropertyAttribute) {
                        if ((attr as CryptPropertyAttribute).Crypt == CRYPT.CRYPT) {
                            var value = property.GetValue(t);
                            var strValue = value as string;
                            if (!string.IsNullOrWhiteSpace(strValue))
                                property.SetValue(t, DecryptFunc(strValue));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applied by Save only to the deep copy. Blank marked strings are written unencrypted and
        /// load back unchanged.
        /// </summary>
        private static void EncryptProperty(PropertyInfo property, T t) {
            if (property.PropertyType == typeof(string)) {
                foreach (var attr in property.GetCustomAttributes(true)) {
                    if (attr is CryptPropertyAttribute) {
                        if ((attr as CryptPropertyAttribute).Crypt == CRYPT.CRYPT) {
                            var value = property.GetValue(t);
                            var strValue = value as string;
                            if (!string.IsNullOrWhiteSpace(strValue))
                                property.SetValue(t, EncryptFunc(strValue));
                        }
                    }
                }
            }
        }
    }
}
