// Stand-in for Steamworks.NET's Callback<T> (broadcast results) and CallResult<T> (the answer to
// one API call); both are delivered by SteamAPI.RunCallbacks.
namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        /// <summary>
        /// Steamworks.NET's Callback can Unregister; this one cannot, and its listener stays until
        /// SteamAPI.Shutdown.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func)
        {
            SteamAPI.Listeners.Add((call, data) =>
            {
                if (call == 0 && data is T)
                    func((T)data);
            });
            return new Callback<T>();
        }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private SteamAPICall_t m_Call;

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            CallResult<T> result = new CallResult<T>();
            SteamAPI.Listeners.Add((call, data) =>
            {
                if (call != 0 && call == result.m_Call.m_SteamAPICall && data is T)
                {
                    result.m_Call = new SteamAPICall_t();
                    func((T)data, false);
                }
            });
            return result;
        }

        public void Set(SteamAPICall_t hAPICall)
        {
            m_Call = hAPICall;
        }
    }
}
