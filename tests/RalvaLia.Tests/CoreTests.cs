/*
 * xUnit tests for the EvveVia helpers: XML config and settings files, encryption hooks on
 * settings, a self-unsubscribing event, Win32 struct layouts and OS bitness, the logger, resident
 * registration number (RRN) checks, validations, Korean number words and particles, attribute
 * texts, copy and collection helpers, and network identity. Every test that touches disk gets its
 * own folder from NewDir under ScratchRoot. The static initializer of ScratchRoot deletes the
 * previous run's folder the first time the class is used. The settings and copy tests take
 * GeneratedSerializers before and after repeated saves and loads, so an equal count shows the
 * serializer for a type was reused. The encryption test sets static EncryptFunc and DecryptFunc
 * hooks that stay set for the rest of the run, and the architecture test changes process
 * environment variables and restores them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AT.Lib.Config;
using EvveVia;
using EvveVia.Attributes;
using EvveVia.Configurations;
using EvveVia.Hangul;
using EvveVia.Log4net;
using EvveVia.SystemEnvironment;
using Xunit;

namespace RalvaLia.Tests
{
    /// <summary>EvveVia(001), EvveVia.Configurations(002), EvveVia.Log4net(005)</summary>
    public class CoreTests
    {
        /// <summary>
        /// Name goes through SetProperty so that PropertyChanged fires for it.
        /// InitializeClassOrCollection fills Values with {1, 2} only when the list is null, and the
        /// settings test expects exactly that list after both the first load and a later load.
        /// </summary>
        public class SampleSettings : XmlBaseSettings<SampleSettings>
        {
            private string _Name;
            [Text("이름")]
            public string Name { get { return _Name; } set { SetProperty(ref _Name, value); } }
            public List<int> Values { get; set; }
            public override void InitializeClassOrCollection() { if (Values == null) Values = new List<int> { 1, 2 }; }
        }

        /// <summary>
        /// The hook defaults Name to "기본" only when it is null. The per-instance test expects that
        /// default back from b.xml, which was created but never saved with a name.
        /// </summary>
        public class SampleInstanceSettings : XmlBaseSettingsNoneStatic<SampleInstanceSettings>
        {
            public string Name { get; set; }
            public override void InitializeClassOrCollection() { if (Name == null) Name = "기본"; }
        }

        /// <summary>
        /// The class is marked for encryption, but only Password carries CryptProperty. The
        /// encryption test expects User to appear in the file as plain text and Password to appear
        /// only in encrypted form.
        /// </summary>
        [UseCrypt(CRYPT.CRYPT)]
        public class SecretSettings : XmlBaseSettings<SecretSettings>
        {
            public string User { get; set; }
            [CryptProperty(CRYPT.CRYPT)]
            public string Password { get; set; }
        }

        [UseCrypt(CRYPT.CRYPT)]
        public class SecretInstanceSettings : XmlBaseSettingsNoneStatic<SecretInstanceSettings>
        {
            [CryptProperty(CRYPT.CRYPT)]
            public string Password { get; set; }
        }

        /// <summary>
        /// An empty subclass: the static CreateLogger and Log that the logger test calls come from
        /// LoggerForInheritance&lt;TestLogger&gt;.
        /// </summary>
        public class TestLogger : LoggerForInheritance<TestLogger> { }

        /// <summary>
        /// Paid carries all three attributes and Free carries none, so one member shows the
        /// attribute path and the other shows the fallbacks: the member name for GetDescription and
        /// the empty string for GetText.
        /// </summary>
        enum Fees
        {
            [Description("유료"), Text("유료 증지"), Code("A1")] Paid,
            Free,
        }

        /// <summary>The run's scratch folders, beside the test assembly; the next run starts by removing them.</summary>
        static readonly string ScratchRoot = CreateScratchRoot();

        /// <summary>
        /// Deletes the whole previous scratch tree recursively but does not recreate it; NewDir's
        /// Directory.CreateDirectory creates the missing parent folders.
        /// </summary>
        static string CreateScratchRoot()
        {
            var root = Path.Combine(Path.GetDirectoryName(typeof(CoreTests).Assembly.Location), "scratch");
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            return root;
        }

        /// <summary>Serializer assemblies the runtime has generated so far.</summary>
        static int GeneratedSerializers()
        {
            // Counts dynamic assemblies with this name. The tests take the count after the first
            // load or copy of a type and expect it unchanged after more saves and loads.
            return AppDomain.CurrentDomain.GetAssemblies().Count(a => a.IsDynamic && a.GetName().Name == "Microsoft.GeneratedCode");
        }

        internal static string NewDir()
        {
            // The "N" format gives 32 hex digits without hyphens, so every call gets a new folder
            // and no two tests share files.
            var dir = Path.Combine(ScratchRoot, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void XmlConfig_values_persist_to_file_and_read_back_by_type()
        {
            var path = Path.Combine(NewDir(), "config.xml");
            var config = new XmlConfig(path);
            Assert.True(config.SetValue(XmlConfig.Types.Int, "Device", "Baud", 115200));
            Assert.True(config.SetValue(XmlConfig.Types.Bool, "Device", "Use", true));
            Assert.True(config.SetValue(XmlConfig.Types.String, "Office", "Name", "민원실"));
            // The value "COM1" does not fit Types.Int, so SetValue is expected to refuse it and
            // return false; the key stays unwritten.
            Assert.False(config.SetValue(XmlConfig.Types.Int, "Device", "Port", "COM1"));

            // A second instance on the same path can only see these values if SetValue wrote them
            // to the file, not just kept them in memory.
            var reread = new XmlConfig(path);
            object value;
            // Section and key are given in a different case from the one written, so lookups are
            // expected to ignore case.
            Assert.True(reread.GetValue(XmlConfig.Types.Int, "DEVICE", "baud", 0, out value));
            Assert.Equal(115200, value);
            Assert.True(reread.GetValue(XmlConfig.Types.Bool, "device", "use", false, out value));
            Assert.Equal(true, value);
            Assert.True(reread.GetValue(XmlConfig.Types.String, "office", "name", "", out value));
            Assert.Equal("민원실", value);
            // 형식이 맞지 않거나 없는 키는 기본값
            Assert.False(reread.GetValue(XmlConfig.Types.Bool, "office", "name", false, out value));
            Assert.Equal(false, value);
            // Port was refused above, so the key is missing: the call returns false and value is
            // the default -1 that was passed in.
            Assert.False(reread.GetValue(XmlConfig.Types.Int, "device", "port", -1, out value));
            Assert.Equal(-1, value);
            // Sections come back lower-cased ("device", "office") whatever case they were written
            // in.
            Assert.Equal(new[] { "device", "office" }, reread.GetSections().OrderBy(s => s));
            Assert.Equal(new[] { "baud", "use" }, reread.GetKeys("Device").OrderBy(k => k));
            // An unknown section is expected to give null, not an empty list.
            Assert.Null(reread.GetKeys("Printer"));
        }

        [Fact]
        public void XmlSettings_create_on_first_load_and_save_with_backup()
        {
            var path = Path.Combine(NewDir(), "sub", "settings.xml");
            // Without the create flag, loading a missing file must throw; Assert.Throws checks for
            // exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => SampleSettings.Load(path));

            // With the flag, Load creates the file, including the missing "sub" folder.
            var settings = SampleSettings.Load(path, true);
            Assert.True(File.Exists(path));
            Assert.Equal(new[] { 1, 2 }, settings.Values);
            var generated = GeneratedSerializers();

            settings.Name = "첫째";
            settings.Save();
            settings.Name = "둘째";
            // After Save(true), the .bak file holds the previously saved "첫째" and a .txt copy
            // holds the new "둘째".
            settings.Save(true);
            Assert.Contains("첫째", File.ReadAllText(Path.ChangeExtension(path, "bak")));
            Assert.Contains("둘째", File.ReadAllText(Path.ChangeExtension(path, "txt")));
            var loaded = SampleSettings.Load(path);
            Assert.Equal("둘째", loaded.Name);
            Assert.Equal(new[] { 1, 2 }, loaded.Values);
            // 저장과 읽기를 반복해도 직렬화 어셈블리를 새로 만들지 않는다
            Assert.Equal(generated, GeneratedSerializers());
        }

        [Fact]
        public void XmlSettingsNoneStatic_keeps_path_per_instance()
        {
            var dir = NewDir();
            var first = SampleInstanceSettings.Load(Path.Combine(dir, "a.xml"), true);
            var generated = GeneratedSerializers();
            var second = SampleInstanceSettings.Load(Path.Combine(dir, "b.xml"), true);
            first.Name = "가";
            first.Save();
            Assert.Equal("가", SampleInstanceSettings.Load(Path.Combine(dir, "a.xml")).Name);
            // Each instance keeps its own FilePath, so saving first must leave b.xml with its
            // default name.
            Assert.Equal("기본", SampleInstanceSettings.Load(second.FilePath).Name);
            Assert.Equal(generated, GeneratedSerializers());
            // An instance built without Load has no path, and Save is expected to throw.
            Assert.Throws<Exception>(() => new SampleInstanceSettings().Save());
        }

        [Fact]
        public void Settings_marked_for_encryption_are_stored_encrypted_and_load_decrypted()
        {
            Func<string, string> encrypt = text => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
            Func<string, string> decrypt = text => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(text));
            // The hooks are static per settings type, so both types get them, and they stay set
            // for the rest of the run.
            SecretSettings.EncryptFunc = SecretInstanceSettings.EncryptFunc = encrypt;
            SecretSettings.DecryptFunc = SecretInstanceSettings.DecryptFunc = decrypt;
            var dir = NewDir();

            var path = Path.Combine(dir, "secret.xml");
            var settings = new SecretSettings { User = "관리자", Password = "암호1234" };
            SecretSettings.Save(settings, path, true);
            // Saving must not leave the in-memory Password in encrypted form.
            Assert.Equal("암호1234", settings.Password);
            foreach (var file in new[] { path, Path.ChangeExtension(path, "txt") })
            {
                Assert.DoesNotContain("암호1234", File.ReadAllText(file));
                Assert.Contains(encrypt("암호1234"), File.ReadAllText(file));
                Assert.Contains("관리자", File.ReadAllText(file));
            }
            Assert.Equal("암호1234", SecretSettings.Load(path).Password);

            var instance = SecretInstanceSettings.Load(Path.Combine(dir, "instance.xml"), true);
            instance.Password = "비밀";
            instance.Save();
            Assert.DoesNotContain("비밀", File.ReadAllText(instance.FilePath));
            Assert.Equal("비밀", SecretInstanceSettings.Load(instance.FilePath).Password);
        }

        [Fact]
        public void Handler_may_unsubscribe_itself_while_the_event_runs()
        {
            // The handler removes itself during the first FireEvent, so the second FireEvent must
            // not call it and calls ends at 1.
            var safeEvent = new EvveVia.Events.SafeEventNS<EventArgs>();
            int calls = 0;
            EventHandler<EventArgs> once = null;
            once = (s, e) => { calls++; safeEvent.Event -= once; };
            safeEvent.Event += once;
            safeEvent.FireEvent(this, EventArgs.Empty);
            safeEvent.FireEvent(this, EventArgs.Empty);
            Assert.Equal(1, calls);
        }

        /// <summary>
        /// COPYDATASTRUCT is a pointer-sized field, a 4-byte count, then lpData; lpData lands at 16
        /// on 64-bit after padding and at 8 on 32-bit, which is 2 × IntPtr.Size in both cases.
        /// </summary>
        [Fact]
        public void Win32_structures_and_os_architecture_as_windows_reads_them()
        {
            // 포인터 앞의 패딩은 프로세스 비트수에 맞춘다
            Assert.Equal(2 * IntPtr.Size, (int)System.Runtime.InteropServices.Marshal.OffsetOf(typeof(EvveVia.Native.COPYDATASTRUCT), "lpData"));
            // APPBARDATA starts with a 4-byte size, so hWnd is padded to offset 8 on 64-bit and
            // sits at 4 on 32-bit; the total size is 48 and 36, the sizes Windows uses.
            Assert.Equal(IntPtr.Size, (int)System.Runtime.InteropServices.Marshal.OffsetOf(typeof(EvveVia.Native.APPBARDATA), "hWnd"));
            Assert.Equal(IntPtr.Size == 8 ? 48 : 36, System.Runtime.InteropServices.Marshal.SizeOf(typeof(EvveVia.Native.APPBARDATA)));

            // 64비트 Windows의 32비트 프로세스가 보는 환경
            var names = new[] { "PROCESSOR_ARCHITECTURE", "PROCESSOR_ARCHITEW6432" };
            // Both values are saved first so that the finally block can put back the runner's
            // environment; restoring a null value removes the variable.
            var saved = names.Select(Environment.GetEnvironmentVariable).ToArray();
            try
            {
                Environment.SetEnvironmentVariable(names[0], "x86");
                Environment.SetEnvironmentVariable(names[1], "AMD64");
                // x86 together with PROCESSOR_ARCHITEW6432 is what a 32-bit process on 64-bit
                // Windows sees, so 64 is expected.
                Assert.Equal(64, Windows.GetOSArchitecture());
                // Setting the variable to null removes it, which leaves a plain 32-bit system.
                Environment.SetEnvironmentVariable(names[1], null);
                Assert.Equal(32, Windows.GetOSArchitecture());
            }
            finally
            {
                for (int i = 0; i < names.Length; i++)
                    Environment.SetEnvironmentVariable(names[i], saved[i]);
            }
        }

        [Fact]
        public void SetProperty_raises_only_on_change()
        {
            var settings = new SampleSettings();
            var names = new List<string>();
            settings.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            settings.Name = "a";
            settings.Name = "a";
            settings.Name = "b";
            // The second assignment of "a" changes nothing, so it raises no event: two events in
            // all.
            Assert.Equal(new[] { "Name", "Name" }, names);
        }

        [Fact]
        public void Logger_writes_a_dated_file_per_header()
        {
            var dir = NewDir();
            TestLogger.CreateLogger("Core", dir);
            TestLogger.Log("첫 기록");
            TestLogger.Log(new InvalidOperationException("바깥", new Exception("안쪽")));
            // The file name is the header plus today's date as yyyyMMdd plus .log, for example
            // Core20240131.log.
            var file = Path.Combine(dir, "Core" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            string text;
            // ReadWrite sharing lets the read open the file even while the logger still holds it
            // open for writing.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                text = new StreamReader(stream).ReadToEnd();
            // The message is expected to follow a tab in the log line.
            Assert.Contains("\t첫 기록", text);
            Assert.Contains("바깥", text);
            // A logged exception is expected to include its inner exception's message as well.
            Assert.Contains("안쪽", text);
        }

        [Fact]
        public void Rrn_checks_birth_century_check_digit_and_age()
        {
            Assert.Equal(new DateTime(1990, 1, 1), RrnUtils.RrnToBirthday("900101-1234568"));
            Assert.Equal(new DateTime(2001, 2, 3), RrnUtils.RrnToBirthday("010203 4"));
            Assert.Throws<Exception>(() => RrnUtils.RrnToBirthday("9a0101-1"));
            // Weighting the first twelve digits by 2–9 and then 2–5 sums to 124, and 11 − 124 mod
            // 11 = 8, which matches the last digit; the same number ending in 7 must fail.
            Assert.True(RrnUtils.IsRrnCheckBitValid("900101-1234568"));
            Assert.False(RrnUtils.IsRrnCheckBitValid("900101-1234567"));
            // The hyphenated form is accepted only when the second argument is true.
            Assert.True(RrnUtils.IsRrnText("900101-1234568", true));
            Assert.False(RrnUtils.IsRrnText("900101-1234568"));
            Assert.Throws<ArgumentException>(() => RrnUtils.IsAdultFromRRN("900101"));

            // Builds yyMMdd, then 3 for births from 2000 on and 1 before, then six zeros. The
            // check digit is not valid, so the age checks below are expected not to test it.
            Func<DateTime, string> rrn = birth => birth.ToString("yyMMdd") + (birth.Year >= 2000 ? "3" : "1") + "000000";
            var today = DateTime.Today;
            // A person becomes an adult on the 19th birthday: born exactly 19 years ago passes,
            // and born one day later fails.
            Assert.True(RrnUtils.IsAdultFromRRN(rrn(today.AddYears(-19))));
            Assert.False(RrnUtils.IsAdultFromRRN(rrn(today.AddYears(-19).AddDays(1))));

            bool underAge;
            // At exactly 17 the card check passes and reports underAge; one day younger fails; at
            // 30 it passes without underAge.
            Assert.True(RrnUtils.RrnCheckAgeToHaveResidentCardWithUnderAge(rrn(today.AddYears(-17)), out underAge));
            Assert.True(underAge);
            Assert.False(RrnUtils.RrnCheckAgeToHaveResidentCardWithUnderAge(rrn(today.AddYears(-17).AddDays(1)), out underAge));
            Assert.True(RrnUtils.RrnCheckAgeToHaveResidentCardWithUnderAge(rrn(today.AddYears(-30)), out underAge));
            Assert.False(underAge);
            // Four characters, the year and month, are enough for this check.
            Assert.True(RrnUtils.RrnCheckAgeToHaveResidentCard("9001"));
        }

        [Fact]
        public void Validations_accept_and_reject_input()
        {
            // Minimum and maximum length are inclusive: 2 characters fit 2–4, and 5 do not; null
            // fails.
            Assert.True(Validations.IsCorrectLength("ab", 2, 4));
            Assert.False(Validations.IsCorrectLength("abcde", 2, 4));
            Assert.False(Validations.IsCorrectLength(null, 3));
            Assert.True(Validations.IsKorText("결재란"));
            Assert.False(Validations.IsKorText("결재1"));
            Assert.True(Validations.IsEngNumKorHanText("A1가一"));
            Assert.False(Validations.IsNumericText(" "));
            Assert.True(Validations.IsIpAddressText("192.168.0.255"));
            // The leading zero in "01" makes the address invalid, while 255 is still accepted.
            Assert.False(Validations.IsIpAddressText("192.168.01.1"));
            Assert.True(Validations.IsBase64String("QUJD"));
            Assert.False(Validations.IsBase64String("QU JD"));
        }

        [Fact]
        public void Amount_in_korean_words_and_thousands_as_the_ledger_prints()
        {
            // The true argument adds the currency suffix 원, and groups are read per 만 (10⁴).
            Assert.Equal("일만이천삼백사십오원", Converter.Number2Hangle(12345, true));
            // Zero digits and empty groups are skipped, so 100000001 reads as 일억 plus 일.
            Assert.Equal("일억일원", Converter.Number2Hangle(100000001, true));
            Assert.Equal("삼조이십만", Converter.Number2Hangle(3000000200000, false));
            // Zero is written as 영 and still gets the suffix.
            Assert.Equal("영원", Converter.Number2Hangle(0, true));
            Assert.Equal("1,234,567", Converter.ToCommaString(1234567));
            Assert.Equal("0", Converter.ToCommaString(0));
            // Each byte is printed as two upper-case hex digits, separated by single spaces, with
            // no trailing space.
            Assert.Equal("F0 00 0A F4", Converter.HexDataToStr(new byte[] { 0xF0, 0x00, 0x0A, 0xF4 }));
        }

        [Fact]
        public void Object_particle_follows_the_final_consonant()
        {
            // 란 ends in a final consonant, so the particle is 을; 유 ends in a vowel, so it is 를.
            Assert.Equal("결재란을", "결재란".KAppendJosa(JosaType.img));
            Assert.Equal("사유를", "사유".KAppendJosa(JosaType.img));
        }

        [Fact]
        public void Enum_and_property_attributes_give_their_texts()
        {
            Assert.Equal("유료", Fees.Paid.GetDescription());
            Assert.Equal("Free", Fees.Free.GetDescription());
            Assert.Equal("유료 증지", Fees.Paid.GetText());
            Assert.Equal("A1", Fees.Paid.GetCode());
            Assert.Equal(string.Empty, Fees.Free.GetText());
            // Matching the member name ignores case.
            Assert.Equal(Fees.Free, "free".ToEnum<Fees>());
            var settings = new SampleSettings();
            Assert.Equal("이름", TextAttribute.GetText(() => settings.Name));
            // The lambda must be a plain property access; an expression built on top of a property
            // is expected to throw ArgumentException.
            Assert.Throws<ArgumentException>(() => TextAttribute.GetText(() => settings.Name.Length + 1));
        }

        [Fact]
        public void DeepCopy_and_collection_helpers()
        {
            var settings = new SampleSettings { Name = "원본", Values = new List<int> { 3 } };
            var copy = settings.DeepCopyUsingXml();
            var generated = GeneratedSerializers();
            Assert.Equal("원본", settings.DeepCopyUsingXml().Name);
            Assert.Equal(generated, GeneratedSerializers());
            // The copy's list is expected to be a separate object, so adding 4 leaves the original
            // at {3}.
            copy.Values.Add(4);
            Assert.Equal("원본", copy.Name);
            Assert.Equal(new[] { 3 }, settings.Values);
            var binary = new List<string> { "a" }.DeepCopy();
            Assert.Equal(new[] { "a" }, binary);

#pragma warning disable 618
            // Warning 618 is the use of a member marked Obsolete, which ContainsEx is expected to
            // be.
            Assert.True(new[] { "Abc" }.ContainsEx("aBC", (x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase)));
#pragma warning restore 618
            // Keys are x / 10: 1 and 2 give 0, and 11 gives 1. Each group is followed by its
            // rollup, (1+2)·100 = 300 and 11·100 = 1100, and the third argument, -1, comes last.
            var rolled = new[] { 1, 2, 11 }.WithRollup(x => x / 10, g => g.Sum() * 100, -1).ToList();
            Assert.Equal(new[] { 1, 2, 300, 11, 1100, -1 }, rolled);
            var unnamed = new[] { new SampleSettings(), new SampleSettings(), new SampleSettings { Name = "가" } };
            // The two settings without a name compare equal by their null Name, leaving 2 distinct
            // items.
            Assert.Equal(2, unnamed.Distinct(new EvveVia.Extensions.GenericCompare<SampleSettings>(x => x.Name)).Count());

            var items = new ObservableCollection<int>(Enumerable.Range(1, 25));
            int page, pages;
            // 25 items at 10 per page make 3 pages. The requested page 5 is clamped to page 3,
            // which holds 21–25.
            Assert.Equal(new[] { 21, 22, 23, 24, 25 }, items.Paging(5, out page, out pages, 10));
            Assert.Equal(new[] { 3, 3 }, new[] { page, pages });
            // Page 0 is clamped up to page 1, which holds a full 10 items.
            Assert.Equal(10, items.Paging(0, out page, out pages, 10).Count);
            Assert.Equal(1, page);
            Assert.Equal(new[] { 5, 10 }, items.Filter(x => x % 5 == 0).Take(2));
            // Only the last or only the first match of "-" is replaced.
            Assert.Equal("a-b+c", "a-b-c".Replace("-", "+", StringExtension.ReplaceOptions.Last));
            Assert.Equal("a+b-c", "a-b-c".Replace("-", "+", StringExtension.ReplaceOptions.First));
        }

        [Fact]
        public void Network_identity_of_this_machine()
        {
            Assert.Equal(System.Net.Dns.GetHostName(), Network.GetHostName());
            Assert.NotNull(System.Reflection.Assembly.GetEntryAssembly());
            // Every local address must pass the IP validation; an empty list also passes
            // Assert.All.
            Assert.All(Network.GetLocalIPAddress(), ip => Assert.True(Validations.IsIpAddressText(ip)));
        }
    }
}
