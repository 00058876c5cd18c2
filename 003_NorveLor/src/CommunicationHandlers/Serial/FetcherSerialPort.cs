/*
 * Drives a serial line to a meter: frames are written by a background send thread, and the bytes
 * that come back are assembled on the port's DataReceived thread into ReceivedFrameHandler
 * objects. A background receive thread turns those into DataFrameReceived events or errors.
 * SendMessageFrame records one order-queue entry per expected reply, and each reply that starts
 * arriving takes the next entry to learn how it is framed. A timer reset by every received byte
 * reports a silent meter, and each error clears all queues and resends the last frame up to three
 * times before CommunicationErrorOccured is raised. OpenPort must run before sending, clearing or
 * closing, since it creates the queues, events and threads those use.
 */
using NorveLor.CommunicationHandlers.FetcherEventArgs;
using NorveLor.CommunicationHandlers.MessageHandlers;

using System.IO.Ports;
using System;
using System.Collections;
using System.Threading;
using NorveLor.Meters;


namespace NorveLor.CommunicationHandlers.Serial
{
    class FetcherSerialPort : SerialPort, IDisposable
    {
        public enum PortStatus
        {
            NotConnected = 0,
            ConnectionEstablished,
            ConnectionIdle,
            CheckConnected
        }
        /// <summary>
        /// True when the next byte read begins a new reply; false while _receivedMessage is still
        /// InProgress, so later DataReceived calls keep adding to it.
        /// </summary>
        private bool _isNewMessage;
        /// <summary>
        /// Counts consecutive resends made by TriggerCommunicationErrorEvent; set back to 0 only
        /// when a correct frame is handed to a DataFrameReceived subscriber.
        /// </summary>
        private int _errorRepeatCount;

        /// <summary>
        /// Reply timeout in milliseconds; the setter also changes the timer's delay, and
        /// OnSerialPortPinChanged waits this long plus one second.
        /// </summary>
        protected int _possibleTimeout = 5000;
        public int possibleTimeout { set { _possibleTimeout = value; 
                _timeoutErrorHandler.Delay = value; } }
        /// <summary>
        /// Reply currently being assembled; it lives across DataReceived calls when a reply arrives
        /// in pieces.
        /// </summary>
        private ReceivedFrameHandler _receivedMessage;

        /// <summary>
        /// Filled by StartSendMessage and drained by the send thread, which sleeps on _sendEvent
        /// while the queue is empty.
        /// </summary>
        private Queue _sendMessageQueue;
        private Thread _sendMessageThread;
        private ManualResetEvent _sendEvent;

        /// <summary>
        /// Completed replies waiting for the receive thread, which sleeps on _receivedEvent.
        /// </summary>
        private Queue _receiveMessageQueue;
        private Thread _receiveMessageThread;
        private ManualResetEvent _receivedEvent;
        
        /// <summary>
        /// One entry per reply still owed by the meter; each reply that starts arriving dequeues
        /// one, and a non-empty queue is what keeps the timeout timer running.
        /// </summary>
        private Queue _sendReceiveOrderQueue;

        /// <summary>
        /// Last frame given to SendMessageFrame with at least one expected reply; it frames replies
        /// when the order queue is empty and is the frame that errors resend.
        /// </summary>
        private DataFrame Frame;
        

        private TimerHandler _timeoutErrorHandler;

        private PortStatus _status;
        public PortStatus Status { get { return _status; } }
        public event EventHandler<FetcherCommunicationErrorEventArgs> CommunicationErrorOccured;
        public event EventHandler<FetcherDataReceivedEventArgs> DataFrameReceived;

        /// <summary>
        /// Loop condition of both background threads; cleared by SafelyAbortThreads.
        /// </summary>
        private bool _isThreadRunning;
        /// <summary>
        /// Copied into every ReceivedFrameHandler built here.
        /// </summary>
        private int _nackByte;
       
        public FetcherSerialPort(string comPortName,SerialPortSettings settings)
        {
           
           
            this.PortName = comPortName;
            this.BaudRate = settings.BaudRate;
            this.Parity = settings.Parity;
            this.DataBits = settings.DataBits;
            this.StopBits = settings.StopBits;
            this.Handshake = settings.Handshake;
            _nackByte = settings.NackByte;
            _errorRepeatCount = 0;
            //Initialize events.
            this.DataReceived += OnSerialPortDataReceived;
            this.ErrorReceived += OnSerialPortError;
            this.PinChanged += OnSerialPortPinChanged;
            // Built with the field's initial 5000 ms; setting possibleTimeout later changes the
            // delay on this same timer.
            _timeoutErrorHandler = new TimerHandler(_possibleTimeout);
            _timeoutErrorHandler.TimerElapsed += OnTimeoutTimeElapsed;
            _status = PortStatus.NotConnected;
        }

        /// <summary>
        /// The flag is cleared before the events are set: a thread woken while it still read true
        /// would reset its event and wait again.
        /// </summary>
        private void SafelyAbortThreads()
        {
            _isThreadRunning = false;
            Thread.Sleep(20);
            _sendEvent.Set();
            _receivedEvent.Set();
        }

        /// <summary>
        /// Hides SerialPort.Dispose with new; because the class lists IDisposable again, calls
        /// through IDisposable (including using) reach this method, but a call through a SerialPort
        /// or Component reference runs only the base Dispose.
        /// </summary>
        public new void Dispose()
        {
            
            if (IsOpen)
            {
                ClosePort();
            }

            // The events and queues exist only after OpenPort has run.
            if (_sendEvent != null)
            {
                SafelyAbortThreads();

                // Gives both threads a full second to leave their loops before the queues they
                // read are cleared.
                Thread.Sleep(1000);

                _receiveMessageQueue.Clear();
                _sendMessageQueue.Clear();
                _sendReceiveOrderQueue.Clear();
            }

            DataReceived -= OnSerialPortDataReceived;
            _timeoutErrorHandler.TimerElapsed -= OnTimeoutTimeElapsed;
            _timeoutErrorHandler.Reset();

            base.Dispose();
        }
       
        /// <summary>
        /// Runs when no byte arrives within the timeout while a reply is owed; it goes through the
        /// same resend-then-report path as other errors.
        /// </summary>
        private void OnTimeoutTimeElapsed(object sender, EventArgs e)
        {
            TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.MeterIsNotResponding);
        }

        /// <summary>
        /// Count is read outside the lock, so it is checked again under the lock before Dequeue.
        /// Because _sendEvent is manual-reset, a Set made after the drain but before WaitOne still
        /// wakes the thread at once.
        /// </summary>
        private void SendMessageThread()
        {
            while (_isThreadRunning)
            {
                while (_sendMessageQueue.Count > 0)
                {
                    DataFrame next = null;
                    lock (_sendMessageQueue.SyncRoot)
                    {
                        if (_sendMessageQueue.Count > 0)
                        {
                            next = (DataFrame)_sendMessageQueue.Dequeue();
                        }
                    }
                    if (next != null)
                    {
                        SendMessage(next.Data);
                    }
                }

                _sendEvent.WaitOne();
                _sendEvent.Reset();
            }
        }
        /// <summary>
        /// The 5000 ms wait bound makes the loop recheck the queue and _isThreadRunning at least
        /// every five seconds even if no Set arrives. A failure while handling one reply is caught
        /// so the loop keeps running.
        /// </summary>
        private void ReceiveMessageThread()
        {
            while (_isThreadRunning)
            {
                while (_receiveMessageQueue.Count > 0)
                {

                    try
                    {
                        ReceivedMessage((ReceivedFrameHandler)_receiveMessageQueue.Dequeue());
                    }
                    catch (Exception)
                    {
                              
                        
                    }
                  
                }

                _receivedEvent.WaitOne(5000);
                _receivedEvent.Reset();
            }

        }

        /// <summary>
        /// Each open builds fresh events, queues and threads; a port that is already open returns
        /// true at once and keeps its existing ones.
        /// </summary>
        public bool OpenPort()
        {
            if(this.IsOpen)
            {
                return true;
            }

            _isNewMessage = true;
            _sendEvent = new ManualResetEvent(false);
            _receivedEvent = new ManualResetEvent(false);

            _sendMessageThread = new Thread(SendMessageThread);
            _sendMessageQueue = Queue.Synchronized(new Queue());
            _receiveMessageThread = new Thread(ReceiveMessageThread);
            _receiveMessageQueue = Queue.Synchronized(new Queue());
            _sendReceiveOrderQueue = Queue.Synchronized(new Queue());

            _isThreadRunning = true;

            _sendMessageThread.Start();
            _receiveMessageThread.Start();

            // Gives both threads time to start before the port is opened. If Open fails the
            // threads are stopped and false is returned.
            Thread.Sleep(100);
           
            try
            {
                this.Open();
                // DTR is raised once the port is open, and bytes already buffered are dropped so
                // the first reply is parsed from its start.
                DtrEnable = true;
                DiscardInBuffer();
            }
            catch(Exception )
            {
                SafelyAbortThreads();
                return false;
            }

            return true;
        }

        public bool PortIsOpen()
        {
            return this.IsOpen;
        }

        /// <summary>
        /// The queues are emptied and the timer reset before Close, so owed replies and pending
        /// frames from this session are dropped.
        /// </summary>
        public void ClosePort()
        {
           
            SafelyAbortThreads();

            Thread.Sleep(20);

            _receiveMessageQueue.Clear();
            _sendMessageQueue.Clear();
            _sendReceiveOrderQueue.Clear();
            _timeoutErrorHandler.Reset();

            try
            {
                if (this.IsOpen)
                {
                    // DTR is lowered and both buffers discarded before Close, reversing what
                    // OpenPort set up; a failure here is only logged.
                    DtrEnable = false;
                    this.DiscardInBuffer();
                    this.DiscardOutBuffer();
                    this.Close();
                }
            }
            catch (Exception )
            {
                Program_Log.LogError(this.PortName.ToString() + " - ClosePortError");
            }

        }
        /// <summary>
        /// Runs on the port's event thread. Any incoming byte first resets the timeout, then
        /// exactly the bytes counted at entry are read; bytes arriving later raise another event. A
        /// 3-byte reply arriving as 2 bytes then 1 starts a handler, stays InProgress so
        /// _isNewMessage turns false, and the second call adds the last byte, sees the status
        /// change and queues it.
        /// </summary>
        private void OnSerialPortDataReceived(object sender, System.EventArgs e)
        {
            try
            {
                _timeoutErrorHandler.Reset();
                int bytesToRead = this.BytesToRead;

                if (bytesToRead == 0)
                {
                    return;
                }
                for (int i = 0; i < bytesToRead; i++)
                {
                    if (_isNewMessage)
                    {
                        if (_status != PortStatus.NotConnected)
                        {
                            _status = PortStatus.ConnectionEstablished;
                        }

                        // The port can be closed by another thread between events, so reading
                        // stops here.
                        if (!IsOpen)
                        {
                            return;
                        }
                        // Dequeuing consumes one owed reply, and that frame decides how the
                        // incoming bytes are collected.
                        if (_sendReceiveOrderQueue.Count > 0)
                        {   
                            _receivedMessage = new ReceivedFrameHandler((DataFrame)_sendReceiveOrderQueue.Dequeue());
                            _receivedMessage.NackByte = _nackByte;
                            // A fixed-length reply is taken to be exactly the bytes counted for
                            // this event: all remaining ones are read into a fresh handler sized
                            // by bytesToRead and queued at once.
                            if (_receivedMessage.FixedLenght)
                            {
                                _receivedMessage = new ReceivedFrameHandler(bytesToRead, true);
                                for (; i < bytesToRead; i++)
                                {
                                    _receivedMessage.Add((byte)ReadByte());
                                }
                                _isNewMessage = true;
                                StartReceivingMessage(_receivedMessage);
                                return;
                            }

                            _receivedMessage.Add((byte)ReadByte());

                            // The timer is restarted only while further replies are still owed.
                            if (_sendReceiveOrderQueue.Count > 0)
                            {
                                _timeoutErrorHandler.Start();
                            }
                        }

                        else if (Frame != null)
                        {
                            // No owed reply is queued, so the last sent frame frames this reply,
                            // with the same fixed-length handling as above.
                            _receivedMessage = new ReceivedFrameHandler(Frame);
                            _receivedMessage.NackByte = _nackByte;
                            if (_receivedMessage.FixedLenght)
                            {
                                _receivedMessage = new ReceivedFrameHandler(bytesToRead,true);

                                for (; i < bytesToRead; i++)
                                {
                                    _receivedMessage.Add((byte)ReadByte());
                                }
                                _isNewMessage = true;
                                StartReceivingMessage(_receivedMessage);
                                return;
                            }

                            _receivedMessage.Add((byte)ReadByte());

                            if (_sendReceiveOrderQueue.Count > 0)
                            {
                                _timeoutErrorHandler.Start();
                            }
                        }

                            
                        else
                        {
                            // Nothing has been sent yet, so the handler is built only from the
                            // byte count of this event.
                            _receivedMessage = new ReceivedFrameHandler(bytesToRead);
                            _receivedMessage.NackByte = _nackByte;
                            _receivedMessage.Add((byte)ReadByte());
                        }
                      
                        // A handler already complete after its first byte is queued at once and
                        // _isNewMessage stays true.
                        if (_receivedMessage.Status == ReceivedFrameHandler.MessageStatus.InProgress)
                        {
                            _isNewMessage = false;
                        }
                        else
                        {
                            StartReceivingMessage(_receivedMessage);
                        }
                    }
                    else
                    {
                        // Continues a reply begun at an earlier byte or call; once it leaves
                        // InProgress it is queued and the next byte starts a new reply.
                        _receivedMessage.Add((byte)ReadByte());
                        if (_receivedMessage.Status != ReceivedFrameHandler.MessageStatus.InProgress)
                        {
                          
                            _isNewMessage = true;
                            StartReceivingMessage(_receivedMessage);
                        }
                    }
                } 

                // While replies are owed or one is half received, the timer is restarted so
                // _possibleTimeout ms of silence raises MeterIsNotResponding; otherwise it stays
                // reset from the top of this method.
                if (_sendReceiveOrderQueue.Count > 0 || _isNewMessage == false)
                {
                    _timeoutErrorHandler.Reset();
                    _timeoutErrorHandler.Start();
                }
            }
            catch (System.Exception)
            {
                                              
            }
        }
       

        /// <summary>
        /// Waits one second longer than the reply timeout, then closes the port if CTS is still
        /// low.
        /// </summary>
        private void OnSerialPortPinChanged(object sender, SerialPinChangedEventArgs e)
        {
            // Which pin changed is not checked, so any pin change starts this wait, which blocks
            // the event thread for 6 seconds at the default timeout.
            Thread.Sleep(_possibleTimeout + 1000);
            if (!this.IsOpen)
                return;

            // CTS is back, so the port is kept open.
            if (this.CtsHolding)
                return;

            try
            {
                this.DiscardOutBuffer();
                ClosePort();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Discards both buffers, empties all queues and marks the next byte as a new reply, so
        /// stale sends and owed replies are dropped. With the count at 0, errors one to three each
        /// resend the last frame and raise the count to 3; the fourth raises
        /// CommunicationErrorOccured, and so does every later error until a correct frame resets
        /// the count.
        /// </summary>
        private void TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType errorType)
        {
            if (this.IsOpen)
            {
                try
                {
                    this.DiscardOutBuffer();
                    this.DiscardInBuffer();
                }
                catch (Exception)
                {
                    
                }
            }

            _receiveMessageQueue.Clear();
            _sendMessageQueue.Clear();
            _sendReceiveOrderQueue.Clear();
            _isNewMessage = true;
            {
                if (_errorRepeatCount< 3) {   _errorRepeatCount++;  SendMessageFrame(Frame); }
                else
                {
                        
                    if (CommunicationErrorOccured != null)
                    {
                        FetcherCommunicationErrorEventArgs args = new FetcherCommunicationErrorEventArgs(errorType);

                        CommunicationErrorOccured(this, args);
                    }
                 }
            }
            
           
        }

        /// <summary>
        /// Every ErrorReceived event is treated as SerialPortError and goes through the resend
        /// path.
        /// </summary>
        private void OnSerialPortError(object sender, SerialErrorReceivedEventArgs e)
        {
            TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SerialPortError);
        }

        /// <summary>
        /// Completed replies are handed to the receive thread so subscribers run off the
        /// DataReceived thread.
        /// </summary>
        private void StartReceivingMessage(ReceivedFrameHandler receivedMessage)
        {
            _receiveMessageQueue.Enqueue(receivedMessage);
            _receivedEvent.Set();
        }

        /// <summary>
        /// A correct frame resets the resend count and is passed to subscribers; an incorrect one
        /// goes to the resend path as CRCIsNotCorrect.
        /// </summary>
        private void ReceivedMessage(ReceivedFrameHandler receivedMessage)
        {
            if (receivedMessage != null)
            {
                if (receivedMessage.IsFrameCorrect)
                {
                    if (DataFrameReceived != null)
                    {
                        _errorRepeatCount = 0;
                        FetcherDataReceivedEventArgs args = new FetcherDataReceivedEventArgs(receivedMessage);

                        DataFrameReceived(this, args);
                    }
                }
                else
                {
                    TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.CRCIsNotCorrect);
                }
            }

            if (_status == PortStatus.NotConnected)
            {
                return;
            }

            _status = PortStatus.ConnectionEstablished;
        }

        /// <summary>
        /// Same cleanup as the error path, without resending, raising an event or touching the
        /// timer.
        /// </summary>
        public void ClearQueue()
        {
          
           


            if (this.IsOpen)
            {
                this.DiscardOutBuffer();
                this.DiscardInBuffer();
            }
            _receiveMessageQueue.Clear();
            _sendMessageQueue.Clear();
            _sendReceiveOrderQueue.Clear();
            _isNewMessage = true;
        }

        /// <summary>
        /// The frame enters the order queue once per expected reply before it reaches the send
        /// queue, so SendMessage sees replies owed and starts the timer. With
        /// ExpectedResponseFrames at 2, two entries are queued and the next two replies each take
        /// one; at 0 nothing is queued, Frame is left unchanged and this frame adds no owed reply.
        /// </summary>
        internal void SendMessageFrame(DataFrame frame)
        {
            for (int i = 0; i < frame.ExpectedResponseFrames; i++)
            {
                this.Frame = frame;
                _sendReceiveOrderQueue.Enqueue(frame);
            }

            StartSendMessage(frame);
        }

        private void StartSendMessage(DataFrame frame)
        {
            // If the threads are stopped, because the port was never opened or has been closed,
            // this is reported as SendingError.
            if (!_isThreadRunning)
            {
                TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError);
            }
            _sendMessageQueue.Enqueue(frame);
            _sendEvent.Set();
        }


        /// <summary>
        /// Runs on the send thread; a failed write is reported as SendingError through the resend
        /// path.
        /// </summary>
        private void SendMessage(byte[] data)
        {
         
            try
            {
                // When a reply is expected, the timer starts before the write, so the time spent
                // writing counts toward the reply timeout.
                if (_sendReceiveOrderQueue.Count > 0)
                {
                    this._timeoutErrorHandler.Start();
                }
                this.Write(data, 0, data.Length);
                // The sent bytes are also written to the log as ASCII text.
                Program_Log.LogError(System.Text.Encoding.ASCII.GetString(data));
            }
            catch (Exception)
            {

                TriggerCommunicationErrorEvent(FetcherCommunicationErrorEventArgs.FetcherCommunicationErrorType.SendingError);
            }
        }
    }
}
