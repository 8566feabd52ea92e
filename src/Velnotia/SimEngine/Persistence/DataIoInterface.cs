namespace Velnotia.SimEngine.Persistence
{
    /// <summary>
    /// Key/value store that DataHandler reads and writes through.
    /// </summary>
    public interface DataIoInterface
    {
        int GetInt(string key);
        void SetInt(string key, int val);
        float GetFloat(string key);
        void SetFloat(string key, float val);
        bool GetBool(string key);
        void SetBool(string key, bool val);
    }
}
