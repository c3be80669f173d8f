/*
 * Keeps general settings (department, officer and sign names, machine and serial identifiers, and
 * fee display options) and wraps them in SettingsXml, which loads them through its base settings
 * class from the settings file path. Every property writes through SetProperty on its backing
 * field.
 */
using System;
using EvveVia.Bases;
using EvveVia.Configurations;

namespace RalvaLia.Model
{
    [Serializable]
    public class Setting : BindableBaseExtend
    {
        private string _DeptName = string.Empty;
        public string DeptName
        {
            get { return _DeptName; }
            set { SetProperty(ref _DeptName, value); }
        }

        private string _OfficerName = string.Empty;
        public string OfficerName
        {
            get { return _OfficerName; }
            set { SetProperty(ref _OfficerName, value); }
        }

        /// <summary>
        /// Starts as an empty array rather than null, so a fresh Setting can be enumerated at once;
        /// the setter still accepts null.
        /// </summary>
        private string[] _SignNames = new string[0];
        public string[] SignNames
        {
            get { return _SignNames; }
            set { SetProperty(ref _SignNames, value); }
        }

        private bool _UsingCardAmount = false;
        public bool UsingCardAmount
        {
            get { return _UsingCardAmount; }
            set { SetProperty(ref _UsingCardAmount, value); }
        }

        private string _MachineId = string.Empty;
        public string MachineId
        {
            get { return _MachineId; }
            set { SetProperty(ref _MachineId, value); }
        }

        private string _SerialNo = string.Empty;
        public string SerialNo
        {
            get { return _SerialNo; }
            set { SetProperty(ref _SerialNo, value); }
        }

        private bool _ShowPerRecordFee = false;
        public bool ShowPerRecordFee
        {
            get { return _ShowPerRecordFee; }
            set { SetProperty(ref _ShowPerRecordFee, value); }
        }

        /// <summary>
        /// Defaults to a fixed non-empty text, unlike the other strings here, which start empty.
        /// </summary>
        private string _FreeFeeText = "프리";
        public string FreeFeeText
        {
            get { return _FreeFeeText; }
            set { SetProperty(ref _FreeFeeText, value); }
        }
    }

    public class SettingsXml : XmlBaseSettingsNoneStatic<SettingsXml>
    {
        public static SettingsXml Load()
        {
            return Load(FilePathDefines.SettingXml, true);
        }

        /// <summary>
        /// Gives a new wrapper a default Setting, so the property is not null before anything is
        /// assigned.
        /// </summary>
        public SettingsXml()
        {
            this.Setting = new Setting();
        }

        public Setting Setting
        {
            get;
            set;
        }
    }
}
