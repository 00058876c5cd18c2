/*
 * Rebuilds one logger record from a list of received frames and decodes it into a header, 76
 * samples and two single samples. The constructor strips each frame to its payload and joins the
 * payloads. It then cuts the result into four fixed slots, and only after that decodes them,
 * because parsing reads the slots. CellStructure only pairs a ResultStructure with a LoggerParser
 * and exposes one flag taken from the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace NorveLor.Meters.MIC.MIC15k1
{
	class CellStructure {

        private LoggerParser m_logger;
        private ResultStructure m_result;

        public CellStructure(ResultStructure result, LoggerParser logger)
        {
            m_result = result;
            m_logger = logger;
        }

		public bool isResistanceVol {
			get { return m_result.MainFlags.isRvol; }
		}

        public ResultStructure Result
        {
            get { return m_result; }
        }

        public LoggerParser Logger
        {
            get { return m_logger; }
        }
	}

	class LoggerParser
	{
		private List<byte[]> m_slots;

		private LoggerHeader m_header;
		private List<LoggerSample> m_samples;
		private LoggerSample m_beforeDis;
		private LoggerSample m_afterDis;

		/// <summary>
		/// Throws if the joined payload is shorter than 802 bytes, because the last slot copy would
		/// run past its end; bytes beyond 802 are ignored.
		/// </summary>
		public LoggerParser(List<byte[]> data) {
			generateSlots(toPayload(data));
			parseData ();
		}

		private void parseData() {
			m_header = new LoggerHeader (m_slots[0]);
			m_samples = new List<LoggerSample> ();
			// 760 / 10 gives 76 samples of 10 bytes each, and sample i comes from bytes i*10 to
			// i*10+9 of the second slot.
			for (int i = 0; i < 760 / 10; i++) {
				byte[] tmp = new byte[10];
				Array.Copy (m_slots[1], i * 10, tmp, 0, 10);
				m_samples.Add (new LoggerSample (tmp));
			}
			m_beforeDis = new LoggerSample (m_slots [2]);
			m_afterDis = new LoggerSample (m_slots [3]);
		}

		/// <summary>
		/// Each frame holds a 16-bit length at offset 1, read in the machine's byte order, and its
		/// payload from offset 5; a length of 40 copies bytes 5 to 44, and a length larger than the
		/// frame throws.
		/// </summary>
		private byte[] toPayload(List<byte[]> data) {
			List<byte> buff = new List<byte>();
			foreach (var item in data) {
				ushort len = BitConverter.ToUInt16(item, 1);
				byte[] tmp = new byte[len];
				Array.Copy(item, 5, tmp, 0, len);
				buff.AddRange (tmp);
			}
			return buff.ToArray();
		}

		private void generateSlots(byte[] payload)
		{
			// Payload layout: a 22-byte header at 0, 760 bytes of samples at 22, then one 10-byte
			// sample at 782 and another at 792.
			int[] offsets = new int[] { 0,22, 22+760, 22+760 + 10 };
			int[] lengths = new int[] {22,760,10,10 };
			m_slots = new List<byte[]>();
			for (int i = 0; i < offsets.Length; i++) {
				byte[] tmp = new byte[lengths[i]];
				Array.Copy (payload, offsets [i], tmp, 0, lengths [i]);
				m_slots.Add (tmp);
			}

		}

		public LoggerHeader Header { get { return m_header; } }
		public List<LoggerSample> Samples { get { return m_samples; } }
		public LoggerSample SamplesBeforeDis { get { return m_beforeDis; } }
		public LoggerSample SamplesAfterDis { get { return m_afterDis; } }

	}

	class LoggerHeader
	{
		private int m_index;
		private BitArray m_flags;
		private DateTime m_dateTime;
		private long m_timeSampling;
		private long m_timeSampleBeforeDis;
		private long m_timeSampleAfterDis;
		private int m_sampleNoRampEndOfSlope;
		private int m_sampleNoRampBeginOfPlateau;
		private bool isParssed = true;
		private int m_flags2_16 = 0x10000;

		/// <summary>
		/// Header bytes: 0–1 index, 2 flags, then 3 to 8 for second, minute, hour, day, month and
		/// year since 2000, 10–11 sampling time, 12–15 and 16–19 the two 32-bit times, 20 and 21
		/// the two sample numbers. Any exception, such as one thrown for an impossible date, leaves
		/// the fields read so far set and marks the header as not parsed.
		/// </summary>
		public LoggerHeader(byte[] data)
		{
			try
			{
				m_index = BitConverter.ToUInt16(data, 0);
				m_flags = new BitArray(new int[] { (int)data[2] });
				m_dateTime = new DateTime(2000 + (int)data[8], (int)data[7], (int)data[6], (int)data[5], (int)data[4], (int)data[3]);
				m_timeSampling = BitConverter.ToUInt16(data, 10);

				bool flag1_1 = m_flags.Get(1);
				bool flag2_16 = m_flags.Get(8); // flag 16

				if (flag2_16)
				{
					m_timeSampling += m_flags2_16;
				}
				m_timeSampleBeforeDis = BitConverter.ToUInt32(data, 12);
				m_timeSampleAfterDis = BitConverter.ToUInt32(data, 16);
				m_sampleNoRampEndOfSlope = data[20];
				m_sampleNoRampBeginOfPlateau = data[21];

			}
			catch (Exception)
			{
				isParssed = false;
			};

		}


		/// <summary>
		/// Integer division drops the fraction, so 1500 gives 1, while the two float properties
		/// below turn 1500 into 1.5.
		/// </summary>
		public long TimeSampling { get { return m_timeSampling/1000; } }
		public float TimeSamplingBeforeDis { get { return ((float)m_timeSampleBeforeDis) / 1000; } }
		public float TimeSamplingAfterDis { get { return ((float)m_timeSampleAfterDis) / 1000; } }
		public DateTime DateTime { get { return m_dateTime; } }
		public int SampleNoRampEndOfSlope { get { return m_sampleNoRampEndOfSlope; } }
		public int SampleNoRampBeginOfPlateau { get { return m_sampleNoRampBeginOfPlateau; } }
        /// <summary>
        /// True only when the index reads 0xFFFF and the constructor finished without an exception.
        /// </summary>
        public bool isOk { get { return m_index == 0xFFFF && isParssed; } } //(i.e. -1) end of logger
	}

	class LoggerSample
	{
		private float m_voltage;
		private float m_current;
		private int m_hfint;
		private int m_hfcnt;

		/// <summary>
		/// Voltage and current are 32-bit floats at offsets 0 and 4, followed by one byte each for
		/// HFint and HFcnt.
		/// </summary>
		public LoggerSample(byte[] data)
		{
			m_voltage = BitConverter.ToSingle(data, 0);
			m_current = BitConverter.ToSingle(data, 4);
			m_hfint = data[8];
			m_hfcnt = data[9];
		}

		public float Voltage { get { return m_voltage; } }
		public float Current { get { return m_current; } }
		public int HFint { get { return m_hfint; } }
		public int HFcnt { get { return m_hfcnt; } }
	}
}
