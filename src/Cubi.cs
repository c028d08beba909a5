/*
 * Holds one grid cell's state; the constructor puts its third argument in rstate and leaves
 * baseColor at zero.
 */
using UnityEngine;

public class Cubi {

	public int rstate;
	public int x, y;
	public int baseColor;
	public float param;
	public bool destroyed = false;
	public bool skull;
	public bool bomb;
	public int number;
	public bool hasNumber;

	public Cubi (int _x, int _y, int _col) {
		x = _x;
		y = _y;
		rstate = _col;
	}
}
