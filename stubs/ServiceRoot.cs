// Stand-in for the host program's service root: a database folder given by the caller, a console
// logger and a JSON serializer that hands on to Newtonsoft.Json.
using Emby.Client.Model.Common;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Emby.Client.Model.Services
{
    public class ServiceRoot : IServiceRoot
    {
        public ServiceRoot(string dataFolder)
        {
            DataFolder = dataFolder;
            Logger = LoggerFactory.Create(builder => builder.AddConsole()).CreateLogger("Client.Db");
        }

        public string DataFolder { get; }

        public ILogger Logger { get; }

        public IJsonSerializer JsonSerializer { get; } = new NewtonsoftJsonSerializer();

        private class NewtonsoftJsonSerializer : IJsonSerializer
        {
            public string SerializeToString(object obj)
            {
                return JsonConvert.SerializeObject(obj);
            }

            public T DeserializeFromString<T>(string text)
            {
                return JsonConvert.DeserializeObject<T>(text);
            }
        }
    }
}
