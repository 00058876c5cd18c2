using System;
using System.Linq;
using System.Windows.Forms;


namespace NorveLor.Meters
{
    /// <summary> main class coordinating and performing all structure deconstruction </summary>
    partial class MIC5050Parser
    {
        /// <summary> Scans the structure of the df DataLogger entrys and searches for a certain page.
        /// Scans the structure of the df DataLogger entrys and searches for a certain page. If more than one index 
        /// equals the hit the first index is returned.
        /// </summary>
        /// <param name="page">page that shuld be scaned for in the structure</param>
        /// <returns>index for the given page in the data log. Returns -1 on no match</returns>
        private int SearchIndex(uint page)
        {
            // Linear scan from index 0, so when several entries hold the page the lowest index
            // wins. Cost grows with LoggerStruct.Count; an empty structure skips the loop.
            for (int i = 0; i < LoggerStruct.Count; i++)
                if (LoggerStruct[i].Contains(page))
                    return i;
            // Sentinel for no entry holding the page, including an empty LoggerStruct; callers
            // must check before indexing.
            return -1;
        }


    }//class
}//namespace
