/*
 * Event data carrying a retrieved structure configuration; BT120 passes its tree config here once
 * the string list has been read.
 */
using NorveLor.Structures.Base;
using System;


namespace NorveLor.Meters
{
    public class ConfigRetrievedEventArgs : EventArgs
    {
        private StructureConfig _config;
        public StructureConfig Config
        {
            get { return _config; }
            set { _config = value; }
        }

        public ConfigRetrievedEventArgs(StructureConfig config)
        {
            _config = config;
        }
    }
}
