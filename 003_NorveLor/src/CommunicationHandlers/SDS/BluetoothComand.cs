/*
 * Sends request frames to a meter through the SearchObject's DataManager and blocks the calling
 * thread until an event handler delivers the reply. It serves three jobs: reading raw disc page
 * chunks, reading files, and writing page chunks. Each request method resets the shared dane
 * buffer and builds a frame whose first byte is overwritten with the count of bytes after it. It
 * then subscribes a data handler plus OnCommunicationErrorOccured, sets download, and sends the
 * frame after Crc.Add. The handler that runs removes the subscriptions and clears download, which
 * ends the polling loop. Because dane, download and SendOK are instance fields shared by every
 * request, calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;
using NorveLor.MeterDetection;
using NorveLor.Meters;

namespace NorveLor.CommunicationHandlers.SDS
{
    class BluetoothComand
    {
        /// <summary>
        /// Set to true by OnSendFrameReceived only when the reply's first byte is 6; SetPageChunk
        /// clears it before sending and returns it, so an error reply or a communication error
        /// yields false.
        /// </summary>
        private bool SendOK;

        /// <summary>
        /// Raised before each send and cleared by whichever handler runs, which is the only way the
        /// polling loops in the request methods end.
        /// </summary>
        bool download;
        /// <summary>
        /// Reply bytes of the current request; each request method replaces it with a new list, and
        /// OnCommunicationErrorOccured empties it so the caller receives a zero-length array.
        /// </summary>
        private List<byte> dane = new List<byte>();
        private MeterDetection.SearchObject SearchObject;

        private List<byte> m_FileDataList = new List<byte>();
        protected UInt32 m_BytesToRead = 0;
        private Int32 m_ChunksToRead = 0;
        private Int32 m_ChunkNumber = 0;
        /// <summary>
        /// Step between data frames in a file transfer reply; ReadBytes takes 132 payload bytes
        /// from each 139-byte step.
        /// </summary>
        const Int32 FRAME_LENGHT = 139;




        Queue<byte> m_ResponseQueue = new Queue<byte>();
        /// <summary>
        /// Initializes the link for the MPI530 model and starts communication; the 2500 ms sleep
        /// runs before the constructor returns, so creating an instance blocks the caller that
        /// long.
        /// </summary>
        public BluetoothComand(MeterDetection.SearchObject _searchobject)
        {
            SearchObject = _searchobject;
            SearchObject.Initialize(Meter.MeterModel.MPI530);
            SearchObject.DataManager.StartCommunication();
            Thread.Sleep(2500);
        }
        /// <summary>
        /// Repeats the constructor's start sequence, including the 2500 ms wait;
        /// OnCommunicationErrorOccured stops communication, and of the request methods only
        /// GetDiscPageChunk starts it again by itself.
        /// </summary>
        public void BluetoothStartCommunication()
        {
            //start comm
            SearchObject.Initialize(Meter.MeterModel.MPI530);
            SearchObject.DataManager.StartCommunication();
            Thread.Sleep(2500);
        }
        public void BluetoothStopCommunication()
        {
            SearchObject.DataManager.StopCommunication();
        }

        #region ReadDisc
        /// <summary>
        /// Requests one chunk of a disc page and returns its payload, or an empty array after a
        /// communication error. Example: label 'b', page 2048, chunk 3 gives the 7-byte frame 06
        /// 'K' 'D' 'b' 00 08 03, with the page written little-endian; pages above 65535 lose their
        /// upper bits in the UInt16 cast.
        /// </summary>
        public byte[] GetDiscPageChunk(char discLabel, UInt32 page, UInt32 chunk)
        {
            dane = new List<byte>();

            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            writer.Write((byte)0x06);
            writer.Write((byte)'K');
            writer.Write((byte)'D');
            writer.Write((byte)discLabel);		//Disc label
            writer.Write((UInt16)page);    //Page number
            writer.Write((byte)(chunk));	//Page chunk

            byte[] frame = ms.ToArray();
            // Overwrites the first byte with the number of bytes that follow; here 7 - 1 = 6,
            // matching the placeholder.
            frame[0] = (byte)(frame.Length - 1);

            // Starting communication on every chunk request lets page reads resume after
            // OnCommunicationErrorOccured has stopped it.
            SearchObject.DataManager.StartCommunication();
            // Handlers are added per request and each removes itself; removal with a new delegate
            // works because delegates compare equal when they wrap the same method on the same
            // instance.
            SearchObject.DataManager.CommunicationErrorOccured +=
                new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived +=
                new EventHandler<FetcherDataReceivedEventArgs>(OnDateReceived);
            SearchObject.DataManager.Timeout(2000);


            download = true;
            Thread.Sleep(10);
            // OnDateReceived needs a reply of at least 135 bytes, the same number given to
            // DataFrame here.
            SearchObject.DataManager.Send(new DataFrame(Crc.Add(frame), 135));
            int timer = 0;


            // The loop ends only when a handler clears download; timer is counted but never
            // tested.
            while (download)

            {
                Thread.Sleep(15);


                timer++;

            }


            return dane.ToArray();
        }
        /// <summary>
        /// Shared error path for every request type: it unsubscribes all three data handlers,
        /// because any of them may be the pending one, then stops communication and leaves dane
        /// empty. As a result, GetDiscPageChunk returns an empty array, ReadBytes returns null and
        /// SetPageChunk returns false.
        /// </summary>
        private void OnCommunicationErrorOccured(object sender, FetcherCommunicationErrorEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -=
                new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

            SearchObject.DataManager.DataFrameReceived -=
                 new EventHandler<FetcherDataReceivedEventArgs>(OnDateReceived);
            SearchObject.DataManager.DataFrameReceived -=
                  new EventHandler<FetcherDataReceivedEventArgs>(OnSizeReceived);
            SearchObject.DataManager.DataFrameReceived -=
                   new EventHandler<FetcherDataReceivedEventArgs>(OnSendFrameReceived);
            SearchObject.DataManager.StopCommunication();
            dane = new List<byte>();
            download = false;
        }
        /// <summary>
        /// Keeps only the payload of a page chunk reply. Bytes 133 and 134 are removed before the
        /// first byte, because removing index 0 first would shift them to 132 and 133. A 135-byte
        /// reply leaves 132 bytes; a shorter one makes RemoveRange throw inside the handler.
        /// </summary>
        private void OnDateReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -=
           new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

            SearchObject.DataManager.DataFrameReceived -=
                 new EventHandler<FetcherDataReceivedEventArgs>(OnDateReceived);

            dane.AddRange(e.Data);
            dane.RemoveRange(133, 2);
            dane.RemoveAt(0);
            download = false;
        }
        #endregion
        public class DiscInfo
        {
            public UInt32 m_PagesCount;
            public UInt32 m_PageSize;
        }

        #region ReadFile
        /// <summary>
        /// Returns file bytes (the whole file when bytesToRead is 0, otherwise a range) or null on
        /// any failure. The first reply must start with 83 and 0, after which bytes 2-5 hold the
        /// file size and bytes 6-7 the frame count. Any other reply, including an empty one, ends
        /// in null.
        /// </summary>
        public byte[] ReadBytes(string path, UInt32 seekPosition, UInt32 bytesToRead)
        {
            //Bluetooth
            // Get file info
            try
            {
                UInt32 fileSize = 0;
                UInt16 framesCount = 0;// how many frames i will receive

                byte[] response = GetFileRapidInitialize(path, seekPosition, bytesToRead);
                if (response == null)
                {
                    throw new Exception();
                }
                if (83 == response[0])
                {
                    if (response[1] == 0)
                    {
                        // File size
                        fileSize = BitConverter.ToUInt32(response, 2);
                        // Frame count
                        framesCount = BitConverter.ToUInt16(response, 6);
                    }
                }

                if (fileSize == 0)
                {
                    throw new Exception();
                }



                // Example: 2 frames request 2 * 139 + 3 = 281 bytes, and payloads are copied from
                // offsets 5..136 and 144..275, giving 264 bytes.
                int sizeOfData = (framesCount * FRAME_LENGHT) + 3;
                byte[] mainData = GetData(sizeOfData);

                byte[] frameData;
                List<byte> helpListData = new List<byte>();

                // coz' always 5 bytes at beginning we need to skip it
                // coz' always 139 is frame size
                for (int i = 0; i < framesCount; i++)
                {
                    frameData = new byte[132];
                    // A reply shorter than these copies need makes Array.Copy throw, and the catch
                    // turns that into null.
                    Array.Copy(mainData, 5 + (FRAME_LENGHT * i), frameData, 0, 132);
                    helpListData.AddRange(frameData);
                }
                // Drops the padding of the last frame: with a file size of 200, the 264 bytes from
                // two frames are cut to 200.
                if (helpListData.Count > fileSize)
                {
                    helpListData.RemoveRange((int)fileSize, (int)(helpListData.Count - fileSize));
                }
                return helpListData.ToArray();
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Sends the file request and returns its raw reply; a null or empty path returns null
        /// before anything is sent.
        /// </summary>
        private byte[] GetFileRapidInitialize(string path, UInt32 seekPosition, UInt32 bytesToRecieve)
        {
            if (path == null || path == string.Empty)
            {
                return null;
            }

            dane = new List<byte>();

            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            writer.Write((byte)0x00);   // Frame Length
            writer.Write((byte)'K');
            writer.Write((byte)'H');

            // seekPosition is unsigned, so the first test always holds and bytesToRecieve alone
            // chooses the frame. Above 0 it sends an 's' frame with seek and count as 4-byte
            // values; at 0 it sends an 'I' frame.
            if (seekPosition >= 0 && bytesToRecieve > 0)
            {
                // BinaryWriter writes this char as one byte under its default UTF-8 encoding.
                writer.Write('s');
                writer.Write(seekPosition);    // Seek position                
                writer.Write(bytesToRecieve);  // Bytes to read
            }
            else
            {
                writer.Write((byte)'I');
            }

            // BinaryWriter.Write(string) puts a length prefix before the UTF-8 bytes. Example: an
            // 'I' request for a 10-character ASCII path is 4 + 1 + 10 = 15 bytes, so frame[0]
            // becomes 14; frames past 256 bytes wrap in the byte cast.
            writer.Write(path);

            byte[] frame = ms.ToArray();
            frame[0] = (byte)(frame.Length - 1);

            SearchObject.DataManager.CommunicationErrorOccured +=
                new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);

            SearchObject.DataManager.DataFrameReceived +=
                        new EventHandler<FetcherDataReceivedEventArgs>(OnSizeReceived);
            SearchObject.DataManager.Timeout(2000);
            download = true;
            Thread.Sleep(50);
            SearchObject.DataManager.Send(new DataFrame(Crc.Add(frame), 10));

            int timer = 0;
            while (download)

            {

                Thread.Sleep(15);


                timer++;

            }

            return dane.ToArray();
        }
        /// <summary>
        /// Requests the file data after GetFileRapidInitialize; the 4-byte 'K' 'H' 'T' frame gets
        /// length byte 3, and the size computed by ReadBytes goes to DataFrame.
        /// </summary>
        private byte[] GetData(int size)
        {
            dane = new List<byte>();

            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            writer.Write((byte)0x00);   // Frame Length
            writer.Write((byte)'K');
            writer.Write((byte)'H');
            writer.Write((byte)'T');
            byte[] frame = ms.ToArray();
            frame[0] = (byte)(frame.Length - 1);

            SearchObject.DataManager.CommunicationErrorOccured +=
                new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived +=
                       new EventHandler<FetcherDataReceivedEventArgs>(OnSizeReceived);
            SearchObject.DataManager.Timeout(2000);


            download = true;
            Thread.Sleep(50);
            SearchObject.DataManager.Send(new DataFrame(Crc.Add(frame), size));
            int timer = 0;
            while (download)

            {

                Thread.Sleep(15);


                timer++;

            }

            return dane.ToArray();
        }
        /// <summary>
        /// Reply handler for both file requests; it keeps the whole reply untrimmed, so ReadBytes
        /// indexes header and frame offsets on the raw bytes.
        /// </summary>
        private void OnSizeReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -=
      new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived -=
                 new EventHandler<FetcherDataReceivedEventArgs>(OnSizeReceived);

            dane.AddRange(e.Data);
            download = false;
        }
        #endregion

        #region WriteDisc
        /// <summary>
        /// Writes one 132-byte chunk; WritePage in the raw classes sends eight consecutive 132-byte
        /// slices of a 1056-byte page as chunks 0 to 7. The frame is 7 header bytes plus 132 data
        /// bytes, so its length byte becomes 138.
        /// </summary>
        public bool SetPageChunk(char discLabel, UInt32 page, UInt32 chunk, byte[] data)
        {
            SendOK = false;
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            writer.Write((byte)0x06);
            writer.Write((byte)'K');
            writer.Write((byte)'p');
            writer.Write((byte)discLabel);		//Disc label
            writer.Write((UInt16)page);		    //Page number
            writer.Write((byte)chunk);          //Page chunk
            // A data array shorter than 132 bytes makes this throw before any handler is added;
            // the raw classes' WritePage turns that into false.
            writer.Write(data, 0, 132);

            byte[] frame = ms.ToArray();
            frame[0] = (byte)(frame.Length - 1);

            SearchObject.DataManager.CommunicationErrorOccured +=
                      new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived +=
                            new EventHandler<FetcherDataReceivedEventArgs>(OnSendFrameReceived);
            SearchObject.DataManager.Timeout(2000);

            download = true;
            Thread.Sleep(50);
            SearchObject.DataManager.Send(new DataFrame(Crc.Add(frame), 1, false));
            int timer = 0;
            while (download)

            {

                
                Thread.Sleep(15);
                timer++;

            }
            return SendOK;
        }

        /// <summary>
        /// A reply whose first byte is 6 counts as accepted; any other reply still ends the wait,
        /// with SendOK left false.
        /// </summary>
        private void OnSendFrameReceived(object sender, FetcherDataReceivedEventArgs e)
        {
            SearchObject.DataManager.CommunicationErrorOccured -=
      new EventHandler<FetcherCommunicationErrorEventArgs>(OnCommunicationErrorOccured);
            SearchObject.DataManager.DataFrameReceived -=
                 new EventHandler<FetcherDataReceivedEventArgs>(OnSendFrameReceived);
            if (e.Data[0] == 06)
            {
                SendOK = true;
            }
            download = false;
        }
        #endregion

    }
}
