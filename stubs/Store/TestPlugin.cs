// Stand-in for the iOS test native plug-in's C# face (TestPlugin): computes from its arguments and sends
// UnityCallback's message to the named object, as the native side's UnitySendMessage would.
using UnityEngine;

public static class TestPlugin
{
    public static string HelloWorldString()
    {
        return "Hello World";
    }

    public static int Pow2(int value)
    {
        return value * value;
    }

    public static string CombineStrings(string first, string second)
    {
        return first + " " + second;
    }

    public static void UnityCallback(string path, string method)
    {
        GameObject target = GameObject.Find(path);
        if (target != null)
        {
            target.SendMessage(method);
        }
    }
}
