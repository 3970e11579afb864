/*
 * Polls a set of files on a timer and calls each file's handler when its open-or-closed state
 * changes. WatchFile registers existing files and starts the timer. Each tick probes every watched
 * file, stores the result in _openFiles, and calls the handler on the first observation and on
 * every change. UnwatchAll drops all files and state and stops the timer. Handlers run on the
 * timer's thread-pool thread, not on the caller's thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Timer = System.Timers.Timer;

namespace BRASATEC.Extensions.File.Core
{
    [ExcludeFromCodeCoverage]
    public class FileStatusMonitor
    {
        //-----------------------------------------
        private readonly Dictionary<string, bool> _openFiles;
        /// <summary>
        /// One handler per file name; watching the same name again replaces the earlier handler.
        /// </summary>
        private readonly Dictionary<string, Action<string, bool>> _handlers;
        /// <summary>
        /// Created disabled and enabled only while at least one handler is registered.
        /// </summary>
        private readonly Timer _timer;
        /// <summary>
        /// Set for the length of a tick so that a tick firing while the previous one still runs
        /// returns at once instead of overlapping.
        /// </summary>
        private bool _processing;

        //-----------------------------------------
        public FileStatusMonitor(int interval = 3000)
        {
            _openFiles = new Dictionary<string, bool>();
            _handlers = new Dictionary<string, Action<string, bool>>();

            _timer = new Timer()
            {
                Enabled = false,
                Interval = interval
            };

            _timer.Elapsed += Timer_Elapsed;
        }

        //-----------------------------------------
        public void WatchFile(string fileName, Action<string, bool> handler)
        {
            // A file that is missing at registration is silently not watched.
            if (!string.IsNullOrEmpty(fileName) && System.IO.File.Exists(fileName))
                _handlers[fileName] = handler;

            _timer.Enabled = _handlers.Keys.Count > 0;
        }

        //-----------------------------------------
        public void UnwatchAll()
        {
            // Clearing the last-known states means files watched again later report their state
            // afresh on the first tick.
            _openFiles.Clear();
            _handlers.Clear();

            _timer.Enabled = false;
        }

        //-----------------------------------------
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_processing)
                return;

            _processing = true;

            try
            {
                foreach (string fileName in _handlers.Keys)
                {
                    bool isOpen = IsOpen(fileName);

                    // A file with no stored state always fires, so the first tick reports false or
                    // true; later ticks fire only on a flip, such as false then true when another
                    // program opens it.
                    if (!_openFiles.ContainsKey(fileName) || _openFiles[fileName] != isOpen)
                    {
                        _openFiles[fileName] = isOpen;
                        _handlers?[fileName]?.Invoke(fileName, isOpen);
                    }
                }
            }
            finally
            {
                _processing = false;
            }
        }

        //-----------------------------------------
        private bool IsOpen(string fileName)
        {
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open,
                    FileAccess.Read, FileShare.None))
                {
                    stream.ReadByte();
                    return false;
                }
            }
            catch (FileNotFoundException)
            {
                // Caught before IOException because it derives from it; a file deleted after
                // registration counts as not open.
                return false;
            }
            catch (IOException)
            {
                // Any other IO failure, typically a sharing violation, counts as open.
                return true;
            }
        }
    }
}
