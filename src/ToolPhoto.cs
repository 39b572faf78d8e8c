using UnityEngine;

/// <summary>
/// Tool selected by the photo button. It holds the button's sounds and takes the photo: touches on
/// the character do nothing.
/// </summary>
public class ToolPhoto : Tool
{
	public SAEffect touchInSound;
	public SAEffect touchOutSound;
	public SAEffect takePhotoSound;
	public SAEffect printPolaroidSound;
	public SAEffect polaroidBigAppearSound;
	public SAEffect polaroidBigRemoveSound;

	/// <summary>
	/// The last photo taken; the same texture is reused while the camera's size stays the same.
	/// </summary>
	public Texture2D Screenshot { get; private set; }

	public override void Action(ToolAction action)
	{
	}

	/// <summary>
	/// Renders the camera into Screenshot and stamps the watermark on its bottom-right corner.
	/// </summary>
	public void CapturePhoto(Camera camera, Texture2D watermark)
	{
		int width = camera.pixelWidth;
		int height = camera.pixelHeight;

		if (Screenshot == null || Screenshot.width != width || Screenshot.height != height) {
			Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		}

		RenderTexture renderTexture = RenderTexture.GetTemporary(width, height, 24);
		RenderTexture previousActive = RenderTexture.active;
		camera.targetTexture = renderTexture;
		camera.Render();
		RenderTexture.active = renderTexture;
		Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		camera.targetTexture = null;
		RenderTexture.active = previousActive;
		RenderTexture.ReleaseTemporary(renderTexture);

		if (watermark != null) {
			StampWatermark(watermark);
		}
		Screenshot.Apply();
	}

	/// <summary>
	/// Blends the watermark over the photo by the watermark's alpha; a watermark larger than the
	/// photo is cut at the photo's edges.
	/// </summary>
	private void StampWatermark(Texture2D watermark)
	{
		Color32[] photoPixels = Screenshot.GetPixels32();
		Color32[] watermarkPixels = watermark.GetPixels32();
		int photoWidth = Screenshot.width;
		int offsetX = photoWidth - watermark.width;

		for (int y = 0; y < watermark.height && y < Screenshot.height; y++) {
			for (int x = 0; x < watermark.width; x++) {
				int photoX = offsetX + x;
				if (photoX < 0) {
					continue;
				}
				Color32 mark = watermarkPixels[y * watermark.width + x];
				int index = y * photoWidth + photoX;
				Color32 blended = Color32.Lerp(photoPixels[index], mark, mark.a / 255f);
				blended.a = 255;
				photoPixels[index] = blended;
			}
		}
		Screenshot.SetPixels32(photoPixels);
	}
}
