/*
 * Computes the same Catmull-Rom segment for Vector2 points: Init turns four points into
 * coefficients, and Solve(t) gives p1 at t=0 and p2 at t=1.
 */
using UnityEngine;

public class CatmullRom2D {
	private Vector2 A = Vector2.zero;
	private Vector2 B = Vector2.zero;
	private Vector2 C = Vector2.zero;
	private Vector2 D = Vector2.zero;
	
	public CatmullRom2D() {
	}

	public CatmullRom2D(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3) {
		Init(p0, p1, p2, p3);
	}

	public void Init(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3) {
		A = 2.0f * p1;
		B = -1.0f * p0 + p2;
		C = 2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3;
		D = -1.0f * p0 + 3 * p1 - 3 * p2 + p3;
	}

	public Vector2 Solve(float t) {
		return 0.5f * (A + t * (B + t * (C + t * D)));
	}
}
