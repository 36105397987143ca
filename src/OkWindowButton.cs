using UnityEngine;

public class OkWindowButton : MonoBehaviour {
	
	public DragWindow WindowScript;
	
	private DragWindow _dragWindow;
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () {
	
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {
	
	}
	
	/// <summary>
	/// Invoked by name through a click message; keep this name.
	/// </summary>
	void OnClick()
	{
        WindowScript.Close("ok");
	}
}
