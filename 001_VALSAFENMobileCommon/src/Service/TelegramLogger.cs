/*
 * Sends log lines to Telegram chats through the Telegram Bot API, using one HttpClient whose base
 * address already holds the bot token. The lazily created singleton loads a map from chat title to
 * chat ids out of the application config. UpdateChatList fills that map from getUpdates and writes
 * it back to config, and SentMessage sends to every chat id listed under the tag. SentForceMessage
 * ignores the logging switch and the map and picks one fixed chat. The semaphore keeps refreshes
 * and map-based sends from overlapping.
 */
using Newtonsoft.Json;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;


namespace VALSAFEN.Mobile.Common.Service
{
    public class TelegramLogger
    {
        HttpClient _client;
        string _deviceId;
        string _buildNumber;

        string _botName = "ExampleDebugBot";
        string _botToken = "<TELEGRAM_BOT_TOKEN>";
        string _baseUrl = "https://api.telegram.org/bot";
        /// <summary>
        /// Keys are chat titles, and SentMessage looks up its tag as a key, so a tag reaches a chat
        /// whose title equals it; one title can hold several chat ids.
        /// </summary>
        Dictionary<string, List<string>> _chats = new Dictionary<string, List<string>>();

        /// <summary>
        /// Held by a send and by a refresh, as both use the chat map.
        /// </summary>
        SemaphoreSlim _sendSemaphoreSlim = new SemaphoreSlim(1);

        string _unhandledChatId = "<UNHANDLED_CHAT_ID>";
        string _debugChatId = "<DEBUG_CHAT_ID>";
        string _velvatraLocationChatId = "<LOCATION_CHAT_ID>";


        /// <summary>
        /// Lazy builds the logger on the first read of Instance, and its default mode lets only one
        /// thread run the constructor.
        /// </summary>
        static Lazy<TelegramLogger> _instance = new Lazy<TelegramLogger>(() => new TelegramLogger());

        TelegramLogger()
        {
            _client = new HttpClient();
            // The trailing slash makes relative paths such as sendMessage resolve to
            // bot<token>/sendMessage; without it the token segment would be replaced by the method
            // name.
            _client.BaseAddress = new Uri(_baseUrl + _botToken + "/");

            // Replaces the empty initial map with the one stored in config.
            _chats = Config.Application.ChatLoggers;
        }

        public static TelegramLogger Instance => _instance.Value;

        /// <summary>
        /// Only one refresh or send runs at a time. Chats the bot has seen are merged into the title
        /// map, and untitled chats such as private ones are skipped. Any exception, including a null
        /// response, returns false.
        /// </summary>
        public async Task<bool> UpdateChatList()
        {
            await _sendSemaphoreSlim.WaitAsync();

            try
            {
                var response = await _client.GetAsync("getUpdates");
                var json = await response.Content.ReadAsStringAsync();

                RootObject updates = JsonConvert.DeserializeObject<RootObject>(json);

                if (updates.ok == true)
                {
                    foreach (Result update in updates.result)
                    {
                        // An update without a message (an edited message, a channel post) names no chat.
                        string chatTitle = update.message?.chat.title;

                        if (!string.IsNullOrEmpty(chatTitle))
                        {
                            if (!_chats.ContainsKey(chatTitle))
                            {
                                // A title seen for the first time gets a new list with its id, and
                                // the whole map is written back to config after each change.
                                _chats.Add(chatTitle, new List<string>() { update.message.chat.id.ToString() });
                                Config.Application.ChatLoggers = _chats;
                            }
                            else
                            {
                                string chatId = update.message.chat.id.ToString();

                                // Ids already listed are skipped, so refreshing again over the
                                // same updates leaves the map and config untouched.
                                if (!_chats[chatTitle].Contains(chatId))
                                {
                                    _chats[chatTitle].Add(chatId);
                                    Config.Application.ChatLoggers = _chats;
                                }
                            }
                        }
                    }
                }
                // The semaphore is released on both the success and exception paths, otherwise
                // later refreshes and sends would wait forever.
                _sendSemaphoreSlim.Release();
                return updates.ok;
            }
            catch (Exception)
            {
                _sendSemaphoreSlim.Release();
                return false;
            }
        }

        public async Task<bool> SentForceMessage(string tag, string text)
        {
            // The device id and build number are looked up once and cached; a failed lookup leaves
            // the field null, so it is tried again on the next call.
            if (_deviceId == null)
            {
                try
                {
                    _deviceId = Config.Application.DeviceId;
                }
                catch (Exception)
                {
                }
            }

            if (_buildNumber == null)
            {
                try
                {
                    _buildNumber = Ioc.Resolve<IApplicationInfoService>().GetVersion();
                }
                catch (Exception)
                {
                }
            }

            // {0:T} is the culture's long time pattern, so a line reads like 14:05:30 [tag] [First
            // Last(id[build])] - text, with - when no device id is known.
            string message = string.Format("{0:T} [{1}] [{2} {3}({4}[{5}])] - {6}",
                DateTime.Now, tag, Config.Account.UserProfile.FirstName,
                Config.Account.UserProfile.LastName, _deviceId ?? "-", _buildNumber, text);

            string chatId = _unhandledChatId;

            // Only the tag equal to Definitions.Debug goes to the debug chat; every other tag goes
            // to the unhandled chat.
            if(Definitions.Debug == tag)
            {
                chatId = _debugChatId;
            }

            bool isSend = true;
            // Uri.EscapeDataString keeps spaces, & and similar characters inside the text
            // parameter instead of splitting the query.
            HttpResponseMessage result = await _client.GetAsync("sendMessage?chat_id=" + chatId + "&text=" + Uri.EscapeDataString(message));
            isSend &= result.IsSuccessStatusCode;

            return isSend;
        }

        public async Task<bool> SentMessage(string tag, string text, bool parseMode = false)
        {
            // Returns false without sending when Telegram logging is switched off in config.
            if(!Config.Application.IsTelegramLog)
            {
                return false;
            }

            // With an empty map nothing is formatted or sent, and false is returned.
            if (_chats.Any())
            {
                string message = string.Format("{0:T} [{1}] [{2} {3}] - {4}",
                    DateTime.Now,
                    tag,
                    Config.Account.UserProfile.FirstName,
                    Config.Account.UserProfile.LastName,
                    text);

                await _sendSemaphoreSlim.WaitAsync();
                try
                {
                    bool isSend = true;

                    string parsing = string.Empty;
                    if (parseMode)
                    {
                        // Markdown parse mode makes Telegram treat characters such as * and _ as
                        // formatting.
                        parsing = "&parse_mode=Markdown";
                    }

                    // A tag with no entry in the map sends nothing and still returns true.
                    if (_chats.ContainsKey(tag))
                    {
                        foreach (var chatId in _chats[tag])
                        {
                            // Chats are sent to one after another; isSend ends false if any
                            // request failed, yet the remaining chats are still tried.
                            HttpResponseMessage result = await _client.GetAsync("sendMessage?chat_id=" + chatId + "&text=" + Uri.EscapeDataString(message) + parsing);
                            isSend &= result.IsSuccessStatusCode;
                        }
                    }

                    _sendSemaphoreSlim.Release();
                    return isSend;
                }
                catch (Exception)
                {
                    // After an exception the method falls through to the final return false.
                    _sendSemaphoreSlim.Release();
                }
            }

            return false;
        }

        #region Classes
        /// <summary>
        /// These types mirror the JSON of the getUpdates reply, and their snake_case property names
        /// match its fields so Json.NET maps them without attributes.
        /// </summary>
        private class From
        {
            public long id { get; set; }
            public bool is_bot { get; set; }
            public string first_name { get; set; }
            public string last_name { get; set; }
            public string language_code { get; set; }
        }

        private class Chat
        {
            // A supergroup's id, e.g. -1001234567890, does not fit in 32 bits.
            public long id { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public bool all_members_are_administrators { get; set; }
        }

        private class Message
        {
            public int message_id { get; set; }
            public From from { get; set; }
            public Chat chat { get; set; }
            public int date { get; set; }
            public bool group_chat_created { get; set; }
        }

        private class Result
        {
            public int update_id { get; set; }
            public Message message { get; set; }
        }

        private class RootObject
        {
            public bool ok { get; set; }
            public List<Result> result { get; set; }
        }
        #endregion
    }
}
