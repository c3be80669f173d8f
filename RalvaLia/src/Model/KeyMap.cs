/*
 * Holds one integer Key and a CertName string as a serializable object that raises change
 * notifications through SetProperty; the parameterless constructor starts at 0 and an empty name.
 */
using EvveVia.Bases;
using System;

namespace RalvaLia.Model
{
    [Serializable]
    public class KeyMap : BindableBaseExtend
    {
        public KeyMap() { Key = 0; CertName = string.Empty; }
        public KeyMap(int key, string certName)
        {
            Key = key; CertName = certName;
        }

        private int _Key;
        public int Key
        {
            get { return _Key; }
            set { SetProperty(ref _Key, value); }
        }
        private string _CertName = string.Empty;
        public string CertName
        {
            get { return _CertName; }
            set { SetProperty(ref _CertName, value); }
        }
    }
}
