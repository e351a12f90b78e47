namespace DrateTix.Core.Utils
{
    // Connectivity Management
    #region Using
    using Xamarin.Essentials;
    #endregion

    public static class ConnectivityTest
    {
        /// <summary>
        /// Test the connection.
        /// </summary>
        /// <returns>True if internet access is available</returns>
        public static bool CheckConnection()
        {
            // Only full Internet access counts; Local, ConstrainedInternet or None all return
            // false.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                return true;
            }

            return false;
        }
    }
}
