/*
 * Provides a base for PBX managers that sends log messages to a delegate supplied by the caller,
 * plus a thread-safe table that maps invoke IDs to device and reference IDs. Subclasses implement
 * starting, stopping and user counting, and can read settings from the application configuration.
 * The logging helpers do nothing until LoggerMethod is set. Every log call passes state, name and
 * content in that order, and LogType values are passed as their names.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Xml.Linq;
using System.Net.Sockets;
namespace PBXBase
{
    public abstract class PBXManager
    {
        /// <summary>
        /// Takes state, name and content in that order; while it is null, every logging helper
        /// drops its message.
        /// </summary>
        private Action<string, string, string> _loggerMethod;
        private byte[] receiveHeaderByte = new byte[4];

        public Action<string, string, string> LoggerMethod
        {
            get
            {
                return _loggerMethod;
            }
            set
            {
                _loggerMethod = value;
            }
        }

        public abstract int GetUserCount();

        public abstract void StartManager();
        public abstract void StopManager();
        protected string GetAppSetting(string appSettingName)
        {
            // Returns null when the key is missing from appSettings.
            return ConfigurationManager.AppSettings[appSettingName];
        }

        protected void WriteLog(string state, string name,string content)
        {
            if (LoggerMethod != null)
            {
                LoggerMethod(state, name, content);
            }
        }

        protected void WriteLog(LogType state, string name, string content)
        {
            if (LoggerMethod != null)
            {
                LoggerMethod(state.ToString(), name, content);
            }
        }

        protected void WriteError(string name, string content)
        {
            if (LoggerMethod != null)
            {
                LoggerMethod("Error", name, content); 
            }
        }
        /// <summary>
        /// The element's local name, without its namespace, becomes the log name: a Response for an
        /// element named MakeCall logs as ("Response", "MakeCall", returnValue).
        /// </summary>
        protected void WriteCompleteLog(LogType state, string returnValue, XElement element)
        {
            WriteLog(state.ToString(), element.Name.LocalName, returnValue);
        }

    }

    public class ResponseState
    {
        private ConcurrentDictionary<String, ResponseInfo> _items;
        public ConcurrentDictionary<String, ResponseInfo> Items
        {
            get
            {
                return _items;
            }
        }
        public ResponseState()
        {
            _items = new ConcurrentDictionary<string, ResponseInfo>();
        }
        /// <summary>
        /// Returns false and keeps the existing entry when invokeId is already present.
        /// </summary>
        public bool Add(string invokeId, ResponseInfo info)
        {
            return _items.TryAdd(invokeId, info);
        }

        public bool Remove(string invokeId, ResponseInfo info)
        {
            ResponseInfo temp = null;
            // Only invokeId decides what is removed; the result is false when that key was not
            // present.
            return _items.TryRemove(invokeId, out temp);
        }
        public ResponseInfo Search(string invokeId)
        {
            try
            {
                // A missing key throws KeyNotFoundException and a null key throws
                // ArgumentNullException; the catch turns both into a null result.
                return _items[invokeId];
            }
            catch
            {
                return null;
            }
        }
    }

    public class ResponseInfo
    {
        public string DeviceID { get; set; }
        public string RefID { get; set; }
    }

    public enum LogType {
        Request,
        Response,
        Event,
        Fault,
        NotImplemented,
        Error,
    }

}
