/*
 * Holds one raw data block with its timestamp; IsEmpty reports true for null, zero-length or
 * all-0xFF data.
 */
namespace NorveLor.Meters.MIC.MIC5010
{
	internal class ResultsSetData
	{
		private byte[] m_Data;
		private int m_TimeStamp;

		public ResultsSetData(byte[] data ,int timeStamp)
		{
			this.m_Data = data;
			this.m_TimeStamp = timeStamp;
		}
		public bool IsEmpty()
		{
			if (m_Data == null)
				return true;

			foreach (byte d in m_Data)
				if (d != 0xFF)
					return false;
			
			return true;
		}
		public byte[] Data { get => m_Data;}
		public int TimeStamp { get => m_TimeStamp;}
	}
}
