/*
 * Keeps three text logs (general, error and BLE), each held in an in-memory StringBuilder that is
 * filled lazily from a file of the same name in the injected folder. Write appends timestamped
 * lines to the buffers while local logging is on and its timeout has not passed, and when storage
 * mode is enabled it rewrites the whole buffer to its file. The first access to the general buffer
 * reads all three files; if that fails, the files are renamed to timestamped archive names and
 * empty buffers are used. Clear empties the buffers and recreates empty files.
 */
using PCLStorage;
using VALSAFEN.Mobile.Common.Configuration;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs;

namespace VALSAFEN.Mobile.Common.Service
{
    public class FileService : IFileService
    {
        private readonly IFolder _storage;
        /// <summary>
        /// Defaults to false, so lines are only kept in memory until SetStorageMode(true) is
        /// called.
        /// </summary>
        private bool _isStorageEnabled;

        private const string _FileName = "valsafen.mobile.log.txt";
        private const string _FileErrorName = "valsafen.mobile.errorlog.txt";
        private const string _FileBleName = "valsafen.mobile.blelog.txt";

        private StringBuilder _logger;
        private StringBuilder _loggerError;
        private StringBuilder _loggerBle;

        public FileService(IFolder storage)
        {
            _storage = storage;

            // The message carries a file name, and only the general or error buffer is cleared in
            // response; the BLE name matches neither branch, and the files on disk are left as
            // they are.
            MessagingCenter.Subscribe<EventArgs<string>>(this, "OnLogClear", args =>
            {
                var param = args.Value;
                if (param == _FileName)
                {
                    if (_logger != null)
                        _logger.Clear();
                }
                else if (param == _FileErrorName)
                {
                    if (_loggerError != null)
                        _loggerError.Clear();
                }
            });
        }

        private StringBuilder Logger
        {
            get
            {
                // The buffer is loaded on first use by blocking on the async read. The error and
                // BLE reads here only record their paths; their buffers still load through their
                // own getters.
                if (_logger == null)
                {
                    try
                    {
                        var content = ReadAsync().GetAwaiter().GetResult();
                        _logger = new StringBuilder(content);

                        ReadAsync(true).GetAwaiter().GetResult();

                        ReadBleAsync().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        // Moves the existing files aside under archive names so that later writes
                        // start fresh files.
                        sendFileToArchive(_FileName);
                        sendFileToArchive(_FileErrorName);
                        sendFileToArchive(_FileBleName);

                        _logger = new StringBuilder();
                        _loggerError = new StringBuilder();
                        _loggerBle = new StringBuilder();

                        Write("Initial Error", "FileService", "Error during init of file service", ex);
                    }

                }

                return _logger;
            }
        }

        private StringBuilder LoggerError
        {
            get
            {
                if (_loggerError == null)
                {
                    var content = ReadAsync(true).GetAwaiter().GetResult();
                    _loggerError = new StringBuilder(content);
                }
                return _loggerError;
            }
        }

        private StringBuilder LoggerBle
        {
            get
            {
                if (_loggerBle == null)
                {
                    var content = ReadBleAsync().GetAwaiter().GetResult();
                    _loggerBle = new StringBuilder(content);
                }
                return _loggerBle;
            }
        }

        private async Task writeToFile(string fileName, StringBuilder stringBuilder, string level, string tag, string text)
        {
            // The line is appended even when storage is disabled. When storage is enabled, the
            // entire buffer is written over the file each time, so the file always matches the
            // buffer.
            stringBuilder.AppendLine($"{DateTime.Now} - [{level}] {tag} {text}");

            if (_isStorageEnabled)
            {
                // OpenIfExists creates the file if it is missing.
                var file = await _storage.CreateFileAsync(fileName, CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
                await file.WriteAllTextAsync(stringBuilder.ToString());
            }
        }

        public async Task Write(string level, string tag, string text, Exception exception = null)
        {
            if (Config.Application.IsLogLocal)
            {
                // Once the timeout has passed, local logging is switched off and one final line is
                // recorded. The current message is dropped, and later calls do nothing.
                if (Config.Application.LogTimeout < DateTime.Now)
                {
                    Config.Application.IsLogLocal = false;
                    await writeToFile(_FileName, Logger, level, "Logger", $"Switch off logger at {DateTime.Now}");
                }
                else
                {
                    await writeToFile(_FileName, Logger, level, tag, text);

                    // BLE lines are copied only in debug mode and only for the exact tag "BLE".
                    if (Config.Application.IsDebug && tag == "BLE")
                    {
                        await writeToFile(_FileBleName, LoggerBle, level, tag, text);
                    }

                    // Each error adds two lines to the error log: the message, then the full
                    // exception text.
                    if (exception != null)
                    {
                        await writeToFile(_FileErrorName, LoggerError, level, tag, text);
                        await writeToFile(_FileErrorName, LoggerError, level, tag, exception.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Reads the file rather than the buffer, and records the file's path as a side effect.
        /// </summary>
        public async Task<string> ReadAsync(bool error = false)
        {
            if (!error)
                return await readFile(_FileName, p => LogPath = p).ConfigureAwait(false);
            else
                return await readFile(_FileErrorName, p => ErrorLogPath = p).ConfigureAwait(false);
        }

        public async Task<string> ReadBleAsync()
        {
            return await readFile(_FileBleName, p => BleLogPath = p).ConfigureAwait(false);
        }

        private async Task<string> readFile(string name, Action<string> action)
        {
            IFile logFile = await _storage.CreateFileAsync(name, CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
            // The path is stored before the read, so the path property is set even if reading
            // fails.
            action(logFile.Path);
            var content = await logFile.ReadAllTextAsync().ConfigureAwait(false);
            return content;
        }

        private async Task sendFileToArchive(string name)
        {
            IFile logFile = await _storage.CreateFileAsync(name, CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
            var fileName = Path.GetFileNameWithoutExtension(logFile.Name);
            var fileExtension = Path.GetExtension(logFile.Name);
            // For "valsafen.mobile.log.txt", the stem is "valsafen.mobile.log" and the extension
            // is ".txt". The general date/time stamp is inserted between them, with slashes turned
            // into dots and spaces into hyphens.
            var newFileName = $"{fileName}_{DateTime.Now.ToString("G").Replace('/', '.').Replace(' ', '-')}{fileExtension}";

            // An archive with the same stamp, for example one made in the same second, is
            // overwritten.
            await logFile.RenameAsync(newFileName, NameCollisionOption.ReplaceExisting).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the in-memory buffer, loading it from the file on first call.
        /// </summary>
        public string Read(bool error = false)
        {
            if (!error)
                return Logger.ToString();
            else
                return LoggerError.ToString();
        }

        /// <summary>
        /// Buffers that were never loaded stay null. Each file is replaced by an empty one.
        /// </summary>
        public async Task Clear()
        {
            if (_logger != null)
                _logger.Clear();
            if (_loggerError != null)
                _loggerError.Clear();
            if (_loggerBle != null)
                _loggerBle.Clear();

            await _storage.CreateFileAsync(_FileName, CreationCollisionOption.ReplaceExisting);
            await _storage.CreateFileAsync(_FileErrorName, CreationCollisionOption.ReplaceExisting);
            await _storage.CreateFileAsync(_FileBleName, CreationCollisionOption.ReplaceExisting);
        }

        public void SetStorageMode(bool enabled)
        {
            _isStorageEnabled = enabled;
        }

        /// <summary>
        /// These paths stay null until the matching file has been read once.
        /// </summary>
        public string LogPath { get; private set; }

        public string ErrorLogPath { get; private set; }

        public string BleLogPath { get; private set; }
    }
}
