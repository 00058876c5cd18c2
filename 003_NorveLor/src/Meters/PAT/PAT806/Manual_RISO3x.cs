using System;
using System.Collections.Generic;
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PAT.PAT806
{
    /// <summary>
    /// Manual three-way insulation test settings, 16 bytes: the automatic slot shifted by two
    /// leading bytes, so limits at offsets 2, 4 and 6, time at byte 8 (3 = unlimited), voltage
    /// code at byte 10. Results are RISO_LNPE_LIMIT, RISO_LNS_LIMIT, RISO_PES_LIMIT, TIME, UNOM,
    /// TIME_UNL.
    /// </summary>
    class Manual_RISO3x
    {
        public ResultSet ResultSet = new ResultSet();
        Result result;
        public List<byte> dataRISO;

        public Manual_RISO3x(byte[] data)
        {
            // The automatic slot decodes the same fields two bytes further on.
            byte[] slot = new byte[14];
            Array.Copy(data, 2, slot, 0, 14);
            Auto_RISO3x auto = new Auto_RISO3x(slot, true);
            for (int i = 1; i < auto.ResultSet.Results.Count; i++)
                ResultSet.Results.Add(auto.ResultSet.Results[i]);

            result = new Result();
            result.Identificator = MemoryStructure.ResultIdentificator.TIME_UNL;
            // Time 3 means unlimited; the time itself then reads as the default 60.
            if (data[8] == 3)
                result.Value = "true";
            else
                result.Value = "false";
            ResultSet.Results.Add(result);
        }

        public Manual_RISO3x(ResultSet resultriso)
        {
            dataRISO = new List<byte>(16);
            for (int i = 0; i < dataRISO.Capacity; i++)
                dataRISO.Add(0);
            for (int i = 0; i < 3; i++)
                dataRISO[2 + i * 2] = (byte)Math.Round(Convert.ToDouble(resultriso.Results[i].Value) * 10);
            if (resultriso.Results[5].Value == "true")
                dataRISO[8] = 3;
            else
                dataRISO[8] = (byte)Convert.ToInt32(resultriso.Results[3].Value);
            dataRISO[10] = Auto_RISO3x.UnomCode(resultriso.Results[4].Value);
        }
    }
}
