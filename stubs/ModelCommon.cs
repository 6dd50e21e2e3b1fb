// Stand-in for the client model's common helpers (the host program's library, not served by any
// registry). Only the members that src/ uses are here.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Emby.Client.Model.Services;
using Microsoft.Extensions.Logging;

namespace Emby.Client.Model.Common
{
    public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs e);

    public interface IJsonSerializer
    {
        string SerializeToString(object obj);

        T DeserializeFromString<T>(string text);
    }

    public static class Extensions
    {
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public static long AsLong(this string value)
        {
            return long.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The lower 64 bits of the guid, its last 16 hex digits, as a long.
        /// </summary>
        public static long LowerGuidPartAsLong(this string guid)
        {
            return long.Parse(Guid.Parse(guid).ToString("N").Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Lets the task run on without the caller, logging its exception if it fails.
        /// </summary>
        public static void FireAndForget(this Task task, ILogger logger)
        {
            task.ContinueWith(t => logger.LogError(t.Exception, "Background task failed"), TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    /// <summary>
    /// Base of the classes that work from the service root.
    /// </summary>
    public abstract class CommonBase
    {
        protected CommonBase(IServiceRoot serviceRoot)
        {
            ServiceRoot = serviceRoot;
        }

        public IServiceRoot ServiceRoot { get; }

        public ILogger GetLogger()
        {
            return ServiceRoot.Logger;
        }

        public void DebugLog(string message)
        {
            GetLogger().LogDebug(message);
        }
    }
}
