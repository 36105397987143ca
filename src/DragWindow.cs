/*
 * Message window that fades out and destroys itself after Close. Close can also forward a named
 * message, looked up by the sender string in Events, to MessageReciever.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragWindow : MonoBehaviour
{
    public UIPanel NGUIPanel;
    public UILabel NGUILabelTitle;
    public UILabel NGUILabelMessage;
    public WindowAutoYaw NGUIWindowAutoYaw;
    public Dictionary<string, string> Events;
    public GameObject MessageReciever;

    private bool _close;
    private string _sender;

    void Start()
    {
        _close = false;
        _sender = string.Empty;
    }

    public void Close(string sender)
    {
        _sender = sender;
        _close = true;

        if (Events != null && Events.ContainsKey(_sender))
        {            
            MessageReciever.SendMessage(Events[_sender]);
        }
    }

    void Update()
    {
        if (_close)
        {
           // Alpha drops by 1.2 per second, so a fully opaque window is gone after about 0.83 s.
           NGUIPanel.alpha -= Time.deltaTime * 1.2f;
           if (NGUIPanel.alpha <= 0f)
           {
              _close = false;
              _sender = string.Empty;
              Destroy(gameObject);
           }
        }  
    }
}
