// Stand-in for UnityEngine.Store (Unity Channel / Xiaomi store login): the service starts, and the login refuses off-device.
namespace UnityEngine.Store
{
    public class AppInfo
    {
        public string appId;
        public string appKey;
        public string clientId;
        public string clientKey;
        public bool debug;
    }

    public class UserInfo
    {
        public string channel;
        public string userId;
    }

    public interface ILoginListener
    {
        void OnInitialized();
        void OnInitializeFailed(string message);
        void OnLogin(UserInfo userInfo);
        void OnLoginFailed(string message);
    }

    public static class StoreService
    {
        public static void Initialize(AppInfo appInfo, ILoginListener listener)
        {
            listener.OnInitialized();
        }

        public static void Login(ILoginListener listener)
        {
            listener.OnLoginFailed("No store account on this device");
        }
    }
}
