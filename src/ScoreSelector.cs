using UnityEngine;

/// <summary>
/// One character of the high-score name. Its up and down buttons step it through characters, and
/// it shows its character in textMesh. IngameMenu slides it by scrollOffset, in screen pixels from
/// where it was placed.
/// </summary>
public class ScoreSelector : MonoBehaviour {
	public string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 ";
	public ButtonBehaviour upButton;
	public ButtonBehaviour downButton;
	public TextMesh textMesh;

	public Vector2 scrollOffset = Vector2.zero;

	protected int index = 0;
	protected Vector3 screenPosition;
	protected Camera guiCamera;

	public string text {
		get { return characters[index].ToString(); }
	}

	protected virtual void Start () {
		GameObject guiCameraGameObject = GameObject.FindGameObjectWithTag("GUI Camera");
		guiCamera = guiCameraGameObject ? guiCameraGameObject.camera : Camera.main;
		screenPosition = guiCamera.WorldToScreenPoint(transform.position);

		upButton.RegisterActivateCallback(delegate { Step(1); });
		downButton.RegisterActivateCallback(delegate { Step(-1); });
		Step(0);
		// Hidden until IngameMenu asks for a name.
		SetVisible(false);
	}

	protected virtual void Update () {
		transform.position = guiCamera.ScreenToWorldPoint(screenPosition + (Vector3)scrollOffset);
	}

	/// <summary>
	/// Steps through the characters, wrapping at both ends.
	/// </summary>
	protected void Step(int step) {
		index = (index + step + characters.Length) % characters.Length;
		textMesh.text = text;
	}

	public void SetVisible(bool visible) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = visible;
		}
		upButton.SetVisible(visible);
		downButton.SetVisible(visible);
	}
}
