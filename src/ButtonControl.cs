using UnityEngine;

public class ButtonControl : MonoBehaviour {

	public GameObject mainCamera;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	    
		// Application.Quit has no effect inside the editor.
		if (Input.GetKeyDown(KeyCode.Escape)) // 按esc退出
			Application.Quit();

		// Move the camera on iPhone

		if( Input.touchCount > 0 )
		{			
			if( Input.GetTouch(0).phase == TouchPhase.Moved )
			{
				// Get movement of the finger since last frame
				Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;

				Debug.Log(Input.touchCount);
				// Move object across XY plane
				mainCamera.transform.localPosition += new Vector3(touchDeltaPosition.x, 0f, 0f);
			}
		}
	}

	/// <summary>
	/// This reloads the current scene by name, which resets all level state.
	/// </summary>
	public void RestartLevel () {
		Application.LoadLevel(Application.loadedLevelName);
	}

	// For the share button.
	public void ShareText () {
		new Quadris3D.Share().ShareText();
	}
}
