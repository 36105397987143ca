/*
 * Creates message windows from the NGUIWindow prefab and reveals each one after a delay.
 * ShowMessage builds the window hidden, with alpha 0 and placed far below the view. Update then
 * counts for about 0.71 s before making it opaque and centring it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragWindowManager : MonoBehaviour
{
    private GameObject _window;
    private DragWindow _dragScriptInstantiate;
    private float _createdtime;    
    public GameObject NGUIParent;
    public GameObject NGUIWindow;
    public Camera NGUI2DCamera;

    public void ShowMessage(string title, string message, Dictionary<string, string> events)
    {
        _createdtime = 0;
        // Created far off screen and inactive, so nothing flashes while its labels, events and
        // parent are set.
        _window = (GameObject)Instantiate(NGUIWindow, new Vector3(-10000f, -10000f, 0f), Quaternion.identity);
        _window.SetActive(false);
        _dragScriptInstantiate = _window.GetComponent<DragWindow>();
        _dragScriptInstantiate.MessageReciever = gameObject;
        _dragScriptInstantiate.Events = events;        
        _dragScriptInstantiate.NGUIWindowAutoYaw.uiCamera = NGUI2DCamera;
        _dragScriptInstantiate.NGUIPanel.alpha = 0f;
        _dragScriptInstantiate.NGUILabelMessage.text = message;
        _dragScriptInstantiate.NGUILabelTitle.text = title;
        _window.transform.parent = NGUIParent.transform;

        _window.transform.localScale = new Vector3(1, 1, 1);        

        _window.transform.localPosition = new Vector3(0, -10000f, -1f);
        _window.SetActive(true);
    }

	// Use this for initialization
	void Start () 
    {        
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (_window != null && _createdtime <= 1f && _window != null)
        {
            // Grows by 1.4 per second, reaching 1 after about 0.71 s. Clearing _window then stops
            // further updates.
            _createdtime += Time.deltaTime * 1.4f;
            if (_createdtime >= 1f)
            {
                _dragScriptInstantiate.NGUIPanel.alpha = 1f;
                _window.transform.localPosition = Vector3.zero;
                _window = null;
            }
        }
    }
}
