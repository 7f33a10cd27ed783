using System;

namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Measures the time from its creation (or its last <see cref="Start"/>) to <see cref="Stop"/>.
    /// </summary>
    public class Stopwatch
    {
        private readonly System.Diagnostics.Stopwatch _watch = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// A new running stopwatch.
        /// </summary>
        public static Stopwatch Instance
        {
            get { return new Stopwatch(); }
        }

        public void Start()
        {
            _watch.Reset();
            _watch.Start();
        }

        /// <summary>
        /// Stops the watch and gives the elapsed time.
        /// </summary>
        public TimeSpan Stop()
        {
            _watch.Stop();
            return _watch.Elapsed;
        }
    }
}
