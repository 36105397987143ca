// Stand-in for Unity's assets Texture, Texture2D, Shader and AudioClip (UnityEngine): named things, nothing drawn or heard.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        internal byte[] bytes;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class AudioClip : Object
    {
    }
}
