/*
 * Reads and writes 1056-byte raw disc pages through static SDS calls, passing them an unmanaged
 * buffer from Marshal.AllocHGlobal that is freed in a finally block. Each method needs
 * SDS.OpenDisc to succeed for the path (except when GetFirstPageNumberOfRaw already has the path
 * cached). Exceptions are swallowed and failure is reported as null, false or the cached page
 * number. STATUS_CRCERROR is accepted like STATUS_OK, so page bytes are still returned or a write
 * is reported as done.
 */
using System;
using System.Runtime.InteropServices;

namespace NorveLor.CommunicationHandlers.SDS
{
    class FromFileRAW
    {
        /// <summary>
        /// Cached first raw page, starting at UInt32.MaxValue, which is what
        /// GetFirstPageNumberOfRaw returns when no lookup has run.
        /// </summary>
        protected UInt32 m_FirstRawPageNumber = UInt32.MaxValue;
        /// <summary>
        /// Path whose first raw page number is cached; it is set only after a STATUS_OK lookup, so
        /// a failed lookup is retried on the next call.
        /// </summary>
        protected string m_LastDiscPath = "";
        public virtual UInt32 GetFirstPageNumberOfRaw(string discPath)
        {
            // The && short-circuits, so a cached path skips OpenDisc and the query. A different
            // path overwrites m_FirstRawPageNumber through the out argument even when its status
            // is not OK.
            if ((m_LastDiscPath != discPath) && SDS.OpenDisc(discPath))
            {
                try
                {
                    DOSStatus status = (DOSStatus)SDS.firstRawPageNumber(discPath, out m_FirstRawPageNumber);
                    if (status == DOSStatus.STATUS_OK)
                    {
                        m_LastDiscPath = discPath;
                    }
                }
                catch (Exception)
                {

                }
            }
            return m_FirstRawPageNumber;
        }
        public virtual byte[] ReadPageBlock(string discPath, UInt32 pageNumber)
        {
            byte[] res = null;
            // Page size used for both the allocation and the copy back; readRawBlock also receives
            // it, while readRawPage below does not.
            UInt32 length = 1056;

            if (SDS.OpenDisc(discPath))
            {
                try
                {
                    IntPtr ptr = Marshal.AllocHGlobal((Int32)length);
                    try
                    {
                        DOSStatus status = (DOSStatus)SDS.readRawBlock(discPath, pageNumber, ptr, length);
                        if ((status == DOSStatus.STATUS_OK) || (DOSStatus.STATUS_CRCERROR == status))
                        {
                            res = new byte[length];
                            // Only an OK or CRC-error status copies the buffer out; any other
                            // status leaves res null.
                            Marshal.Copy(ptr, res, 0, (Int32)length);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                    }
                }
                catch (Exception)
                {

                }
            }

            return res;
        }
        public virtual byte[] ReadPage(string discPath, UInt32 pageNumber)
        {
            byte[] res = null;
            UInt32 length = 1056;

            if (SDS.OpenDisc(discPath))
            {
                try
                {
                    IntPtr ptr = Marshal.AllocHGlobal((Int32)length);
                    try
                    {
                        DOSStatus status = (DOSStatus)SDS.readRawPage(discPath, pageNumber, ptr);
                        if ((status == DOSStatus.STATUS_OK) || (DOSStatus.STATUS_CRCERROR == status))
                        {
                            res = new byte[length];
                            Marshal.Copy(ptr, res, 0, (Int32)length);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                    }
                }
                catch (Exception)
                {

                }
            }
            return res;
        }
        public virtual bool WritePage(string discPath, UInt32 pageNumber, byte[] data)
        {
            UInt32 length = 1056;

            if (SDS.OpenDisc(discPath))
            {
                try
                {
                    // Larger data is refused before allocating, and null data throws here so the
                    // catch returns false. Only data.Length bytes are copied into the 1056-byte
                    // buffer.
                    if (data.Length > length)
                    {
                        return false;
                    }
                    IntPtr ptr = Marshal.AllocHGlobal((Int32)length);
                    try
                    {
                        Marshal.Copy(data, 0, ptr, data.Length);
                        DOSStatus status = (DOSStatus)SDS.writeRawPage(discPath, pageNumber, ptr);
                        if ((status == DOSStatus.STATUS_OK) || (DOSStatus.STATUS_CRCERROR == status))
                        {
                            // Returning from inside the try still runs the finally, so the buffer
                            // is freed on this path too.
                            return true;
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(ptr);
                    }
                }
                catch (Exception)
                {

                }
            }
            return false;
        }
    }
}
