// Stands in for UnityEngine.WWW (legacy web request): real HTTP through UnityWebRequest/HttpClient, yielded as a custom yield instruction.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public bool isDone { get { return request.isDone; } }
        public string error { get { return isDone ? request.error : null; } }
        public byte[] bytes { get { return isDone && request.downloadHandler.data != null ? request.downloadHandler.data : new byte[0]; } }
        public override bool keepWaiting { get { return !isDone; } }

        public void Dispose() { request.Dispose(); }
    }
}
