/*
 * Edits the application settings and the key map in a settings dialog. The constructor loads both
 * XML files and copies the sign names and key-map entries into observable collections bound to the
 * view. It also hooks change handlers that write each collection back into its model as an array.
 * IsChanged gathers edits from Setting's PropertyChanged and from the key-map commands, and
 * SaveCommand writes both files only when the flag is set and the user confirms. MainViewModel
 * reloads the settings after this dialog closes, whatever happened here.
 */
using EvveVia.Bases;
using RalvaLia.Model;
using RalvaLia.View;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace RalvaLia.ViewModel
{
    class SettingViewModel : BindableBaseExtend
    {
        #region Fields
            private Window Owner;
            /// <summary>
            /// Set by Setting.PropertyChanged and by the key-map edit and delete commands;
            /// SaveCommand checks it and clears it.
            /// </summary>
            private bool IsChanged = false;

            /// <summary>
            /// Kept from the constructor so SaveCommand writes back through the same loaded
            /// objects.
            /// </summary>
            private SettingsXml xml;
            private KeyMapXml keyXml;
        #endregion

        [Obsolete("디자인용으로만 사용")]
        public SettingViewModel()
        {
            Setting = new Setting();
            Setting.DeptName = "부서명";
            Setting.OfficerName = "담당자명";
            Setting.MachineId = "기기번호";
            Setting.SerialNo = "일련번호";
        }

        public SettingViewModel(Window owner)
        {
            Owner = owner;

            xml = SettingsXml.Load();
            Setting = xml.Setting;
            // Any property change on the loaded Setting marks the dialog as changed.
            Setting.PropertyChanged += Setting_PropertyChanged;
            // A copy of the names; SignNames_CollectionChanged keeps Setting.SignNames in step on
            // each add, remove or move.
            SignNames = new ObservableCollection<string>(Setting.SignNames);
            SignNames.CollectionChanged += SignNames_CollectionChanged;

            keyXml = KeyMapXml.Load();
            KeyMapSetting = keyXml.KeyMap;
            // The collection holds the same KeyMap objects as KeyMapSetting.KeyMap, so editing an
            // item's CertName changes the object held there directly.
            KeyMap = new ObservableCollection<KeyMap>(KeyMapSetting.KeyMap);
            KeyMap.CollectionChanged += KeyMap_CollectionChanged;
        }

        void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsChanged = true;
        }
        
        #region Binding

        public Setting Setting
        {
            get { return _Setting; }
            set { SetProperty(ref _Setting, value); }
        }
        public Setting _Setting;

        public KeyMapSetting KeyMapSetting
        {
            get { return _KeyMapSetting; }
            set { SetProperty(ref _KeyMapSetting, value); }
        }
        public KeyMapSetting _KeyMapSetting;

        #endregion

        #region 결재 설정

        /// <summary>컬렉션 저장 기능 추가
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SignNames_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replaces the whole array on each change. Nothing here sets IsChanged directly;
            // whether it gets set depends on Setting raising PropertyChanged for SignNames.
            Setting.SignNames = SignNames.ToArray();
        }

        /// <summary>결재 이름 목록
        /// </summary>
        public ObservableCollection<string> SignNames { get; private set; }

        /// <summary>결재란 추가
        /// </summary>
        public ICommand AddSignCommand
        {
            get 
            {
                if (_AddSignCommand == null)
                {
                    _AddSignCommand = new DelegateCommand(() =>
                        {
                            // Caps the list at five names; a sixth add is refused with a notice.
                            if (SignNames.Count >= 5)
                            {
                                MessageBox.Show("결재란은 최대 5개까지 추가 가능합니다.", "알림", MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }

                            var name = string.Empty;
                            // The entered name comes back through name, and cancelling adds
                            // nothing.
                            if (AddNameDialog.Show(Owner, AddNameDialog.Modes.Add, "결재란", false, ref name))
                            {
                                SignNames.Add(name);
                            }
                        }
                    );
                }

                return _AddSignCommand; 
            }
        }
        private ICommand _AddSignCommand;

        /// <summary>결재란 삭제
        /// </summary>
        public ICommand DeleteSignCommand
        {
            get 
            {
                if (_DeleteSignCommand == null)
                {
                    _DeleteSignCommand = new DelegateCommand<string>(item =>
                        {
                            // Removes the first entry equal to the given text, so when two names
                            // are equal only the earlier one is removed.
                            SignNames.Remove(item);
                        }
                    );                    
                }

                return _DeleteSignCommand; 
            }
        }
        private ICommand _DeleteSignCommand;

        /// <summary>결재란 위로 이동
        /// </summary>
        public ICommand MoveUpSignCommand
        {
            get 
            {
                if (_MoveUpSignCommand == null)
                {
                    _MoveUpSignCommand = new DelegateCommand<int?>(index =>
                        {
                            // Null and index 0 are ignored, since the top entry cannot move up.
                            if (index.HasValue && index.Value > 0)
                            {
                                SignNames.Move(index.Value, index.Value - 1);
                            }
                        }
                    );                    
                }

                return _MoveUpSignCommand; 
            }
        }
        private ICommand _MoveUpSignCommand;

        /// <summary>결재란 아래로 이동
        /// </summary>
        public ICommand MoveDownSignCommand
        {
            get 
            {
                if (_MoveDownSignCommand == null)
                {
                    _MoveDownSignCommand = new DelegateCommand<int?>(index =>
                        {
                            // Null and the last index are ignored. Example: with three names,
                            // index 2 fails 2 < 2 and nothing moves.
                            if (index.HasValue && index.Value < SignNames.Count - 1)
                            {
                                SignNames.Move(index.Value, index.Value + 1);
                            }
                        }
                    );                    
                }

                return _MoveDownSignCommand; 
            }
        }
        private ICommand _MoveDownSignCommand;

        #endregion

        #region 단축키 설정

        /// <summary>컬렉션 저장 기능 추가
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void KeyMap_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Fires only when entries are added, removed or moved. In-place CertName edits do not
            // raise it, which is why the commands below set IsChanged themselves.
            KeyMapSetting.KeyMap = KeyMap.ToArray();
        }

        /// <summary>단축키
        /// </summary>
        public ObservableCollection<KeyMap> KeyMap { get; private set; }

        /// <summary>단축키 변경
        /// </summary>
        public ICommand EditKeyMapCommand
        {
            get 
            {
                if (_EditKeyMapCommand == null)
                {
                    _EditKeyMapCommand = new DelegateCommand<KeyMap>(item =>
                        {
                            if (item == null) return;

                            var name = item.CertName;
                            // Only a confirmed dialog changes the item and marks the settings
                            // changed.
                            if (AddNameDialog.Show(Owner, AddNameDialog.Modes.Edit, "단축키 " + item.Key.ToString(), true, ref name))
                            {
                                item.CertName = name;
                                IsChanged = true;
                            }
                        }
                    );
                }

                return _EditKeyMapCommand; 
            }
        }
        private ICommand _EditKeyMapCommand;

        /// <summary>단축키 삭제
        /// </summary>
        public ICommand DeleteKeyMapCommand
        {
            get 
            {
                if (_DeleteKeyMapCommand == null)
                {
                    _DeleteKeyMapCommand = new DelegateCommand<KeyMap>(item =>
                        {
                            if (item == null) return;

                            // Clears the name but keeps the entry, so the key stays in the map
                            // with an empty name, and MainViewModel's KeyMapping will blank the
                            // matching rows.
                            item.CertName = string.Empty;
                            IsChanged = true;
                        }
                    );
                }

                return _DeleteKeyMapCommand; 
            }
        }
        private ICommand _DeleteKeyMapCommand;

        /// <summary>단축키 모두 삭제
        /// </summary>
        public ICommand DeleteAllKeyMapCommand
        {
            get 
            {
                if (_DeleteAllKeyMapCommand == null)
                {
                    _DeleteAllKeyMapCommand = new DelegateCommand(() =>
                        {
                            // Blanks each name in place without removing entries, so
                            // CollectionChanged does not fire and IsChanged has to be set
                            // directly.
                            foreach (var item in KeyMap)
                            {
                                item.CertName = string.Empty;                                
                            }

                            IsChanged = true;
                        }
                    );
                }

                return _DeleteAllKeyMapCommand; 
            }
        }
        private ICommand _DeleteAllKeyMapCommand;

        #endregion
        
        /// <summary>설정 저장
        /// </summary>
        public ICommand SaveCommand
        {
            get 
            {
                if (_SaveCommand == null)
                {
                    _SaveCommand = new DelegateCommand(() =>
                        {                            
                            // With no recorded changes the command does nothing and shows no
                            // message.
                            if (IsChanged)
                            {
                                var result = MessageBox.Show("변경된 내용을 파일에 저장하시겠습니까?", "", MessageBoxButton.YesNo, MessageBoxImage.Information);
                                if (result == MessageBoxResult.Yes)
                                {
                                    // Both files are written from the edited objects. Answering No
                                    // leaves IsChanged set, so a later save asks again.
                                    xml.Setting = Setting;
                                    xml.Save();

                                    keyXml.KeyMap = KeyMapSetting;
                                    keyXml.Save();

                                    IsChanged = false;
                                }
                            }
                        }
                    );
                }

                return _SaveCommand; 
            }
        }
        private ICommand _SaveCommand;
    }
}
