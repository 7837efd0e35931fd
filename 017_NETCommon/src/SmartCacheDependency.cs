/*
 * Caches one value and refreshes it through the GetData event only when the cached copy is older
 * than Timeout milliseconds, measured with Environment.TickCount.
 */
using System;

namespace NETCommon
{
    public class SmartCacheDependency
    {
        int timeout = 1000;
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        int last = 0;
        object data = null;

        public object GetCurrentData()
        {
            int now = Environment.TickCount;

            // A last value of 0 means nothing has been loaded yet. With a timeout of 1000 and a
            // load at tick 5000, calls up to tick 6000 return the cached value, and a call at tick
            // 6001 refreshes it.
            if (last == 0 || now - last > timeout)
            {
                last = now;
                data = this.FireGetData();
            }

            return data;
        }

        public event EventHandler<SmartCacheDependencyEventArgs> GetData =null;

        public SmartCacheDependency(int timeout)
        {
            this.timeout = timeout;
        }

        public SmartCacheDependency()
        {
        }

        protected virtual void OnGetData(SmartCacheDependencyEventArgs e)
        {
            try
            {
                EventHandler<SmartCacheDependencyEventArgs> h = GetData;
                if (h != null)
                {
                    h(this, e);
                }
            }
            catch
            {
            }
        }

        private object FireGetData()
        {
            SmartCacheDependencyEventArgs e = new SmartCacheDependencyEventArgs();
            OnGetData(e);
            // If there is no handler, or the handler throws before setting Data, null is cached
            // until the next refresh.
            return e.Data;
        }
    }

    public class SmartCacheDependencyEventArgs : EventArgs
    {
        object data = null;

        public object Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
