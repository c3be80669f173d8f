/*
 * Gives settings classes XML file persistence: a derived class passes itself as T, Load
 * deserializes a file into a T and Save writes one back, both under one lock for that T. Load
 * stores the path in the static FilePath, so the parameterless instance Save writes to whichever
 * file was loaded last for that T. When T carries UseCrypt(CRYPT.CRYPT), string properties marked
 * CryptProperty(CRYPT.CRYPT) pass through EncryptFunc on save and DecryptFunc on load.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace EvveVia.Configurations {
    // 주될 관점 ; T 개체는 명령줄에서 인스턴스 변수로 유지
    // 역직렬화 단계 동시 호출을 막아 줄 것.
    public abstract class XmlBaseSettings<T> : Bases.BindableBaseExtend where T : class, new() {
        // 동시 조회시 lock
        static object instanceGuard = new object();
        // 외부에서 암호화,복호화 할 수 있도록 함수 지정가능 하도록 프로퍼티 선언
        public static Func<string, string> EncryptFunc { get; set; }
        /// <summary>
        /// Each closed generic type has its own copy of these delegates. Both must be assigned
        /// before a crypt-marked T with nonblank marked values is saved or loaded, because they are
        /// invoked without a null check and the resulting exception is wrapped by Save or Load.
        /// </summary>
        public static Func<string, string> DecryptFunc { get; set; }

        /// <summary>
        /// Load함수를 호출하면서 할당 한 파일 경로, 파라미터 없이 저장함수 호출시 해당 경로에 파일 저장 
        /// </summary>
        public static string FilePath { get; protected set; }
        // 파생 클래스 상속 후 저장 해당 함수 오버라이드 해야 함(외부에서 호출)
        public virtual void InitializeClassOrCollection() {}
        /// <summary>
        /// 현재 설정된 파일에 저장
        /// </summary>
        public void Save(bool useBackup = false) { Save(this, FilePath, useBackup); }
        /// <summary>
        /// The instance Save reaches this overload because this is typed as the base class. If the
        /// object is not a T, the cast yields null and nothing is written.
        /// </summary>
        void Save(object obj, string filepath, bool useBackup = false) {
            var t = obj as T;
            if (t != null)
                XmlBaseSettings<T>.Save(t, filepath, useBackup);
        }
        /// <summary>
        /// 불변 클래스 이므로 인스턴스 멤버로 사용하려면 에디터보호 색션을 속성 멤버 처리 해야 함. 
        /// Save함수에 this를 첫 번째 파라미터로 넘기면 XmlSerialize 작업 가능
        /// </summary>
        /// <param name="pSettings"></param>
        /// <param name="fileName"></param>
        public static void Save(T pSettings, string fileName, bool useBackup = false) {
            // The lock is static per closed generic type, so saves and loads for one T never
            // overlap, while each different T has its own lock.
            lock (instanceGuard) {
                TextWriter twriter = null;
                XmlSerializer xmlSerializer = null;
                try {
                    xmlSerializer = new XmlSerializer(typeof(T));
                    // 암호화 대상 클래스는 사본의 표시된 속성을 암호화하여 저장, 원본 개체는 평문 유지
                    if (CheckCryptClass(pSettings)) {
                        pSettings = pSettings.DeepCopyUsingXml();
                        foreach (var property in typeof(T).GetProperties())
                            EncryptProperty(property, pSettings);
                    }
                    // With backup on, saving settings.xml first copies the existing file to
                    // settings.bak. It then writes the same XML (encrypted if the class uses
                    // crypt) to settings.txt. Any failure here is swallowed so the main write
                    // still runs.
                    if (useBackup) {
                        try {
                            if (File.Exists(fileName)) // 백업 파일 만들기, 원본 자리에 cpy 추가하여 저장, 확장명 -> .bak
                            {
                                var cpyName = Path.ChangeExtension(fileName, "bak");
                                File.WriteAllBytes(cpyName, File.ReadAllBytes(fileName));
                            }
                            var txtName = Path.ChangeExtension(fileName, "txt");
                            using (var txtWriter = new StringWriter()) {
                                xmlSerializer.Serialize(txtWriter, pSettings);
                                File.WriteAllText(txtName, txtWriter.ToString());
                            }
                        }
                        catch (Exception) { } // 백업기능이 저장 어느 부분 관련 없음
                    }
                    // StreamWriter creates the file or overwrites it from the start. Any exception
                    // is rethrown wrapped with the type name and file name, keeping the original
                    // as the inner exception.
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
        /// FilePath is assigned before anything else, so it changes even when the load then fails.
        /// </summary>
        public static T Load(string fileName, bool createNew = false) {
            lock (instanceGuard)
                try {
                    FilePath = fileName;

                    // A missing file is either reported by an exception or, with createNew, built
                    // from a new T. In that case InitializeClassOrCollection runs, the file is
                    // saved, and the parent directory is created only when the path has one; for a
                    // bare name like a.xml it is empty. The new object is returned without being
                    // read back.
                    if (!File.Exists(fileName)) {
                        if (createNew) {
                            var directory = Path.GetDirectoryName(fileName);
                            if (!string.IsNullOrEmpty(directory))
                                Directory.CreateDirectory(directory);
                            T tempObj = new T();
                            (tempObj as XmlBaseSettings<T>)?.InitializeClassOrCollection(); // 파생클래스에서 오버라이드된 함수가 실행될 것...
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
                    finally { if (sreader != null) sreader.Close(); }
                    // Decryption runs before InitializeClassOrCollection, so the override sees
                    // plain values, and the returned object holds decrypted strings.
                    if (CheckCryptClass(obj))
                        foreach (var property in typeof(T).GetProperties())
                            DecryptProperty(property, obj);
                    (obj as XmlBaseSettings<T>)?.InitializeClassOrCollection();
                    return obj;
                }
                catch (Exception ex) { throw new Exception(string.Format("{0}을 읽는 중 예외 발생(파일명:{1})-{2}", typeof(T).ToString(), fileName, ex.Message), ex); }
        }
        /// <summary>
        /// Only attributes declared on T itself are read, not those of its base classes. The first
        /// UseCryptAttribute decides, and a type without one counts as not encrypted.
        /// </summary>
        private static bool CheckCryptClass(T settings) {
            foreach (var attr in typeof(T).GetCustomAttributes(false)) {
                if (attr as UseCryptAttribute != null)
                    if (  (attr as UseCryptAttribute).Crypt == CRYPT.CRYPT )
                        return true;
                    else
                        return false;
            }
            return false;
        }

        /// <summary>
        /// Only string properties are touched. For a property marked CryptProperty(CRYPT.CRYPT), a
        /// null, empty or whitespace value is left unchanged; otherwise it is replaced in place
        /// with DecryptFunc's result.
        /// </summary>
        private static void DecryptProperty(PropertyInfo property, T t) {
            if (property.PropertyType == typeof(string)) {
                foreach (var attr in property.GetCustomAttributes(true)) {
                    if (attr is CryptPropertyAttribute) {
                        if ((attr as CryptPropertyAttribute).Crypt == CRYPT.CRYPT) {
                            var value = property.GetValue(t);
                            var strValue = value as string;
                            if (!string.IsNullOrWhiteSpace(strValue))
                                  property.SetValue(t, DecryptFunc(strValue) );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors DecryptProperty using EncryptFunc. Blank strings stay blank in the file and
        /// therefore load back unchanged.
        /// </summary>
        private static void EncryptProperty(PropertyInfo property, T t) {
            if (property.PropertyType == typeof(string)) {
                foreach (var attr in property.GetCustomAttributes(true)) {
                    if (attr is CryptPropertyAttribute) {
                        if ((attr as CryptPropertyAttribute).Crypt == CRYPT.CRYPT) {
                            var value = property.GetValue(t);
                            var strValue = value as string;
                            if (!string.IsNullOrWhiteSpace(strValue))
                                  property.SetValue(t, EncryptFunc(strValue) );
                        }
                    }
                }
            }
        }
    }
}
