// Stand-in for the bririlin framework's mesh depth control: nothing is drawn, so depths are ignored.
namespace bririlin.unity.graphics {
	public class MeshManager {
		public void SetDepth(int depth) { }
		public void SetDepthFront() { }
	}
}
