namespace DrateTix.Core.Helpers
{
    // API clients management
    #region Using
    using System;
    using System.Collections.Concurrent;

    using DrateTix.DataAccess;
    #endregion

    /// <summary>
    /// One client per type, made against the platform url stored when it is first asked for;
    /// ClearClients drops them when the url changes.
    /// </summary>
    public static class Api
    {
        private const string DefaultApiLogin = "<API_LOGIN>";
        private const string DefaultApiPassword = "<API_PASSWORD>";
        // Every list screen takes fewer items than this as the last page
        private const int ItemsCountPerPage = 10;

        private static readonly ConcurrentDictionary<Type, ApiClientBase> _Clients = new ConcurrentDictionary<Type, ApiClientBase>();

        public static T GetClient<T>() where T : ApiClientBase, new()
        {
            return (T)_Clients.GetOrAdd(typeof(T), type => CreateClient<T>());
        }

        public static void ClearClients()
        {
            _Clients.Clear();
        }

        public static void SetDefaultLoginPassword<T>() where T : ApiClientBase, new()
        {
            _Clients[typeof(T)] = CreateClient<T>();
        }

        private static T CreateClient<T>() where T : ApiClientBase, new()
        {
            var client = new T();
            client.Init(Settings.KBPlatformUrl, DefaultApiLogin, DefaultApiPassword, ItemsCountPerPage, Settings.LocalPathCacheDb, null);
            return client;
        }
    }
}
