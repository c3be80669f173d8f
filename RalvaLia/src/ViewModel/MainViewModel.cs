/*
 * Drives the main window: commands load an issue record from the device index dialog or the
 * database dialog into a RecordViewModel. Further commands let the user edit card amounts, remap
 * certificate names, export to Excel or XPS, reprint, and run the closing that stores the record
 * and prints its report. Setting and KeyMap are read from their XML files in LoadSetting, both at
 * construction and again after the settings dialog, and each export and print passes that Setting
 * on. NeedClosing tracks whether the shown record still has to be closed: loads and edits set it,
 * and a successful closing clears it. Most commands read RecordView.Record directly, so they
 * expect a record to have been loaded first.
 */
using EvveVia.Bases;
using RalvaLia.Excel;
using RalvaLia.Model;
using RalvaLia.Report;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace RalvaLia.ViewModel
{
    class MainViewModel : BindableBaseExtend
    {
        #region Fields

        /// <summary>
        /// Starts true. Loading or editing a record sets it true again, and it becomes false after
        /// a successful closing or when a database record already has a closing time.
        /// </summary>
        private bool _NeedClosing = true;
        /// <summary>
        /// Maps a key number to a certificate name and is rebuilt on each LoadSetting; KeyMapping
        /// copies these names onto record rows.
        /// </summary>
        public Dictionary<int, string> KeyMap;
        
        private Setting Setting; //설정
        public Window Owner;
        /// <summary>
        /// Stores closed records; ProcessClosingCommand inserts the current record through it
        /// before printing.
        /// </summary>
        public RecordManager manager = new RecordManager();

        #endregion

        /// <summary>
        /// Design-time constructor: it fills placeholder setting text and an empty RecordViewModel
        /// and turns ShowAdminMode on, which the runtime constructor does not do.
        /// </summary>
        [Obsolete("디자인용으로만 사용")]
        public MainViewModel()
        {
            RecordView = new RecordViewModel();

            //설정 치환
            Setting = new Setting();
            Setting.MachineId = "기기번호"; //기기번호
            Setting.DeptName = "부서명"; //부서명
            Setting.OfficerName = "담당자명"; //담당자명
            Setting.UsingCardAmount = true;

            ShowAdminMode = true;             
        }

        public MainViewModel(Window owner)
        {
            Owner = owner;
            // Settings must be loaded before the next line reads ShowPerRecordFee.
            LoadSetting();
            // Seeds the static default, so each RecordViewModel created later starts in the saved
            // per-fee mode; RecordViewModel copies it in its field initializer.
            RecordViewModel.GlobalShowRecordPerFee = Setting.ShowPerRecordFee;
        }

        /// <summary>
        /// Reads both XML files, replaces Setting and KeyMap, and pushes FreeFeeText into the
        /// static TableRecord.FreeFeeText so that all rows share it.
        /// </summary>
        private void LoadSetting()
        {
            //설정
            var settingXml = SettingsXml.Load();
            Setting = settingXml.Setting;

            TableRecord.FreeFeeText = Setting.FreeFeeText;

            var keymapXml = KeyMapXml.Load();
            // ToDictionary throws ArgumentException if two key-map entries share a Key. Entries
            // whose CertName is empty are kept and will blank row names in KeyMapping.
            KeyMap = keymapXml.KeyMap.KeyMap.ToDictionary(item => item.Key, item => item.CertName);
        }

        #region Binding

        public RecordViewModel RecordView
        {
            get { return _RecordView; }
            set { SetProperty(ref _RecordView, value); }
        }
        RecordViewModel _RecordView = null;
        public bool ShowAdminMode { get; private set; }
        /// <summary>
        /// These wrappers read Setting on each get and raise no change notice of their own; after a
        /// reload, SettingCommand refreshes the bindings with UpdatedAllProperty.
        /// </summary>
        public string MachineId { get { return Setting.MachineId; } }
        public string DeptName { get { return Setting.DeptName; } }
        public string OfficerName { get { return Setting.OfficerName; } }
        public bool UseCardAmount { get { return Setting.UsingCardAmount; } }
        /// <summary>
        /// True only while ProcessClosingCommand runs; its finally block clears it.
        /// </summary>
        public bool IsPrinting
        {
            get { return _IsPrinting; }
            set { SetProperty(ref _IsPrinting, value); }
        }
        private bool _IsPrinting = false;
        public bool NeedClosing
        {
            get { return _NeedClosing; }
            set { SetProperty(ref _NeedClosing, value); }
        }
        /// <summary>
        /// Either load command sets it true; RefreshKeyMapCommand does nothing until then.
        /// </summary>
        public bool DataLoaded
        {
            get { return _DataLoaded; }
            set { SetProperty(ref _DataLoaded, value); }
        }
        private bool _DataLoaded = false;

        #endregion

        #region Commands

        public ICommand InputCardAmountCommand
        {
            get
            {
                if (_InputCardAmountCommand == null)
                {
                    _InputCardAmountCommand = new DelegateCommand(() =>
                        {
                            // Returns quietly when no record has been loaded.
                            if (RecordView == null) return;
                            
                            var view = new View.InputCardAmountView(RecordView.CardRecord);
                            view.Owner = Owner;
                            if ((view.ShowDialog() ?? false))
                            {
                                // This is tested before DataChanged, which clears CreateDateTime;
                                // swapping the two would hide this notice for a record that was
                                // already closed.
                                if(RecordView.Record.CreateDateTime != null)
                                    MessageBox.Show("카드 금액이 변경되었습니다.\r\n마감 버튼을 눌러 재마감하여 주십시오.", "카드 금액 변경", MessageBoxButton.OK, MessageBoxImage.Information);
                                // Marks the record unclosed and rebuilds the grid, so the changed
                                // card amount has to be closed again.
                                RecordView.DataChanged();

                                NeedClosing = true;
                            }
                        }
                    );
                }

                return _InputCardAmountCommand;
            }
        }
        private ICommand _InputCardAmountCommand;

        /// <summary>인덱스서버 데이터 가져오기 명령
        /// </summary>
        public ICommand DeviceDataCommand
        {
            get 
            {
                if (_DeviceDataCommand == null)
                {
                    _DeviceDataCommand = new DelegateCommand(() =>
                        {
                            var view = new View.DeviceIndexView();
                            view.Owner = Owner;

                            if ((view.ShowDialog() ?? false))
                            {
                                var record = view.SelectedRecord;
                                // Device records get certificate names from the key map before the
                                // view model is built; database records below are shown as stored.
                                KeyMapping(record);
                                RecordView = new RecordViewModel(Owner, record);
                                DataLoaded = true;
                                NeedClosing = true;
                            }
                        }
                    );
                }

                return _DeviceDataCommand; 
            }
        }
        private ICommand _DeviceDataCommand;


        /// <summary>데이터베이스에서 가져오기 명령
        /// </summary>
        public ICommand DatabaseDataCommand
        {
            get 
            {
                if (_DatabaseDataCommand == null)
                {
                    _DatabaseDataCommand = new DelegateCommand(() =>
                        {
                            var view = new View.DatabaseListView();
                            view.Owner = Owner;

                            if ((view.ShowDialog() ?? false))
                            {
                                RecordView = new RecordViewModel(Owner, view.SelectedRecord);
                                DataLoaded = true;
                                // A stored record that already has a closing time needs no new
                                // closing, while one without a closing time does.
                                NeedClosing = (view.SelectedRecord.CreateDateTime == null);
                            }
                        }
                    );
                }

                return _DatabaseDataCommand; 
            }
        }
        private ICommand _DatabaseDataCommand;

        /// <summary>보고서 보기 명령
        /// </summary>
        public ICommand ShowReportCommand
        {
            get 
            {                
                if (_ShowReportCommand == null)
                {
                    _ShowReportCommand = new DelegateCommand(() =>
                        {
                            // Reports are looked up in a subfolder named by the four-digit current
                            // year under ReportPath, so only the current year's folder can be
                            // opened.
                            var reportPath = Path.Combine(FilePathDefines.ReportPath, DateTime.Now.ToString("yyyy"));

                            if (!Directory.Exists(reportPath))
                            {                                
                                System.Windows.MessageBox.Show(Owner, "보고서 폴더가 존재하지 않습니다.\r\n보고서 출력 내역이 없을 경우 발생합니다.", "보고서 폴더 없음", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                            // Process.Start with a folder path hands the path to the shell, which
                            // opens the folder in a file browser.
                            Process.Start(reportPath); 
                        }
                    );
                }

                return _ShowReportCommand; 
            }
        }
        private ICommand _ShowReportCommand;

        /// <summary>엑셀로 저장 명령
        /// </summary>
        public ICommand SaveExcelCommand
        {
            get 
            {
                if (_SaveExcelCommand == null)
                {
                    _SaveExcelCommand = new DelegateCommand(() =>
                        {
                            try
                            {
                                var dlg = new SaveFileDialog();
                                // The same ShowRecordPerFee flag picks both the file-name prefix
                                // here and the exporter below, so the name matches the layout
                                // written.
                                dlg.FileName = ((RecordView.ShowRecordPerFee) ? "마감(증지금액별) " : "마감 ") + RecordView.Record.IssueDate.ToString("yyyy년MM월dd일(ddd)");
                                dlg.DefaultExt = ".xls";
                                dlg.Filter = "엑셀 (.xls)|*.xls";
                                // With OverwritePrompt off, choosing an existing file gives no
                                // confirmation before the exporter writes to it.
                                dlg.OverwritePrompt = false;
                                                            
                                if ((dlg.ShowDialog() ?? false))
                                {
                                    var fileName = dlg.FileName;
                                    if(RecordView.ShowRecordPerFee)
                                        ExcelPerFee.SaveToExcel(Setting, RecordView.Record, RecordView.RecordList, fileName);
                                    else
                                        ExcelWithCertName.SaveToExcel(Setting, RecordView.Record, RecordView.RecordList, fileName);
                                    MessageBox.Show(Owner, "파일이 저장 되었습니다.", "저장 완료", MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                            }
                            catch (Exception e)
                            {
                                // Errors from the dialog or from either exporter end here and are
                                // shown to the user but not logged, unlike in the closing command.
                                MessageBox.Show(Owner, "엑셀 저장 중 오류 발생\r\n" + e.Message, "오류", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    );
                }

                return _SaveExcelCommand; 
            }
        }
        private ICommand _SaveExcelCommand;

        /// <summary>XPS파일로 저장 명령
        /// </summary>
        public ICommand SaveXpsCommand
        {
            get 
            { 
                if (_SaveXpsCommand == null)
                {
                    _SaveXpsCommand = new DelegateCommand(() =>
                        {
                            var dlg = new SaveFileDialog();                             
                            // Unlike the Excel name, this name has no per-fee prefix, even when
                            // the per-fee layout is printed.
                            dlg.FileName = "마감 " + RecordView.Record.IssueDate.ToString("yyyy년MM월dd일(ddd)");
                            dlg.DefaultExt = ".xps";
                            dlg.Filter = "Xps Documents (.xps)|*.xps";                            

                            if ((dlg.ShowDialog() ?? false))
                            {
                                var fileName = dlg.FileName;
                                // OnlyCreateXpsFile writes the file without printing; the saved
                                // file is then opened with its associated program.
                                ReportUtils.Print(Setting, RecordView.Record, RecordView.ShowRecordPerFee, ReportModes.OnlyCreateXpsFile, fileName);
                                Process.Start(fileName);
                            }
                        }
                    );
                }

                return _SaveXpsCommand; 
            }
        }
        private ICommand _SaveXpsCommand;

        /// <summary>인쇄 명령
        /// </summary>
        public ICommand ReprintReportCommand
        {
            get 
            {
                if (_ReprintReportCommand == null)
                {
                    _ReprintReportCommand = new DelegateCommand(() =>
                        {
                            var result = System.Windows.MessageBox.Show(Owner, "보고서를 재출력하시겠습니까?.", "알림", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            ReportUtils.Print(Setting, RecordView.Record, RecordView.ShowRecordPerFee, ReportModes.OnlyPrint, string.Empty);
                        }
                    );
                }

                return _ReprintReportCommand; 
            }
        }
        private ICommand _ReprintReportCommand;

        /// <summary>마감 명령
        /// </summary>
        public ICommand ProcessClosingCommand
        {
            get 
            {
                if (_ProcessClosingCommand == null)
                {
                    _ProcessClosingCommand = new DelegateCommand(() =>
                        {
                            // Raised before the blocking work so the view can show the printing
                            // state.
                            IsPrinting = true;
                            try
                            {
                                // Invoking an empty delegate at Background priority makes the
                                // dispatcher first run pending higher-priority work, such as
                                // rendering the IsPrinting change, before the closing blocks this
                                // thread.
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));

                                // The record is inserted before printing, so the stored closing exists
                                // even if printing fails. A failure in either step is shown, and
                                // IsPrinting is cleared in finally.
                                manager.InsertRecord(RecordView.Record);
                                ReportUtils.Print(Setting, RecordView.Record, RecordView.ShowRecordPerFee, ReportModes.PrintAndCreateXpsFile, string.Empty);

                                MessageBox.Show("마감이 정상적으로 처리 되었습니다.", "마감 완료", MessageBoxButton.OK, MessageBoxImage.Information);

                                // Re-reads CreateDateTime for display; it sets nothing itself.
                                RecordView.CompletedClosing();

                                // Reached only when both the insert and the print succeed; after a
                                // failure NeedClosing keeps its value.
                                NeedClosing = false;
                            }
                            catch (Exception e)
                            {
                                Logger.Log(e, true);
                                MessageBox.Show(Owner, "마감 처리 중 오류 발생\r\n" + e.Message, "오류", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            finally
                            {
                                IsPrinting = false;
                            }
                        }
                    );
                }

                return _ProcessClosingCommand; 
            }
        }
        private ICommand _ProcessClosingCommand;

        /// <summary>환경설정 명령
        /// </summary>
        public ICommand SettingCommand
        {
            get 
            {
                if (_SettingCommand == null)
                {
                    _SettingCommand = new DelegateCommand(() =>
                        {
                            var view = new View.SettingView();
                            view.Owner = Owner;
                            // The dialog result is ignored: settings are reloaded from file
                            // whether the user saved or cancelled.
                            view.ShowDialog();

                            LoadSetting();
                            UpdatedAllProperty();
                        }
                    );
                }

                return _SettingCommand; 
            }
        }
        private ICommand _SettingCommand;

        /// <summary>단축키 이름 변경 명령
        /// </summary>
        public ICommand RefreshKeyMapCommand
        {
            get 
            {
                if (_RefreshKeyMapCommand == null)
                {
                    _RefreshKeyMapCommand = new DelegateCommand(() =>
                        {
                            // RecordView is null before any load, so this guard keeps the lines
                            // below from dereferencing it.
                            if (!DataLoaded) return;

                            // Per-fee rows are grouped copies with empty names, so remapping names
                            // would not show there, and the command is refused.
                            if (RecordView.ShowRecordPerFee)
                            {
                                MessageBox.Show("증지금액별 모드에서는 사용할 수 없습니다.", "알림", MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }
                            // Renames the loaded rows in place; DataChanged then clears the
                            // closing time and redraws the grid, so the record must be closed
                            // again.
                            KeyMapping(RecordView.Record);
                            RecordView.DataChanged();
                            NeedClosing = true;
                        }
                    );
                }

                return _RefreshKeyMapCommand; 
            }
        }
        private ICommand _RefreshKeyMapCommand;

        /// <summary>
        /// Overwrites CertName only for rows whose KeyNo is in KeyMap, and other rows keep their
        /// name. Example: with KeyMap {1:"A"} and rows with KeyNo 1 and 2, row 1 is named A and row
        /// 2 stays as it was. A key mapped to an empty name blanks the row's name.
        /// </summary>
        private void KeyMapping(IssueRecord record)
        {
            foreach (var item in record.Record)
            {
                if (KeyMap.ContainsKey(item.KeyNo))
                    item.CertName = KeyMap[item.KeyNo];                
            }
        }

        #endregion
        
    }
}
