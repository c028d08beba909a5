using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The state of one round: the model's cells and each player's input.
/// </summary>
public class Drawing {
	public enum LaserType {None, Single, Double}
	public enum GamePlay {Normal, Multiplayer, MultiplayerTuto}

	public int width, height;
	/// <summary>
	/// The model's cells, row by row from the top left (index y * width + x).
	/// </summary>
	public List<Cubi> original;
	/// <summary>
	/// One grid a player; each cell's baseColor is the colour it must take, the model's mirror.
	/// </summary>
	public List<List<Cubi>> input;
	/// <summary>
	/// How many of the model's cells are shown; rises as a round starts.
	/// </summary>
	public float revealed;
	public float[] bombTime;
	public float laserProg, laserTime;
	public float onInterQuake, onInterQuakeMax = 1.5f, quakeWait;

	/// <summary>
	/// A seeded fill, so the same seed gives the same model each time.
	/// </summary>
	public Drawing(Round _round, int _seed, int _players) {
		width = _round.tWidth;
		height = _round.tHeight;
		System.Random rnd = new System.Random(_seed);
		original = new List<Cubi>();
		bool any = false;
		for (int i = 0; i < width * height; i++) {
			int c = rnd.Next(2) == 0 ? 0 : 1 + rnd.Next(_round.colors);
			any |= c > 0;
			original.Add(new Cubi(i % width, i / width, c));
		}
		if(!any) original[rnd.Next(original.Count)].rstate = 1;

		List<int> empty = new List<int>(), full = new List<int>();
		for (int i = 0; i < original.Count; i++) {
			int target = original[Mirror(i, _round.pattern.horizontal)].rstate;
			(target == 0 ? empty : full).Add(i);
		}
		int[] skulls = Pick(rnd, empty, _round.skulls);
		int[] bombs = Pick(rnd, full, _round.bombs);
		bombTime = new float[bombs.Length];
		input = new List<List<Cubi>>();
		for (int p = 0; p < _players; p++) {
			List<Cubi> grid = new List<Cubi>();
			for (int i = 0; i < original.Count; i++) {
				Cubi c = new Cubi(i % width, i / width, 0);
				c.baseColor = original[Mirror(i, _round.pattern.horizontal)].rstate;
				c.skull = System.Array.IndexOf(skulls, i) >= 0;
				c.number = System.Array.IndexOf(bombs, i);
				c.bomb = c.number >= 0;
				grid.Add(c);
			}
			input.Add(grid);
		}
		for (int i = 0; i < bombTime.Length; i++) bombTime[i] = _round.bombTime;
		quakeWait = 3f;
	}

	int Mirror(int _i, bool _horizontal) {
		int x = _i % width, y = _i / width;
		return _horizontal ? (height - 1 - y) * width + x : y * width + width - 1 - x;
	}

	static int[] Pick(System.Random _rnd, List<int> _from, int _count) {
		int[] th = new int[Mathf.Min(_count, _from.Count)];
		for (int i = 0; i < th.Length; i++) {
			int j = _rnd.Next(_from.Count);
			th[i] = _from[j];
			_from.RemoveAt(j);
		}
		return th;
	}

	public bool Solved(int _player) {
		foreach (Cubi c in input[_player]) {
			if(c.rstate != c.baseColor) return false;
		}
		return true;
	}
}
