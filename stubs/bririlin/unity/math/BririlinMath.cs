// Replacement of the bririlin framework's BririlinMath: 2D hit tests and triangle geometry.
using System;

namespace bririlin.unity.math
{
	public static class BririlinMath
	{
		// 点 (px,py) が矩形 (x,y,w,h) の中か
		public static bool CheckHitPointRect(float px, float py, float x, float y, float w, float h) {
			return x <= px && px < x + w && y <= py && py < y + h;
		}

		// 2 つの矩形 (x,y,w,h) が重なるか
		public static bool CheckHitRect(int x1, int y1, int w1, int h1, int x2, int y2, int w2, int h2) {
			return x1 < x2 + w2 && x2 < x1 + w1 && y1 < y2 + h2 && y2 < y1 + h1;
		}

		// B を始点とするベクトル BA と BC の内積
		public static int DotProduct(int ax, int ay, int bx, int by, int cx, int cy) {
			return (ax - bx) * (cx - bx) + (ay - by) * (cy - by);
		}

		// 点 P が直線 (x1,y1)-(x2,y2) のどちら側か (1, -1, 線上 0)
		public static int GetLineSide(int px, int py, int x1, int y1, int x2, int y2) {
			return Math.Sign((long)(x2 - x1) * (py - y1) - (long)(y2 - y1) * (px - x1));
		}

		private static float[] Result(float[] result, float x, float y, float r) {
			if (result == null) result = new float[3];
			result[0] = x;
			result[1] = y;
			result[2] = r;
			return result;
		}

		// 内接円 {中心x, 中心y, 半径}
		public static float[] GetInscribedCircle(float ax, float ay, float bx, float by, float cx, float cy, float[] result) {
			float a = Dist(bx, by, cx, cy), b = Dist(ax, ay, cx, cy), c = Dist(ax, ay, bx, by), s = a + b + c;
			return Result(result, (a * ax + b * bx + c * cx) / s, (a * ay + b * by + c * cy) / s, Area2(ax, ay, bx, by, cx, cy) / s);
		}

		// 外接円 {中心x, 中心y, 半径}
		public static float[] GetCircumscribedCircle(float ax, float ay, float bx, float by, float cx, float cy, float[] result) {
			float d = 2 * ((bx - ax) * (cy - ay) - (by - ay) * (cx - ax));
			float b2 = (bx - ax) * (bx - ax) + (by - ay) * (by - ay), c2 = (cx - ax) * (cx - ax) + (cy - ay) * (cy - ay);
			float ux = ((cy - ay) * b2 - (by - ay) * c2) / d, uy = ((bx - ax) * c2 - (cx - ax) * b2) / d;
			return Result(result, ax + ux, ay + uy, (float)Math.Sqrt(ux * ux + uy * uy));
		}

		// 傍接円 {中心x, 中心y, 半径}: side 0/1/2 = 頂点 A/B/C の向かいの辺に接する円
		public static float[] GetEscribedCircle(float ax, float ay, float bx, float by, float cx, float cy, int side, float[] result) {
			float a = Dist(bx, by, cx, cy), b = Dist(ax, ay, cx, cy), c = Dist(ax, ay, bx, by);
			float wa = side == 0 ? -a : a, wb = side == 1 ? -b : b, wc = side == 2 ? -c : c, s = wa + wb + wc;
			return Result(result, (wa * ax + wb * bx + wc * cx) / s, (wa * ay + wb * by + wc * cy) / s, Area2(ax, ay, bx, by, cx, cy) / s);
		}

		private static float Dist(float x1, float y1, float x2, float y2) {
			return (float)Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
		}

		// 三角形の面積の 2 倍
		private static float Area2(float ax, float ay, float bx, float by, float cx, float cy) {
			return Math.Abs((bx - ax) * (cy - ay) - (by - ay) * (cx - ax));
		}
	}
}
