// Replacement for NGUI's UIProgressBar, UISlider, UIScrollBar and EventDelegate (global namespace, as NGUI's):
// whenever value changes, UIProgressBar.current is set to the bar and every onChange delegate runs.
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private float _value = 1f;

    public float value
    {
        get { return _value; }
        set
        {
            value = Math.Clamp(value, 0f, 1f);
            if (_value == value)
                return;
            _value = value;
            var previous = current;
            current = this;
            foreach (var d in onChange.ToArray())
                d.Execute();
            current = previous;
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

// Calls target's method of that name (any visibility) by reflection, with the inspector's parameters where set.
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;
    public object[] parameters;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        var method = target == null ? null : parameters == null ? UnityHost.FindMethod(target.GetType(), methodName, false)
            : target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameters.Length);
        if (method == null)
            Debug.LogWarning("EventDelegate: no method " + methodName + " on " + target);
        else
            UnityHost.Invoke(target, method, parameters);
    }
}
