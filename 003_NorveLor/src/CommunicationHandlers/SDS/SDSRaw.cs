/*
 * Gives page-level access to an SDS disc through native calls: disc geometry, the first raw page
 * number, and reading or writing fixed 1056-byte pages. Each method opens the disc by path,
 * allocates an unmanaged buffer, calls the native function and copies data across, turning
 * failures and exceptions into false or null. Reads and writes accept STATUS_CRCERROR as well as
 * STATUS_OK, so data comes back even when the disc reports a checksum error. The first raw page
 * number is cached per disc path in two protected fields.
 */
using System;
using System.Runtime.InteropServices;

namespace NorveLor.CommunicationHandlers.SDS
{
    class SDSRaw
    {
        /// <summary>
        /// Cached firstRawPageNumber result, meaningful for the disc named in m_LastDiscPath; holds
        /// uint.MaxValue until a query writes it.
        /// </summary>
        protected uint m_FirstRawPageNumber = uint.MaxValue;
        /// <summary>
        /// Set only after a STATUS_OK query, so after a failed query the next call asks the disc
        /// again.
        /// </summary>
        protected string m_LastDiscPath = "";

        public bool GetDiscInfo(string discPath, out uint pageCount, out uint pageSize)
        {
            // Zeroed first so both outputs are defined when the disc cannot be opened.
            pageCount = 0;
            pageSize = 0;

            if (SDS.OpenDisc(discPath))
            {
                try
                {
                    DOSStatus status = (DOSStatus)SDS.diskInfo(discPath, out pageCount, out pageSize);

                    if (status == DOSStatus.STATUS_OK)
                    {
                        return true;
                    }
                }
                catch
                {
                  
                }
            }
            return false;
        }

        public virtual uint GetFirstPageNumberOfRaw(string discPath)
        {
            if (m_LastDiscPath != discPath)
            {
                if (SDS.OpenDisc(discPath))
                {
                    try
                    {
                        // The native call fills the cache field directly; on a non-OK status the
                        // path is left unrecorded.
                        DOSStatus status = (DOSStatus)SDS.firstRawPageNumber(discPath, out m_FirstRawPageNumber);

                        if (status == DOSStatus.STATUS_OK)
                        {
                            m_LastDiscPath = discPath;
                        }
                    }
                    catch
                    {
             
                    }
                }
            }
            return m_FirstRawPageNumber;
        }

        public virtual byte[] ReadPageBlock(string discPath, uint pageNumber)
        {
            byte[] result = null;
            // The fixed block size is both the allocation and the length passed to readRawBlock; a
            // CRC error still yields the whole copied block.
            uint length = 1056; //BlockSize

            if (SDS.OpenDisc(discPath))
            {
                IntPtr unmanagedPointer = IntPtr.Zero;
                try
                {
                    unmanagedPointer = Marshal.AllocHGlobal((int)length);
                    DOSStatus status = (DOSStatus)SDS.readRawBlock(discPath, pageNumber, unmanagedPointer, length);

                    if (status == DOSStatus.STATUS_OK || DOSStatus.STATUS_CRCERROR == status)
                    {
                        result = new byte[length];
                        Marshal.Copy(unmanagedPointer, result, 0, (int)length);

                    }
                }
                catch
                {
     
                }
                finally
                {
                    // Runs on every exit once the disc has opened, including after an exception.
                    Marshal.FreeHGlobal(unmanagedPointer);
                }
            }
            return result;
        }

        public virtual byte[] ReadPage(string discPath, uint pageNumber)
        {
            byte[] result = null;
            uint length = 1056; //BlockSize

            if (SDS.OpenDisc(discPath))
            {
                IntPtr unmanagedPointer = IntPtr.Zero;
                try
                {
                    unmanagedPointer = Marshal.AllocHGlobal((int)length);
                    // readRawPage is given no length; the buffer is 1056 bytes and all of them are
                    // copied back.
                    DOSStatus status = (DOSStatus)SDS.readRawPage(discPath, pageNumber, unmanagedPointer);

                    if (status == DOSStatus.STATUS_OK || DOSStatus.STATUS_CRCERROR == status)
                    {
                        result = new byte[length];
                        Marshal.Copy(unmanagedPointer, result, 0, (int)length);
                    }
                }
                catch
                {
                  
                }
                finally
                {
                    Marshal.FreeHGlobal(unmanagedPointer);
                }
            }

            return result;
        }

        public virtual bool WritePage(string discPath, uint pageNumber, byte[] data)
        {
            uint length = 1056; //BlockSize
            if (SDS.OpenDisc(discPath))
            {
                IntPtr unmanagedPointer = IntPtr.Zero;
                try
                {
                    unmanagedPointer = Marshal.AllocHGlobal((int)length);
                    // Data longer than 1056 bytes is refused; shorter data leaves the rest of
                    // the buffer unset.
                    if (data.Length > length)
                    {
                        return false;
                    }
                    // Copies only data.Length bytes; a null array throws inside the try and the
                    // method returns false.
                    Marshal.Copy(data, 0, unmanagedPointer, data.Length);

                    DOSStatus status = (DOSStatus)SDS.writeRawPage(discPath, pageNumber, unmanagedPointer);

                    // A CRC error status also counts as a successful write.
                    if (status == DOSStatus.STATUS_OK || DOSStatus.STATUS_CRCERROR == status)
                    {
                        return true;
                    }

                  
                }
                catch
                {
               
                }
                finally
                {
                    // Frees the buffer on every exit after the disc opens, including the early
                    // return for oversized data.
                    Marshal.FreeHGlobal(unmanagedPointer);
                }
            }

            return false;
        }

        public virtual void ADDSearchobject(BluetoothComand obj)
        {
         
        }
    }
}
