// Stand-in for Unity's WWW (UnityEngine): no network here; a local file path or file:// URL loads its bytes
// into a Texture2D, anything else completes at once with a blank texture; so there is never an error, and
// Dispose has nothing to release.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW
    {
        public WWW(string url)
        {
            texture = new Texture2D { name = url };
            try
            {
                var path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                if (File.Exists(path))
                    texture.bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                Debug.LogWarning("WWW " + url + ": " + e.Message);
            }
        }

        public bool isDone => true;
        public Texture2D texture { get; }
        public string error => null;

        public void Dispose()
        {
        }
    }
}
