/*
 * Decodes a fixed-layout record into enum settings, two float readings and four Shape curves. A
 * 16-bit flag word at byte 50 is split into two-bit fields and single bits. UB and RE are floats
 * at bytes 52 and 56, with negative values clamped to zero. Four 96-byte slices are then copied
 * out and decoded by Shape.
 */
using System;
using static NorveLor.Meters.MRP.MRP201.RCD;

namespace NorveLor.Meters.MRP.MRP201
{
    /*******************************************/
    /*                                         */
    /******** Tablica zawierająca pomiar *******/
    /*                                         */
    /******* struktura analogiczna do 200 ******/
    /*                                         */
    /*******************************************/
    /*    typedef struct                       */
    /*    {                                    */
    /*      UINT32 IDN;                        */
    /*      RCD_SHAPE Shape;                   */
    /*    #define RCD_UL_12V5 0                */
    /*    #define RCD_UL_25V 1                 */
    /*    #define RCD_UL_50V 2                 */
    /*      unsigned UL :2; // 2 bits          */
    /*    #define RCD_GENERAL_PURPOSE 0        */
    /*    #define RCD_SHORT_DELAY 1            */
    /*    #define RCD_SELECTIVE 2              */
    /*      unsigned RCD_TYPE :2; // 2 bits    */
    /*    #define AC 0                         */
    /*    #define A 1                          */
    /*    #define B 2                          */
    /*      unsigned RCD_KIND :2; // 2 bits    */
    /*    #define MANUALL 0                    */
    /*    #define AUTO_STD 1                   */
    /*    #define AUTO_FULL 2                  */
    /*      unsigned WA :2; // 2 bits          */
    /*      unsigned OFL :1;                   */
    /*      unsigned Verdict :1;               */
    /*      float UB;                          */
    /*      float RE;                          */
    /*      RCD_SHAPE Sinus;                   */
    /*      RCD_SHAPE Pulse;                   */
    /*      RCD_SHAPE Pulse_DC;                */
    /*      RCD_SHAPE DC;                      */
    /*    }RCD_MEASSURED_DATA;                 */
    /*                                         */
    /*******************************************/
    internal class RCD
    {
        public enum SEL
        {
            GENERAL_PURPOSE = 0,
            SHORT_DELAY = 1,
            SELECTIVE = 2
        }
        public enum KIND
        {
            AC = 0,
            A = 1,
            B = 2
        }
        public enum WA
        {
            Manual = 0,
            Auto_STD = 1,
            Auto_Full = 2
        }
        public enum UL
        {
            V_12_5 = 0,
            V_25 = 1,
            V_50 = 2
        }

        public WA Mode;
        public UL ul;
        public SEL RCD_TYPE;
        public KIND RCD_KIND;
        public bool OFL;
        public uint IDN;
        public bool Verdict = true;
        public float UB = float.NaN;
        public float RE = float.NaN;

        public Shape sinus;
        public Shape pulse;
        public Shape pulse_dc;
        public Shape dc;

        public RCD(byte[] data)
        {
            // Bit 0 is Verdict, bits 1-2 kind, 3-4 type, 5-6 UL and 7-8 mode. Example: 0x0123
            // gives Verdict true, KIND.A, GENERAL_PURPOSE, V_25 and Auto_Full. A two-bit value of
            // 3 casts to an enum value with no named member.
            ushort flags = BitConverter.ToUInt16(data, 50);
            Mode = (WA)((flags >> 7) & 3);
            ul = (UL)((flags >> 5) & 3);
            RCD_TYPE = (SEL)((flags >> 3) & 3);
            RCD_KIND = (KIND)((flags >> 1) & 3);
            // OFL is true when bit 9 is clear and false when it is set.
            OFL = !(((flags >> 9) & 1) == 1);
            Verdict = ((flags & 1) == 0) ? false : true;
            UB = BitConverter.ToSingle(data, 52);
            // NaN fails the < 0 test, so a NaN reading stays NaN; only negative numbers become 0.
            if (UB < 0)
                UB = 0;
            RE = BitConverter.ToSingle(data, 56);
            if (RE < 0)
                RE = 0;
            // Only two bytes are read here and widened into the uint field.
            IDN = BitConverter.ToUInt16(data, 62);

            // Each slice goes into a new 96-byte array so Shape sees only its own six records.
            // data must be at least 456 bytes long for the last copy from 360.
            byte[] _shape = new byte[96];
            Array.Copy(data, 64, _shape, 0, 96);
            sinus = new Shape(_shape);

            _shape = new byte[96];
            Array.Copy(data, 160, _shape, 0, 96);
            pulse = new Shape(_shape);

            _shape = new byte[96];
            Array.Copy(data, 264, _shape, 0, 96);
            pulse_dc = new Shape(_shape);

            _shape = new byte[96];
            Array.Copy(data, 360, _shape, 0, 96);
            dc = new Shape(_shape);
        }
    }
}
