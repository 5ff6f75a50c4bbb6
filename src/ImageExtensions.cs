using UnityEngine;
using UnityEngine.UI;

public static class ImageExtensions
{
	public static void SetTransparency (this Image image, float alpha)
	{
		Color c = image.color;
		c.a = alpha;
		image.color = c;
	}
}
