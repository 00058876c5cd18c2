/*
 * Pairs a SettingsConfig with a list of dictionaries that map string keys to ResultSet, tagged
 * Settings.
 */
using System.Collections.Generic;

namespace NorveLor.Structures
{
    public class SettingsStructure : Base.MemoryStructure
    {
        private List<Dictionary<string,Base.ResultSet>> _structure;
        private SettingsConfig _config;

        public List<Dictionary<string, Base.ResultSet>> Structure
        {
            get { return _structure; }
            set { _structure = value; }
        }
        
        public SettingsConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }

        public SettingsStructure(SettingsConfig config)
            : base(MemoryType.Settings)
        {
            // The outer list starts empty, and each dictionary must be created and added by the
            // caller.
            _structure = new List<Dictionary<string, Base.ResultSet>>();
            _config = config;
        }
    }
}
