/*
 * Contract for a background meter search that reports the meters it finds and signals when the
 * search ends.
 */
using System;

namespace NorveLor.MeterDetection
{
    interface IMeterDetectionThread
    {
        event EventHandler<DetectedMetersEventArgs> DetectedMeters;
        event EventHandler SearchFinished;
        void StartThread();
        void AbortThread();
        bool IsSearchFinished { get; }
    }
}
