/*
 * Holds the MIC event types: an enum of event sources numbered 0 to 16 with Undefined at -1, an
 * event record that pairs a source with a serial number and a three-part state and prints itself
 * through a localized name, and a plain class of string and double properties.
 */
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Text;
using NorveLor.Structures.Base;
using static NorveLor.Structures.Base.MemoryStructure;

namespace NorveLor.Meters
{
    #region Other Types
    /// <summary>
    /// Values are explicit, so a stored number maps to the same member whatever order the members
    /// are listed in; Undefined (-1) lies outside the 0 to 16 run.
    /// </summary>
    public enum EventMIC
    {
        Undefined = -1,
        CYKLICZNIE_REGULARNIE = 0,
        KOREKTA_CZASU = 1,
        PRZYCISKI = 2,
        KONFIGURACJA_Z_OPROGRAMOWANIA = 3,
        STATEMIC_Z_OPROGRAMOWANIA = 4,
        CYFROWE_WEJ_1 = 5,
        CYFROWE_WEJ_2 = 6,
        CYFROWE_WEJ_3 = 7,
        CYFROWE_WEJ_4 = 8,
        CYFROWE_WEJ_5 = 9,
        CYFROWE_WEJ_6 = 10,
        INICJACJA = 11,
        POBRANIE_CYKLICZNIE = 12,
        CZUJNIK_TEMPERATURY = 13,
        PRZYWROCIC_USTAWIENIA_DOMYSLNE = 14,
        RESET_SYSTEMU = 15,
        PRZELACZNIK_3_POZYCYJNY = 16

    }
    public class Event_MIC
    {
        public int SN { get; set; }
        public EventMIC Input { get; set; }
        /// <summary>
        /// Looks up the resource whose key is the enum member's name, so each member, Undefined
        /// included, needs a matching entry in LanguagePack.EventMIC; ResourceManager.GetString
        /// returns null for a key it lacks.
        /// </summary>
        public string INPUT { get { return LanguagePack.EventMIC.ResourceManager.GetString(Input.ToString()); } }
        public (int POST, int INT, int LOW) state { get; set; }

        public override string ToString()
        {
            switch (Input)
            {
                case EventMIC.CYKLICZNIE_REGULARNIE:
                    // Only this source joins all three state parts through raw.Byte2Uint; the d3
                    // format pads an integral result with zeros to three digits, so 7 prints as
                    // 007.
                    return String.Format("{0} - {1:d3}", INPUT, raw.Byte2Uint(state.POST, state.INT, state.LOW));
                // Every other source prints POST alone; INT and LOW are not shown.
                default:
                    return String.Format("{0} - {1}", INPUT, state.POST.ToString());
            }
        }
    }
    public class MIC10k1_FParam
    {
        public string line_group { get; set; }
        public string linename { get; set; }
        public string sub_zone1 { get; set; }
        public string sub_zone2 { get; set; }
        public string sub_zone3 { get; set; }
        public string line_phase_class { get; set; }
        public double nom_temp { get; set; }
        public double loadt_prelarm { get; set; }
        public double loadt_alarm { get; set; }
        public double loadt_cor { get; set; }
        public double I_rms { get; set; }
        public double I_pk { get; set; }
        public double pulse_counter { get; set; }
        public double IL1 { get; set; }
        public double IL2 { get; set; }
        public double IL3 { get; set; }
        public double VL1 { get; set; }
        public double VL2 { get; set; }
        public double VL3 { get; set; }
        public double dVL1 { get; set; }
        public double dVL2 { get; set; }
        public double dVL3 { get; set; }
        public double Vrms { get; set; }
    }
    
    #endregion
}
