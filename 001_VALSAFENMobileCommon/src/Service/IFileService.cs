/*
 * Writes log lines made of level, tag, text and an optional exception, reads the log, error log or
 * BLE log either sync or async, clears, and switches storage mode.
 */
using System;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Common.Service
{
    public interface IFileService
    {
        Task Write(string level, string tag, string text, Exception exception = null);
        Task<string> ReadAsync(bool error = false);
        Task<string> ReadBleAsync();
        string Read(bool error = false);
        Task Clear();

        void SetStorageMode(bool enabled);

        string LogPath { get; }
        string ErrorLogPath { get; }
        string BleLogPath { get; }
    }
}
