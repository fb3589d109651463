// Replacement of Unity's UnityEngine.Color: the pixel type of Image.GetPixels/SetPixels (pixels are blank here, so
// no component is read).
namespace UnityEngine
{
	public struct Color
	{
	}
}
