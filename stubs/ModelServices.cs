// Stand-in for the client model's service root interface (the host program's library, not served
// by any registry). Only what src/ reads is here.
using Emby.Client.Model.Common;
using Microsoft.Extensions.Logging;

namespace Emby.Client.Model.Services
{
    /// <summary>
    /// The services the host program hands to the library.
    /// </summary>
    public interface IServiceRoot
    {
        /// <summary>
        /// Folder that holds the database file.
        /// </summary>
        string DataFolder { get; }

        ILogger Logger { get; }

        IJsonSerializer JsonSerializer { get; }
    }
}
