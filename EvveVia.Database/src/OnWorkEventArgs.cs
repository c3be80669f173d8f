/*
 * Progress payloads. OnWorkEventArgs carries the 1-based count of rows done and the total, and
 * OnBeginWorkEventArgs carries only the total announced before work starts.
 */
using System;

namespace EvveVia.Database
{
    public class OnWorkEventArgs : EventArgs
    {
        public OnWorkEventArgs(int current, int length)
        {
            Current = current;
            Length = length;
        }

        public int Current { get; private set; }
        public int Length { get; private set; }
    }

    public class OnBeginWorkEventArgs : EventArgs
    {
        public OnBeginWorkEventArgs(int length)
        {
            Length = length;
        }

        public int Length { get; private set; }
    }
}
