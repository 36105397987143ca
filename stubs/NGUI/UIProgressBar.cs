// Replacement for NGUI's UIProgressBar, UISlider, UIScrollBar and EventDelegate (global namespace, as NGUI's):
// whenever value changes, UIProgressBar.current is set to the bar and every onChange delegate runs.
using System;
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

// Calls target's method of that name (any visibility) by reflection.
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        var method = target == null ? null : UnityHost.FindMethod(target.GetType(), methodName, false);
        if (method == null)
            Debug.LogWarning("EventDelegate: no method " + methodName + " on " + target);
        else
            UnityHost.Invoke(target, method, null);
    }
}
