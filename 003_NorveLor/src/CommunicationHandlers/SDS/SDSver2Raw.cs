/*
 * Gives page-level access to a disc through SDSver2. It reports page count and size, finds the
 * first raw page, and reads or writes fixed 1056-byte pages through unmanaged buffers that are
 * freed in finally blocks. The first raw page number is cached in fields together with the disc
 * path it came from, so a repeated query for the same path skips both the open and the native
 * call. Page reads and writes accept STATUS_CRCERROR as well as STATUS_OK, so a page with a CRC
 * error still yields its bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace NorveLor.CommunicationHandlers.SDS
{
    class SDSver2Raw
    {
        /// <summary>
        /// GetFirstPageNumberOfRaw returns this starting value until a native lookup writes the
        /// field.
        /// </summary>
        protected uint m_FirstRawPageNumber = 0xFFFFFFFF;

        /// <summary>
        /// Holds the path whose lookup last succeeded; the empty start value means the first query
        /// always goes to the native call.
        /// </summary>
        protected string m_LastDiscPath = "";

        #region IDOS Members


        public bool GetDiscInfo(string discPath, out uint pageCount, out uint pageSize)
        {
            pageCount = 0;
            pageSize = 0;

            if (SDSver2.OpenDisc(discPath))
            {
                try
                {
                    uint res = SDSver2.diskInfo(discPath, out pageCount, out pageSize);
                    if (res == (byte)DOSStatus.STATUS_OK)
                        return true;
                }
                catch (Exception)
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Gets number of first reachable raw page in disc.
        /// </summary>
        /// <param name="discPath"></param>
        /// <returns></returns>
        public virtual uint GetFirstPageNumberOfRaw(string discPath)
        {
            // The path is recorded only on STATUS_OK, so a failed lookup is tried again on the
            // next call. Whatever the field then holds is returned either way.
            if (m_LastDiscPath != discPath && SDSver2.OpenDisc(discPath ))
            {
                try
                {
                    uint res = SDSver2.firstRawPageNumber(discPath, out m_FirstRawPageNumber);
                    if (res == (byte)DOSStatus.STATUS_OK)
                        m_LastDiscPath = discPath;
                }
                catch (Exception)
                {
                }
            }
            return m_FirstRawPageNumber;
        }

        public virtual byte[] ReadPage(string discPath, uint pageNumber)
        {
            byte[] retVal = null;

            uint pageBufSize = 1056; // page size is constant size for this flash type (1056 bytes)

            if (SDSver2.OpenDisc(discPath))
            { 
                IntPtr ptr = IntPtr.Zero;
                try
                {
                    ptr = Marshal.AllocHGlobal((int)pageBufSize);

                    DOSStatus result = (DOSStatus)SDSver2.readRawPage(discPath, pageNumber, ptr);

                    // On a CRC error the page bytes are still copied and returned, so callers get
                    // data that may be damaged rather than null.
                    if ( (result == DOSStatus.STATUS_OK) || (DOSStatus.STATUS_CRCERROR == result) )
                    {
                        retVal = new byte[pageBufSize];
                        Marshal.Copy(ptr, retVal, 0, (int)pageBufSize);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Freeing in finally releases the buffer on the early return and when an
                    // exception is caught.
                    if (ptr != IntPtr.Zero)
                        Marshal.FreeHGlobal(ptr);
                }
            }

            return retVal;
        }


        public virtual bool WritePage(string discPath, uint pageNumber, byte[] data)
        {
            uint pageBufSize = 1056; // page size is constant size for this flash type (1056 bytes)
            if (SDSver2.OpenDisc(discPath))
            {
                IntPtr ptr = IntPtr.Zero;
                try
                {
                    ptr = Marshal.AllocHGlobal((int)pageBufSize);
                    // data longer than 1056 bytes is refused; shorter data is padded with zeros
                    // to fill the page.
                    if (data.Length > pageBufSize)
                        return false;
                    byte[] page = new byte[pageBufSize];
                    // For example, 1000 data bytes fill bytes 0 to 999, and bytes 1000 to 1055
                    // stay zero. Null data throws here, which is caught and gives false.
                    Array.Copy(data, page, data.Length);
                    Marshal.Copy(page, 0, ptr, (int)pageBufSize);

                    DOSStatus result = (DOSStatus)SDSver2.writeRawPage(discPath, pageNumber, ptr);

                    // As with reads, a CRC error status from the native write counts as success.
                    if ((result == DOSStatus.STATUS_OK) || (DOSStatus.STATUS_CRCERROR == result))
                        return true;
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                        Marshal.FreeHGlobal(ptr);
                }
            }
            return false;
        }

        #endregion

        public virtual bool CloseDisc()
        {
            return SDSver2.CloseDisc();
        }

        public virtual void ADDSearchobject(BluetoothComand obj)
        {
     
        }
    }
}
