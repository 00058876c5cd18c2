/*
 * Scans LoggerStruct in order and returns the index of the first entry whose Contains accepts the
 * given page.
 */
using Renci.SshNet.Sftp;
using System;
using System.Windows.Forms;

namespace NorveLor.Meters
{
    internal partial class MIC10k1Parser
    {
        private int SearchIndex(UInt32 page)
        {
            for (int i = 0; i < LoggerStruct.Count; i++)
            {
                if (LoggerStruct[i].Contains(page))
                {
                    return i;
                }
            }
            // -1 means no entry contains the page, which includes the case where LoggerStruct is
            // empty.
            return -1;
        }
    }
}
