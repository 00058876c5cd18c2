/*
 * Decodes a block of five consecutive 8-byte probe fields at offsets 0 to 39 of the array it is
 * given. Each property runs DeciSON on every read, so nothing is cached. Clamp and Isc build it
 * from a 42-byte copy of bytes 8 to 49 of their own record, so offset 0 here is byte 8 there.
 */
using NorveLor.Structures.Base;

namespace NorveLor.Meters.PVM
{
    class IrmSonde 
    {
        /// <summary>
        /// Stores the array without copying it or checking its length. A shorter array makes the
        /// first getter whose offsets it lacks throw IndexOutOfRangeException, and the exception
        /// passes to the caller.
        /// </summary>
        public IrmSonde(byte[] data)
        {
            m_data = data;
            m_deciSon = new DeciSON();
        }

        private byte[] m_data;
        private DeciSON m_deciSon;

        /// <summary>
        /// Record at offsets 0 to 7, which is byte 8 onward of the caller's record.
        /// </summary>
        public string Irradiance
        {
            get
            {
                return m_deciSon.getValue(new byte[] {
                                   m_data[0],
                                   m_data[1],
                                   m_data[2],
                                   m_data[3],
                                   m_data[4],
                                   m_data[5],
                                   m_data[6],
                                   m_data[7]
                               });
            }
        }

        /// <summary>
        /// Record at offsets 8 to 15.
        /// </summary>
        public string TempAmbient
        {
            get
            {
                return m_deciSon.getValue(new byte[] {
                                   m_data[8],
                                   m_data[9],
                                   m_data[10],
                                   m_data[11],
                                   m_data[12],
                                   m_data[13],
                                   m_data[14],
                                   m_data[15]
                               });

            }
        }

        /// <summary>
        /// Record at offsets 16 to 23.
        /// </summary>
        public string TempPV
        {
            get
            {
                return m_deciSon.getValue(new byte[] {
                                   m_data[16],
                                   m_data[17],
                                   m_data[18],
                                   m_data[19],
                                   m_data[20],
                                   m_data[21],
                                   m_data[22],
                                   m_data[23]
                               });
            }
        }

        /// <summary>
        /// Record at offsets 24 to 31.
        /// </summary>
        public string Azimuth
        {
            get
            {
                return m_deciSon.getValue(new byte[] {
                                   m_data[24],
                                   m_data[25],
                                   m_data[26],
                                   m_data[27],
                                   m_data[28],
                                   m_data[29],
                                   m_data[30],
                                   m_data[31]
                               });

            }
        }

        /// <summary>
        /// Record at offsets 32 to 39, the end of the five fields.
        /// </summary>
        public string AltitudeAngle
        {
            get
            {
                return m_deciSon.getValue(new byte[] {
                                   m_data[32],
                                   m_data[33],
                                   m_data[34],
                                   m_data[35],
                                   m_data[36],
                                   m_data[37],
                                   m_data[38],
                                   m_data[39]
                               });

            }
        }
    }
}
