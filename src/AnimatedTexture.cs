/*
 * Plays a sprite-sheet animation on this object's material by sliding the texture offset across a
 * grid of framesX by framesY cells, each frameSize in UV units. Start fixes the cell scale,
 * applying any flips, and shows the first cell. Update then advances the frame by elapsed time and
 * recomputes the offset, but only while the renderer is enabled. SetUFlipped and SetVFlipped
 * change the sign of the scale, which takes effect on the next Update.
 */
using UnityEngine;

public class AnimatedTexture : MonoBehaviour {

	public float frameTime = 0.1f;
	public Vector2 frameSize;
	private Vector2 size;

	private Vector2 originalSize;

	public int framesX = 1;
	public int framesY = 1;
	public bool flipX;
	public bool flipY;
	
	public bool oneShot;
	
	private float currentTime;
	private int currentFrame;

	private int totalFrames = 1;

	public Color color = new Color(0.5f, 0.5f, 0.5f, 1);

	// Use this for initialization
	void Start () {

		originalSize = frameSize;
		size = originalSize;
		if (flipX) {
			size.x = -originalSize.x;
		}
		if (flipY) {
			size.y = -originalSize.y;
		}
		totalFrames = framesX * framesY;
		renderer.material.color = color;
		int frameX = 0;
		int frameY = 0;
		// Rows count down from the top of the texture: with frameSize (0.25, 0.5), row 0 gets
		// offset y = 1 - 0.5 = 0.5 and row 1 gets 0.
		Vector2 offset = new Vector2(frameX * size.x, 1f - size.y - frameY * size.y);
		renderer.material.mainTextureOffset = offset;
		renderer.material.mainTextureScale = size;
	}

	public void Reset() {
		currentFrame = 0;
		currentTime = 0;
	}
	
	void Update () {
		if (renderer.enabled) {
			currentTime += Time.deltaTime;
			
			// Several frames can pass in one long step: with frameTime 0.1 and 0.25 s elapsed, two
			// frames advance and 0.05 s carries over.
			while (currentTime > frameTime) {
				currentFrame ++;
				currentTime -= frameTime;
				
				if (currentFrame >= totalFrames) {
					if (oneShot) {
						currentFrame = totalFrames - 1;
					} else {
						// Frames advance one per pass, so subtracting totalFrames always lands on
						// 0.
						currentFrame -= totalFrames;
					}
				}
			}
			
			// With framesX 4, frame 6 is column 2 of row 1.
			int frameX = currentFrame % framesX;
			int frameY = currentFrame / framesX;
			
			
			Vector2 offset = new Vector2(frameX * size.x, 1f - size.y - frameY * size.y);
			renderer.material.mainTextureOffset = offset;
			renderer.material.mainTextureScale = size;
		}
	}

	public void SetUFlipped(bool flipped) {
		if (flipped) {
			size.x = -originalSize.x;
		}
		else {
			size.x = originalSize.x;
		}
	}

	public void SetVFlipped(bool flipped) {
		if (flipped) {
			size.y = -originalSize.y;
		}
		else {
			size.y = originalSize.y;
		}
	}
}
