using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using NorveLor.Meters;

namespace NorveLor.MeterDetection
{
	/// <summary>
	/// Common part of the &lt;Type&gt;DetectionThread classes that MeterDetector creates by name: one
	/// worker thread per search object, which probes the given meters and reports each one found.
	/// IsSearchFinished is set before SearchFinished is raised, because MeterDetector polls every
	/// thread inside that handler. AbortThread marks the thread and wakes its waits, then (unless
	/// called on the detection thread itself) gives it a moment to close its link, so that a search
	/// started right after the abort finds the port free.
	/// </summary>
	internal abstract class DetectionThread : IMeterDetectionThread
	{
		protected SearchObject _searchObject;
		protected List<Meter> _meters;
		protected ManualResetEvent _abortEvent = new ManualResetEvent(false);
		private Thread _thread;
		private volatile bool _isSearchFinished;
		/// <summary>
		/// How long AbortThread waits for the thread to end, in ms; the socket link alone may take
		/// 500 ms to stop its receiver.
		/// </summary>
		private const int AbortWait = 2000;
		/// <summary>
		/// Set by ProbeMeter when the meter raised SearchBTError instead of SearchFinished.
		/// </summary>
		protected bool _linkError;

		protected DetectionThread(SearchObject searchObject, List<Meter> meters)
		{
			_searchObject = searchObject;
			_meters = meters;
		}

		public event EventHandler<DetectedMetersEventArgs> DetectedMeters;
		public event EventHandler SearchFinished;

		public bool IsSearchFinished { get { return _isSearchFinished; } }

		protected bool IsAborted { get { return _abortEvent.WaitOne(0); } }

		public void StartThread()
		{
			_thread = new Thread(Run);
			_thread.IsBackground = true;
			_thread.Start();
		}

		public void AbortThread()
		{
			_abortEvent.Set();
			if (_thread != null && _thread != Thread.CurrentThread)
			{
				_thread.Join(AbortWait);
			}
		}

		private void Run()
		{
			try
			{
				Search();
			}
			catch (Exception e)
			{
				Program_Log.LogError(GetType().Name + ": " + e.Message);
			}
			_isSearchFinished = true;
			if (SearchFinished != null)
			{
				SearchFinished(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Probes the meters on this thread; returns when the search object is done.
		/// </summary>
		protected abstract void Search();

		protected void OnMeterDetected(Meter meter)
		{
			if (DetectedMeters != null)
			{
				DetectedMeters(this, new DetectedMetersEventArgs(new List<Meter> { meter }));
			}
		}

		/// <summary>
		/// Reads a version reply with the meter's model parser. Where the parser accepts it, returns
		/// the identity read, with the model's catalogue name and old-version flag; else null.
		/// </summary>
		protected static MeterBasicInformation Identify(Meter meter, byte[] reply)
		{
			Type parserType = Assembly.GetExecutingAssembly().GetType("NorveLor.Meters." + meter.Model.ToString() + "Parser");
			MeterBasicInformation info = (MeterBasicInformation)parserType.InvokeMember("ParseVersionFrame", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, Activator.CreateInstance(parserType), new object[] { reply });
			if (info == null) return null;
			MetersXmlHandler x = new MetersXmlHandler(true);
			info.OldSoftwareVersion = x.CheckSoftwareVersion(meter.Model, info.SoftwareVersion);
			info.MeterName = x.GetNameMeter(meter.Model);
			return info;
		}

		/// <summary>
		/// Starts one meter's search and waits for its SearchFinished (or SearchBTError), at most
		/// timeout ms or until the thread is aborted. Returns true when the meter answered.
		/// </summary>
		protected bool ProbeMeter(Meter meter, Action startSearch, int timeout)
		{
			bool found = false;
			_linkError = false;
			ManualResetEvent done = new ManualResetEvent(false);
			EventHandler<SearchFinishedEventArgs> onFinished = (s, e) => { found = e.IsMeterFound; done.Set(); };
			EventHandler<SearchFinishedEventArgs> onError = (s, e) => { _linkError = true; done.Set(); };
			meter.SearchFinished += onFinished;
			meter.SearchBTError += onError;
			try
			{
				startSearch();
				WaitHandle.WaitAny(new WaitHandle[] { done, _abortEvent }, timeout);
			}
			finally
			{
				meter.SearchFinished -= onFinished;
				meter.SearchBTError -= onError;
			}
			return found;
		}
	}
}
