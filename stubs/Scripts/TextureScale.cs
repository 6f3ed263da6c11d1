// Small replacement of an outside helper script: resizes a texture's pixels with bilinear filtering.
using UnityEngine;

public class TextureScale : MonoBehaviour
{
	public bool isFinished = true;

	public void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		isFinished = false;
		Color[] source = tex.GetPixels();
		int w = tex.width, h = tex.height;
		Color[] result = new Color[newWidth * newHeight];
		float ratioX = newWidth > 1 ? (w - 1f) / (newWidth - 1f) : 0, ratioY = newHeight > 1 ? (h - 1f) / (newHeight - 1f) : 0;
		for (int y = 0; y < newHeight; y++)
		{
			float fy = y * ratioY;
			int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, h - 1);
			for (int x = 0; x < newWidth; x++)
			{
				float fx = x * ratioX;
				int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, w - 1);
				Color top = Color.Lerp(source[y0 * w + x0], source[y0 * w + x1], fx - x0);
				Color bottom = Color.Lerp(source[y1 * w + x0], source[y1 * w + x1], fx - x0);
				result[y * newWidth + x] = Color.Lerp(top, bottom, fy - y0);
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(result);
		tex.Apply();
		isFinished = true;
	}
}
