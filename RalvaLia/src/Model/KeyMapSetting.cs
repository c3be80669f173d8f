/*
 * Holds a fixed table of 99 key map entries and wraps it in KeyMapXml, which loads it through its
 * base settings class from the key map file path.
 */
using System;
using EvveVia.Bases;
using EvveVia.Configurations;

namespace RalvaLia.Model
{
    [Serializable]
    public class KeyMapSetting : BindableBaseExtend
    {
        public KeyMapSetting()
        {
            if (KeyMap == null)
            {
                // Entry numbers start at 1, so index 0 holds entry 1 and index 98 holds entry 99,
                // each created with an empty string.
                KeyMap = new KeyMap[99];
                for (int i = 0; i < 99; i++)
                {
                    KeyMap[i] = new KeyMap(i + 1, string.Empty);
                }
            }
        }

        private KeyMap[] _KeyMap;
        public KeyMap[] KeyMap
        {
            get { return _KeyMap; }
            set { SetProperty(ref _KeyMap, value); }
        }
    }


    public class KeyMapXml : XmlBaseSettingsNoneStatic<KeyMapXml>
    {
        public static KeyMapXml Load()
        {
            return Load(FilePathDefines.KeyMapXml, true);
        }

        public KeyMapXml()
        {
            KeyMap = new KeyMapSetting();
        }

        public KeyMapSetting KeyMap { get; set; }
    }
}
