/*
 * Runs the application's jobs without windows. It imports a day from At50Simulator through
 * RecordManager, saves and reopens closed days in Database's per-year MDB files, and loads and
 * saves the settings and key-map XML files. It also covers the setting screen's sign-name and
 * key-map commands, per-fee grouping in RecordViewModel, card cash arithmetic, and both Excel
 * exports, which are read back with NPOI. The tests share files on disk. Tests that need a known
 * state first delete the FilePathDefines files or the yearly MDBs, so that Load or RecordManager
 * starts over. View models get null where a window would go.
 */
using System;
using System.IO;
using System.Linq;
using EvveVia.Devices.AutoStamper.AT50;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using RalvaLia.Excel;
using RalvaLia.Model;
using RalvaLia.ViewModel;
using Xunit;
using IssueRecord = RalvaLia.Model.IssueRecord;

namespace RalvaLia.Tests
{
    /// <summary>RalvaLia(007): the jobs under its screens, joined as its commands join them</summary>
    public class RalvaLiaTests
    {
        /// <summary>
        /// Reads one device day inside its own simulator and stamps it with the fixed import time
        /// 2024-03-06 09:30:15, which later asserts compare against.
        /// </summary>
        static IssueRecord ImportFromDevice(int index)
        {
            using (new At50Simulator(At50Simulator.Records))
            {
                return new RecordManager().GetDeviceRecord(index, new DateTime(2024, 3, 6, 9, 30, 15));
            }
        }

        /// <summary>
        /// Deletes every yearly MDB file that Database reports before making the manager, so days
        /// saved by other tests do not show up in the date lists.
        /// </summary>
        static RecordManager FreshDatabase()
        {
            foreach (var year in Database.GetMdbFileYears())
                File.Delete(Database.GetMdbPath(year));
            return new RecordManager();
        }

        [Fact]
        public void Import_a_day_from_the_device_with_key_names()
        {
            // Deleting the key map makes Load build a fresh one. Slots 0 and 2 (keys 1 and 3) are
            // then named and saved, so the refresh below can apply those names.
            File.Delete(FilePathDefines.KeyMapXml);
            var keyMap = KeyMapXml.Load();
            keyMap.KeyMap.KeyMap[0].CertName = "주민등록등본";
            keyMap.KeyMap.KeyMap[2].CertName = "무료 등본";
            keyMap.Save();
            var main = new MainViewModel(null);

            IssueRecord record;
            using (new At50Simulator(At50Simulator.Records))
            {
                // DeviceIndexView의 순서: 한 관리자로 목록을 읽고, 고른 날을 읽는다
                var manager = new RecordManager();
                Assert.Equal(new[] { 2, 7, 9 }, manager.GetDeviceIndexs().Select(i => i.Index));
                record = manager.GetDeviceRecord(7, new DateTime(2024, 3, 6, 9, 30, 15));
                // An error reply for index 9 surfaces from GetDeviceRecord as an Exception.
                Assert.Throws<Exception>(() => manager.GetDeviceRecord(9, DateTime.Now));
            }
            // Once RecordView and DataLoaded are set, RefreshKeyMapCommand writes the saved key
            // names onto this same record's rows, as the CertName assert shows.
            main.RecordView = new RecordViewModel(null, record);
            main.DataLoaded = true;
            main.RefreshKeyMapCommand.Execute(null);

            Assert.Equal(new DateTime(2024, 3, 5), record.IssueDate);
            Assert.Equal(new DateTime(2024, 3, 6, 9, 30, 15), record.ImportDateTime);
            // A device import has no CreateDateTime until it is saved.
            Assert.Null(record.CreateDateTime);
            // The device's integer totals arrive as decimals, and the issue date becomes a
            // yyyyMMdd string.
            Assert.Equal(new object[] { "20240305", 20, 9600m, 2, 1000m, 18, 8600m, 30000m, 159600m, 150000m },
                new object[] { record.Summary.IssueDate, record.Summary.TotalCount, record.Summary.TotalFee, record.Summary.DeficitCount, record.Summary.DeficitFee,
                    record.Summary.ActualCount, record.Summary.ActualFee, record.Summary.MonthlyFee, record.Summary.AnnuallyFee, record.Summary.PrevAnnuallyFee });
            // The card total starts as the day's actual fee, 8600.
            Assert.Equal(8600m, record.Card.TotalAmount);
            // 키 번호 순, 자유금액(0번)은 마지막
            Assert.Equal(new[] { 1, 2, 3, 4, 0 }, record.Record.Select(r => r.KeyNo));
            // Keys without a saved name get an empty string. FeeType is empty for paid rows and
            // shows 무료 or Fax only where the device typed them so.
            Assert.Equal(new[] { "주민등록등본", "", "무료 등본", "", "" }, record.Record.Select(r => r.CertName));
            Assert.Equal(new[] { "", "", "무료", "Fax", "" }, record.Record.Select(r => r.FeeType));
            // ActualAmount for key 1 is 10 actual copies at 500, which is 5000.
            Assert.Equal(5000m, record.Record.First().ActualAmount);
        }

        [Fact]
        public void Close_a_day_then_list_and_reopen_it()
        {
            var manager = FreshDatabase();
            var record = ImportFromDevice(7);
            record.Record.First().CertName = "등본 \"원본\"";
            record.Card.CreditAmount = 3000m;
            record.Card.TCardAmount = 600m;

            var first = manager.InsertRecord(record);
            // The pause keeps the two save times at least a second apart, because saved times are
            // compared only down to the second.
            System.Threading.Thread.Sleep(1100);
            record.Card.CreditAmount = 4000m;
            // The same record object is saved again with CreateDateTime reset to null, and the
            // second save time must come out later than the first.
            var second = manager.InsertRecord(ImportFromDeviceWith(record));
            Assert.True(second > first);
            manager.InsertRecord(ImportFromDevice(2));

            // GetRecordDates lists each saved day once, in date order. The 5 March entry carries
            // the later save's time, its actual count 18 and its actual fee 8600.
            var dates = manager.GetRecordDates(2024);
            Assert.Equal(new[] { "20240304", "20240305" }, dates.Select(d => d.IssueDateString));
            Assert.Equal(second.ToString("yyyyMMddHH:mm:ss"), dates[1].CreateDateString + dates[1].CreateTimeString);
            Assert.Equal(new int?[] { 1, 18 }, dates.Select(d => d.ActualCount));
            Assert.Equal(8600m, dates[1].ActualFee);

            var last = manager.GetLastRecord(new DateTime(2024, 3, 5));
            Assert.Equal(second.ToString("yyyyMMddHH:mm:ss"), last.CreateDateTime.Value.ToString("yyyyMMddHH:mm:ss"));
            Assert.Equal(new DateTime(2024, 3, 6, 9, 30, 15), last.ImportDateTime);
            Assert.Equal(record.Record.Select(r => r.KeyNo + r.CertName + r.FeeType + r.UnitFee + "/" + r.TotalCount + "/" + r.DeficitCount),
                last.Record.Select(r => r.KeyNo + r.CertName + r.FeeType + r.UnitFee + "/" + r.TotalCount + "/" + r.DeficitCount));
            // GetLastRecord returns the second save. Cash is the total less credit and T-card:
            // 8600 - 4000 - 600 = 4000.
            Assert.Equal(new[] { 8600m, 4000m, 600m, 4000m }, new[] { last.Card.TotalAmount, last.Card.CreditAmount, last.Card.TCardAmount, last.Card.CashAmount });
            Assert.Equal(159600m, last.Summary.AnnuallyFee);
            // GetRecords returns both saves of the day, and each keeps the device import time.
            Assert.Equal(new[] { new DateTime(2024, 3, 6, 9, 30, 15), new DateTime(2024, 3, 6, 9, 30, 15) },
                manager.GetRecords(new DateTime(2024, 3, 5)).Select(r => r.ImportDateTime));

            // Asking for a day that was never saved throws. CreateEmptyRecord instead gives a
            // record with no rows and no save time, with only the date filled in.
            Assert.Throws<Exception>(() => manager.GetLastRecord(new DateTime(2024, 3, 7)));
            var empty = manager.CreateEmptyRecord(new DateTime(2024, 3, 7));
            Assert.Empty(empty.Record);
            Assert.Null(empty.CreateDateTime);
            Assert.Equal("20240307", empty.Summary.IssueDate);
            // A year with no database file, here 1999, is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => manager.GetRecordDates(1999));
        }

        static IssueRecord ImportFromDeviceWith(IssueRecord record)
        {
            // Clears the save time on the given record and returns the same object, so it reads
            // like a fresh import.
            record.CreateDateTime = null;
            return record;
        }

        [Fact]
        public void Settings_and_key_map_files_are_created_on_first_load_and_saved()
        {
            // Both files are deleted, so Load has to write new ones with defaults. The default
            // FreeFeeText is 프리.
            File.Delete(FilePathDefines.SettingXml);
            File.Delete(FilePathDefines.KeyMapXml);
            var settings = SettingsXml.Load();
            Assert.True(File.Exists(FilePathDefines.SettingXml));
            Assert.Equal("프리", settings.Setting.FreeFeeText);
            settings.Setting.DeptName = "민원봉사과";
            settings.Setting.SignNames = new[] { "담당", "팀장" };
            settings.Save();
            var reloaded = SettingsXml.Load().Setting;
            Assert.Equal("민원봉사과", reloaded.DeptName);
            Assert.Equal(new[] { "담당", "팀장" }, reloaded.SignNames);

            var keyMap = KeyMapXml.Load();
            // A fresh key map holds 99 entries for keys 1 to 99, so array slot 0 is key 1.
            Assert.Equal(99, keyMap.KeyMap.KeyMap.Length);
            Assert.Equal(99, keyMap.KeyMap.KeyMap.Last().Key);
            keyMap.KeyMap.KeyMap[0].CertName = "주민등록등본";
            keyMap.Save();
            Assert.Equal("주민등록등본", KeyMapXml.Load().KeyMap.KeyMap.Single(k => k.Key == 1).CertName);
        }

        [Fact]
        public void Setting_screen_orders_sign_names_and_clears_key_names()
        {
            File.Delete(FilePathDefines.SettingXml);
            File.Delete(FilePathDefines.KeyMapXml);
            var xml = SettingsXml.Load();
            xml.Setting.SignNames = new[] { "담당", "팀장", "과장" };
            xml.Save();

            // SettingViewModel reads the saved three names. Moving index 0 up, moving the last
            // index down, or passing null all leave the order unchanged.
            var view = new SettingViewModel(null);
            view.MoveUpSignCommand.Execute(0);
            view.MoveDownSignCommand.Execute(2);
            view.MoveDownSignCommand.Execute(null);
            Assert.Equal(new[] { "담당", "팀장", "과장" }, view.Setting.SignNames);
            // Moving index 2 up swaps 과장 with 팀장. Deleting 담당 by its text then leaves 과장, 팀장.
            view.MoveUpSignCommand.Execute(2);
            view.DeleteSignCommand.Execute("담당");
            Assert.Equal(new[] { "과장", "팀장" }, view.Setting.SignNames);

            view.KeyMap[0].CertName = "등본";
            view.KeyMap[1].CertName = "초본";
            // DeleteKeyMapCommand blanks the given entry's name instead of removing the entry, so
            // the next key keeps 초본. DeleteAllKeyMapCommand blanks every name.
            view.DeleteKeyMapCommand.Execute(view.KeyMap[0]);
            Assert.Equal(new[] { "", "초본" }, view.KeyMapSetting.KeyMap.Take(2).Select(k => k.CertName));
            view.DeleteAllKeyMapCommand.Execute(null);
            Assert.All(view.KeyMapSetting.KeyMap, k => Assert.Equal("", k.CertName));
        }

        [Fact]
        public void Per_fee_view_groups_rows_by_fee()
        {
            var record = ImportFromDevice(7);
            // Appends a sixth row for key 5, also at 500, so two rows now share the 500 fee.
            record.Record = record.Record.Concat(new[] { new TableRecord { KeyNo = 5, UnitFee = 500m, TotalCount = 4, DeficitCount = 1, ActualCount = 3 } }).ToArray();
            var view = ViewOf(record);
            view.ShowRecordPerFee = false;
            // Without grouping, every row is listed. With grouping, rows that share a UnitFee
            // merge, so 6 rows become 5.
            Assert.Equal(6, view.RecordList.Count());
            view.ShowRecordPerFee = true;
            var perFee = view.RecordList.ToArray();
            Assert.Equal(5, perFee.Length);
            var fee500 = perFee.Single(r => r.UnitFee == 500m);
            // The 500 group adds key 1 (12, 2, 10) to key 5 (4, 1, 3), giving 16, 3, 13. A merged
            // row shows no key name.
            Assert.Equal(new[] { 16, 3, 13 }, new[] { fee500.TotalCount, fee500.DeficitCount, fee500.ActualCount });
            Assert.Equal(string.Empty, fee500.CertNameWithKey);
            // The annual fee is shown with a backslash, thousands separators and its Korean
            // reading.
            Assert.Equal("\\159,600 (일십오만구천육백원)", view.AnnuallyFeeKorean);
        }

        [Fact]
        public void Card_amounts_leave_the_rest_as_cash()
        {
            // CashAmount is what remains after credit and T-card: 10000 - 3000 - 1500 = 5500.
            // Setting TCardAmount raises change events for itself and then for CashAmount.
            var card = new TableCard { TotalAmount = 10000m, CreditAmount = 3000m };
            var changed = new System.Collections.Generic.List<string>();
            card.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            card.TCardAmount = 1500m;
            Assert.Equal(5500m, card.CashAmount);
            Assert.Equal(new[] { "TCardAmount", "CashAmount" }, changed);
            // The XML deep copy is independent of the original. Its credit of 9000 gives cash
            // 10000 - 9000 - 1500 = -500, with no floor at zero, and the original keeps 3000.
            var copy = card.DeepCopyUsingXml();
            copy.CreditAmount = 9000m;
            Assert.Equal(-500m, copy.CashAmount);
            Assert.Equal(3000m, card.CreditAmount);
        }

        [Fact]
        public void Both_excel_exports_are_written_and_read_back()
        {
            var record = ImportFromDevice(7);
            record.Record.First().CertName = "주민등록등본";
            record.Card.CreditAmount = 3000m;
            var setting = new Setting { DeptName = "민원봉사과", OfficerName = "홍길동", MachineId = "AT50-01", UsingCardAmount = true };
            var dir = CoreTests.NewDir();
            var view = ViewOf(record);
            // The per-fee export gets the grouped RecordList, and the cert-name export below gets
            // the ungrouped list.
            view.ShowRecordPerFee = true;

            var perFee = Path.Combine(dir, "perfee.xls");
            ExcelPerFee.SaveToExcel(setting, record, view.RecordList, perFee);
            var sheet = Read(perFee);
            Assert.Equal("수입증지 발행 관리 대장", sheet.GetRow(0).GetCell(0).StringCellValue);
            // The title on row 0 is merged across columns 0 to 6.
            Assert.Contains(Enumerable.Range(0, sheet.NumMergedRegions).Select(sheet.GetMergedRegion), m => m.FirstRow == 0 && m.FirstColumn == 0 && m.LastColumn == 6);
            Assert.Equal("부서명 : 민원봉사과", Cell(sheet, "부서명 : 민원봉사과").StringCellValue);
            var fee500 = RowOf(sheet, "500원");
            // Columns 1 to 6 of the 500 row hold issued 12 and 6000, deficit 2 and 1000, and
            // actual 10 and 5000. Amount cells use the #,##0원 format.
            Assert.Equal(new[] { 12.0, 6000, 2, 1000, 10, 5000 }, Enumerable.Range(1, 6).Select(c => fee500.GetCell(c).NumericCellValue));
            Assert.Equal("#,##0원", fee500.GetCell(2).CellStyle.GetDataFormatString());
            Assert.Contains("\\159,600 (일십오만구천육백원)", Texts(sheet));
            var card = RowOf(sheet, "신용카드");
            // In the card row, credit 3000 is in column 2, T-card 0 in column 4, and cash 5600 in
            // column 6, which is 8600 - 3000.
            Assert.Equal(new[] { 3000.0, 0, 5600 }, new[] { 2, 4, 6 }.Select(c => card.GetCell(c).NumericCellValue));

            var withCert = Path.Combine(dir, "cert.xls");
            view.ShowRecordPerFee = false;
            ExcelWithCertName.SaveToExcel(setting, record, view.RecordList, withCert);
            sheet = Read(withCert);
            // Rows are found by their label, which here is the key number in brackets plus the
            // name. The fee sits in column 1, centred, so the six figures move to columns 2 to 7.
            var certRow = RowOf(sheet, "[1] 주민등록등본");
            Assert.Equal("500원", certRow.GetCell(1).StringCellValue);
            Assert.Equal(new[] { 12.0, 6000, 2, 1000, 10, 5000 }, Enumerable.Range(2, 6).Select(c => certRow.GetCell(c).NumericCellValue));
            Assert.Equal(HorizontalAlignment.Center, certRow.GetCell(1).CellStyle.Alignment);
            Assert.Equal(BorderStyle.Medium, certRow.GetCell(0).CellStyle.BorderLeft);
        }

        /// <summary>The record view the main screen shows; built without a window, which WPF would need.</summary>
        static RecordViewModel ViewOf(IssueRecord record)
        {
#pragma warning disable 618
            // Warning 618 concerns obsolete members, which is what the parameterless constructor
            // is marked as.
            var view = new RecordViewModel();
#pragma warning restore 618
            // Each part of the record is assigned onto the view's own Record object instead of
            // replacing it.
            view.Record.IssueDate = record.IssueDate;
            view.Record.ImportDateTime = record.ImportDateTime;
            view.Record.CreateDateTime = record.CreateDateTime;
            view.Record.Summary = record.Summary;
            view.Record.Record = record.Record;
            view.Record.Card = record.Card;
            return view;
        }

        static ISheet Read(string path)
        {
            // Loads the workbook from the stream and returns its first sheet. The stream is closed
            // once the load returns.
            using (var stream = File.OpenRead(path))
                return new HSSFWorkbook(stream).GetSheetAt(0);
        }

        static System.Collections.Generic.IEnumerable<ICell> AllCells(ISheet sheet)
        {
            // Goes through row numbers up to LastRowNum and skips rows that were never created,
            // which come back null.
            for (int r = 0; r <= sheet.LastRowNum; r++)
                if (sheet.GetRow(r) != null)
                    foreach (var cell in sheet.GetRow(r).Cells)
                        yield return cell;
        }

        static System.Collections.Generic.IEnumerable<string> Texts(ISheet sheet)
        {
            return AllCells(sheet).Where(c => c.CellType == CellType.String).Select(c => c.StringCellValue);
        }

        static ICell Cell(ISheet sheet, string text)
        {
            // Returns the first string cell with exactly this text. First throws when no cell
            // matches.
            return AllCells(sheet).First(c => c.CellType == CellType.String && c.StringCellValue == text);
        }

        static IRow RowOf(ISheet sheet, string text)
        {
            // Returns the whole row that holds the labelled cell, so callers can read cells by
            // column.
            return sheet.GetRow(Cell(sheet, text).RowIndex);
        }
    }
}
