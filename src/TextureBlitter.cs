/*
 * Pixel-copy helpers for Texture2D. One is a nearest-neighbour resize that fills the whole
 * destination from a source pixel array. The other is a blit that clips a source rectangle to the
 * destination bounds and copies it in, with optional alpha blending over the existing pixels. Each
 * method edits the destination in place, applies it and returns it, and the Texture2D overloads
 * just read the source's pixels and size.
 */
using UnityEngine;

public class TextureBlitter {

	public static Texture2D PointResize(Texture2D destination, Texture2D source) {
		return PointResize(destination, source.GetPixels32(), source.width, source.height);
	}

	//stupid hacky disgusting texture2d resizer that doesn't work with pngs on mobile.
	//but it's better than nothing, right?
	public static Texture2D PointResize(Texture2D destination, Color32[] sourcePixels, int sourceWidth, int sourceHeight) {
		Color32[] pixels = destination.GetPixels32();
		
		// Each destination pixel reads the source pixel at floor(position × ratio). Shrinking from
		// 4 wide to 2 wide gives ratio 2, so destination x 0 and 1 read source x 0 and 2.
		float xRatio = (float)sourceWidth / (float)destination.width;
		float yRatio = (float)sourceHeight / (float)destination.height;
		
		for (int y = 0; y < destination.height; ++y) {
			int sourceY = Mathf.FloorToInt(y * yRatio);
			for (int x = 0; x < destination.width; ++x) {
				int sourceX = Mathf.FloorToInt(x * xRatio);
				pixels[x + (y * destination.width)] = sourcePixels[sourceX + (sourceY * sourceWidth)];
			}
		}
		
		destination.SetPixels32(pixels);
		destination.Apply();
		
		return destination;
	}

	public static Texture2D Blit(Texture2D destination, Texture2D source, int destinationX, int destinationY, bool useAlpha = true) {
		return Blit(destination, source.GetPixels32(), source.width, source.height, destinationX, destinationY, useAlpha);
	}

	public static Texture2D Blit(Texture2D destination, Color32[] sourcePixels, int sourceWidth, int sourceHeight, int destinationX, int destinationY, bool useAlpha = true) {
		int sourceStartX = 0;
		int sourceStartY = 0;
		int sourceEndX = sourceWidth;
		int sourceEndY = sourceHeight;
		
		// A negative offset skips that many leading source columns or rows, and any overhang past
		// the far edge is cut from the end. For example, a source 10 wide at destinationX -3 on a
		// 20-wide texture copies columns 3 to 10, and at destinationX 15 it copies columns 0 to 5.
		sourceStartX = (destinationX >= 0 ? sourceStartX : -destinationX);
		sourceEndX = (destinationX + sourceEndX <= destination.width ? sourceEndX : sourceEndX - ((destinationX + sourceEndX) - destination.width));
		sourceStartY = (destinationY >= 0 ? sourceStartY : -destinationY);
		sourceEndY =  (destinationY + sourceEndY <= destination.height ? sourceEndY : sourceEndY - ((destinationY + sourceEndY) - destination.height));
		
		// The offset is clamped after clipping; the loops below subtract the clipped start x/y
		// when indexing the destination.
		destinationX = (destinationX >= 0 ? destinationX : 0);
		destinationY = (destinationY >= 0 ? destinationY : 0);
		
		// Returns early, leaving the texture unchanged, when the source lies wholly off the
		// texture or the clipped region is larger than the texture.
		if (sourceStartX >= sourceWidth || sourceStartY >= sourceHeight || sourceEndX - sourceStartX > destination.width || sourceEndY - sourceStartY > destination.height || sourceEndX < 0 || sourceEndY < 0)
			return destination;
		
		int sourceBlitWidth = (sourceEndX - sourceStartX);
		int sourceBlitHeight = (sourceEndY - sourceStartY);
		
		Color32[] newPixels = new Color32[sourceBlitWidth * sourceBlitHeight];
		
		if (useAlpha) {
			Color32[] originalPixels = destination.GetPixels32();
			
			for (int y = sourceStartY; y < sourceEndY; ++y) {
				for (int x = sourceStartX; x < sourceEndX; ++x) {
					int sourceIndex = y * sourceWidth + x;
                    int newIndex = (y - sourceStartY) * sourceBlitWidth + (x - sourceStartX);
                    int destinationIndex = (destinationY + y - sourceStartY) * destination.width + (destinationX + x - sourceStartX);
					
					// Blends the source over the destination by source alpha and writes an opaque
					// result. Alpha 128 with red 200 over red 0 gives (int)(200 × 0.502) = 100.
					float alpha = sourcePixels[sourceIndex].a / 255.0f;
					int newR = (int)((sourcePixels[sourceIndex].r * alpha) + (originalPixels[destinationIndex].r * (1.0f - alpha)));
					int newG = (int)((sourcePixels[sourceIndex].g * alpha) + (originalPixels[destinationIndex].g * (1.0f - alpha)));
					int newB = (int)((sourcePixels[sourceIndex].b * alpha) + (originalPixels[destinationIndex].b * (1.0f - alpha)));
					
					Color32 blendedPixel = new Color32((byte)(Mathf.Clamp(newR, 0, 255)), (byte)(Mathf.Clamp(newG, 0, 255)), (byte)(Mathf.Clamp(newB, 0, 255)), 255);
					
					newPixels[newIndex] = blendedPixel;
				}
			}
		} else {
			for (int y = sourceStartY; y < sourceEndY; ++y) {
				for (int x = sourceStartX; x < sourceEndX; ++x) {
					int sourceIndex = y * sourceWidth + x;
					int newIndex = (y - sourceStartY) * sourceBlitWidth + (x - sourceStartX);
					
					newPixels[newIndex] = sourcePixels[sourceIndex];
				}
			}
		}
		
		// Only the clipped rectangle at the clamped offset is written, so pixels outside it keep
		// their values.
		destination.SetPixels32(destinationX, destinationY, sourceBlitWidth, sourceBlitHeight, newPixels);
		destination.Apply();
		
		return destination;
	}

}
