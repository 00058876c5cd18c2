/*
 * Two enums for a device file system: the status codes it reports and the access permissions it
 * grants.
 */
using NorveLor.MeterDetection;
using NorveLor.Meters;
using NorveLor.Meters.MIC;
using Renci.SshNet.Messages.Connection;
using System.Collections.Concurrent;
using System.Drawing.Imaging;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Timers;

namespace NorveLor.CommunicationHandlers.SDS
{
    public enum DOSStatus
    {
        /// <summary>
        /// Values run in order from 0, so `STATUS_COUNT` is 21, the number of real codes before it.
        /// </summary>
        STATUS_OK = 0,
        STATUS_BUSY,
        STATUS_INVALIDARGUMENT,
        STATUS_NOTFOUND,
        STATUS_ALREADYEXISTS,
        STATUS_READONLYFS,
        STATUS_MAXLIMIT,
        STATUS_NOTAFILE,
        STATUS_NOTADIRECTORY,
        STATUS_CRCERROR,
        STATUS_INTEGRITYERROR,
        STATUS_NOMEMORY,
        STATUS_NOTSET,
        STATUS_INUSE,
        STATUS_IOERROR,
        STATUS_NODISKSPACE,
        STATUS_NOTOPEN,
        STATUS_TOOBIG,
        STATUS_NOTEMPTY,
        STATUS_ACCESSDENIED,
        STATUS_OBJECTREADONLY,
        STATUS_COUNT,
    }
    /// <summary>
    /// Values are single bits, so read plus write combine to 3, which has no named member.
    /// </summary>
    public enum Permission
    {
        PERM_READ   = 0x01,
        PERM_WRITE  = 0x02,
    }

}
