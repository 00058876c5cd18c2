/*
 * Decodes PVM-1020 replies. ParseVersionFrame accepts a 20-byte ASCII reply only when its first
 * eight characters equal MeterToValidate, which subclasses may override. ParseData reads
 * measurement flags from the first four bytes. For each flagged measurement it copies that
 * measurement's fixed block of the 446-byte frame into a measurement object and folds the results
 * into one ResultSet. It then names every result through the header XML lookup.
 * GenerateMeasurementType turns flag bits 0 to 13 into the list that drives that loop, in bit
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorveLor.Structures.Base;
using System.Collections;
using NorveLor.Meters.PVM;

namespace NorveLor.Meters
{
    public class PVM1020Parser
    {

        protected virtual string MeterToValidate
        {
            get
            {
                return "PVM-1020";
            }
        }

        /// <summary>
        /// Returns null for any length other than 20 or for a name mismatch; the software version
        /// is characters 11 to 14.
        /// </summary>
        public MeterBasicInformation ParseVersionFrame(byte[] data)
        {
            if (data.Length != 20)
                return null;
            var result = new MeterBasicInformation();
            
            string data1 = Encoding.ASCII.GetString(data);
            Program_Log.LogError("Search: " + data1 + ": " + MeterToValidate);
            if (data1.Substring(0, 8) != MeterToValidate)
                return null;
            result.MeterName = data1.Substring(0, 8);
            result.SoftwareVersion = data1.Substring(11, 4);
            
            return result;
        }

        public ResultSet ParseData(byte[] data)
        {
            List<EMeasurementType> measTypes = new List<EMeasurementType>();

            // The flags are decoded when any of the four tests passes; otherwise no types are found
            // and an empty ResultSet is returned.
            if (data[0] != 0x21 || data[1] != 0x43 || data[2] != 0x34 || data[445] != 0)
            {
                // BitArray numbers bits from the least significant bit of data[0] upward. So
                // data[0] = 0x05 sets bits 0 and 2, giving uoc and isc, and bits 8 to 13 come from
                // data[1].
                measTypes = GenerateMeasurementType(new BitArray(new[] { data[0], data[1], data[2], data[3] }));
            }

            // Stays empty when no flags were decoded, and is still returned after the naming loop.
            ResultSet result = new ResultSet();

            // The irm types have no case of their own; they only change how the uoc, isc and clamp
            // blocks are built.
            foreach (EMeasurementType measType in measTypes)
            {
                byte[] slicedArray;
                switch (measType)
                {
                    case EMeasurementType.uoc:
                        {
                            slicedArray = new byte[68];
                            // Blocks lie back to back: uoc 6–73, isc 74–141, risopv 142–183, rcont
                            // 184–217, DC clamp 218–293, AC clamp 294–369, risoac 370–403, diode
                            // 404–443.
                            Array.Copy(data, 6, slicedArray, 0, 68);
                            Uoc Uoc_Param = new Uoc(slicedArray, measTypes.Contains(EMeasurementType.uoc_irm) ? EMeasurementType.uoc_irm : measType);
                            // Each getResultSet receives the set built so far and its return value
                            // replaces it, so results accumulate in flag order.
                            result = Uoc_Param.getResultSet(result);
                            break;
                        }


                    case EMeasurementType.isc:
                        {
                            slicedArray = new byte[68];
                            Array.Copy(data, 74, slicedArray, 0, 68);
                            Isc Isc_Param = new Isc(slicedArray, measTypes.Contains(EMeasurementType.isc_irm) ? EMeasurementType.isc_irm : measType);
                            result = Isc_Param.getResultSet(result);
                            break;
                        }


                    case EMeasurementType.risopv:
                        {
                            slicedArray = new byte[42];
                            Array.Copy(data, 142, slicedArray, 0, 42);
                            RisoPV Riso_PV_Param = new RisoPV(slicedArray);
                            result = Riso_PV_Param.getResultSet(result);
                            break;
                        }


                    case EMeasurementType.rcont:
                        {
                            slicedArray = new byte[34];
                            Array.Copy(data, 184, slicedArray, 0, 34);
                            Rcont Rcont_Param = new Rcont(slicedArray);
                            result = Rcont_Param.getResultSet(result);
                            break;
                        }

                    // The current and power flags share one block, so when both are set the block
                    // is parsed twice, once per type.
                    case EMeasurementType.clampdc_i:
                    case EMeasurementType.clampdc_p:
                        {
                            slicedArray = new byte[76];
                            Array.Copy(data, 218, slicedArray, 0, 76);
                            Clamp ClampDC_Param = new Clamp(slicedArray, measType,
                                    measTypes.Contains(EMeasurementType.clampdc_irm));

                            result = ClampDC_Param.getResultSet(result);
                            break;
                        }

                    case EMeasurementType.clampac_i:
                    case EMeasurementType.clampac_p:
                        {
                            slicedArray = new byte[76];
                            Array.Copy(data, 294, slicedArray, 0, 76);
                            Clamp ClampAC_Param = new Clamp(slicedArray, measType,
                                    measTypes.Contains(EMeasurementType.clampac_irm));

                            result = ClampAC_Param.getResultSet(result);
                            break;
                        }

                    case EMeasurementType.risoac:
                        {
                            slicedArray = new byte[34];
                            Array.Copy(data, 370, slicedArray, 0, 34);
                            RisoAc Riso_Ac_Param = new RisoAc(slicedArray);
                            result = Riso_Ac_Param.getResultSet(result);
                            break;
                        }

                    case EMeasurementType.diode:
                        {
                            slicedArray = new byte[40];
                            Array.Copy(data, 404, slicedArray, 0, 40);
                            Diode Diode_Param = new Diode(slicedArray);
                            result = Diode_Param.getResultSet(result);
                            break;
                        }

                }
            }

            // Names come from the header XML, keyed by each result's identificator as a string.
            MetersXmlHandler fileHeaderParser = new MetersXmlHandler("header");

            for (int i = 0; i < result.Results.Count; i++)
            {
                result.Results[i].Name = fileHeaderParser.GetHeaderName(result.Results[i].Identificator.ToString());
            }
            return result;
        }

        /// <summary>
        /// Only bits 0 to 13 of the 32 are read. The list follows bit order, which fixes the order
        /// in which results are added.
        /// </summary>
        private List<EMeasurementType> GenerateMeasurementType(BitArray flags)
        {
            List<EMeasurementType> source = new List<EMeasurementType>();

            if (flags[0])
            {
                source.Add(EMeasurementType.uoc);
            }
            if (flags[1])
            {
                source.Add(EMeasurementType.uoc_irm);

            }
            if (flags[2])
            {
                source.Add(EMeasurementType.isc);

            }
            if (flags[3])
            {
                source.Add(EMeasurementType.isc_irm);
            }
            if (flags[4])
            {
                source.Add(EMeasurementType.risopv);
            }
            if (flags[5])
            {
                source.Add(EMeasurementType.rcont);
            }
            if (flags[6])
            {
                source.Add(EMeasurementType.clampdc_i);
            }
            if (flags[7])
            {
                source.Add(EMeasurementType.clampdc_p);
            }
            if (flags[8])
            {
                source.Add(EMeasurementType.clampdc_irm);
            }
            if (flags[9])
            {
                source.Add(EMeasurementType.clampac_i);
            }
            if (flags[10])
            {
                source.Add(EMeasurementType.clampac_p);
            }
            if (flags[11])
            {
                source.Add(EMeasurementType.clampac_irm);
            }
            if (flags[12])
            {
                source.Add(EMeasurementType.risoac);
            }
            if (flags[13])
            {
                source.Add(EMeasurementType.diode);
            }

            return source;

        }
    }
}
