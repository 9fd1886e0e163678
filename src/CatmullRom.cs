/*
 * Evaluates a uniform Catmull-Rom segment: Init folds the four control points into polynomial
 * coefficients, and Solve(t) evaluates them by Horner's rule, giving p1 at t=0 and p2 at t=1.
 */
using UnityEngine;

public class CatmullRom {
	private Vector3 A = Vector3.zero;
	private Vector3 B = Vector3.zero;
	private Vector3 C = Vector3.zero;
	private Vector3 D = Vector3.zero;
	
	public CatmullRom() {
	}

	public CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
		Init(p0, p1, p2, p3);
	}

	public void Init(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
		A = 2.0f * p1;
		B = -1.0f * p0 + p2;
		C = 2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3;
		D = -1.0f * p0 + 3 * p1 - 3 * p2 + p3;
	}

	public Vector3 Solve(float t) {
		return 0.5f * (A + t * (B + t * (C + t * D)));
	}
}
