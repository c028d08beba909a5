/*
 * Draws one level button on a zone map: its number built from digit sprites, its star artwork, the
 * zone tint and its locked or current state. Setup places it from its zone's tables and fixes the
 * global level index. Refresh then redraws it, skipping the digit layout while nothing that layout
 * depends on has changed. Unload detaches it for reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ifcLevel : MonoBehaviour {
	[HideInInspector]
	public List<GameObject> unions;
	public Sprite[] numbers;
	public Transform graphicTransform;
	public GameObject outlineWave;
	public SpriteRenderer backSprite;
	public SpriteRenderer overSprite;
	public Sprite[] overSpriteModels;
	public SpriteRenderer[] textSprites;
	IfcZone ifcZone;

	[HideInInspector]
	public int level = -1;
	[HideInInspector]
	public int levelLocal = -1;

	bool lastUnlocked;
	bool lastActive;
	public bool interactable;
	/// <summary>
	/// Per-digit widths indexed by digit 0 to 9, in the same units as the 20 to 30 shrink range
	/// used in Refresh.
	/// </summary>
	readonly float[] preferredWidths = new float[10] { 16f, 6f, 12f, 11f, 13f, 11f, 13f, 12f, 12f, 13f };

	int lastLevelText = -1;
	int lastLevelStars = -1;

	/// <summary>
	/// Splits a number into its decimal digits, most significant first: 42 gives {4, 2}. Slots with
	/// no digit left, as for 0 or a negative number, get -1, which Refresh draws as no sprite.
	/// </summary>
	static int[] NumToDigits(int _num) {
		int[] result = new int[_num.ToString().Length];
		int rest = _num;
		for (int i = 0; i < result.Length; i++) {
			if(rest > 0) {
				result[result.Length - (i+1)] = rest%10;
				rest = rest/10;
			} else result[result.Length - (i+1)] = -1;
		}
		return (result);
	}

	public void Click () {
		ifcZone.ClickZone(levelLocal, ifcZone.zoneIndex);
	}

	public void Refresh(bool _unlocked, bool _active = false) {
		if (level >= 76) {
			_unlocked = false;
			_active = false;
		}
		Color zoneColor = Interface.instance.contColors[ifcZone.zone.zoneIndex];
		interactable = _unlocked;
		backSprite.color = _unlocked ? Color.white : Interface.instance.disabledColor;
		// Stars come from the saved record only for unlocked buttons that are not the current
		// level; all others show zero. The value must stay within 0 to 3 because it indexes
		// overSpriteModels below.
		int stars = (_unlocked && !_active ? Profile.currentProfile.records[level].stars : 0);
		if(level != lastLevelText || lastLevelStars != stars || lastActive != _active || lastUnlocked != _unlocked) {
			lastLevelText = level;
			int[] digits = NumToDigits(level+1);
			float width = 0f;
			float scaleMul = 1.3f;
			for (int i = 0; i < textSprites.Length; i++) {
				textSprites[i].sprite = (digits.Length > i && digits[i] >= 0 ? numbers[digits[i]] : null);
				textSprites[i].color = _unlocked ? (_active ? Interface.instance.disabledTextCurrent : (stars >= 2 ? Color.white : zoneColor)) : Interface.instance.disabledText;
				width += (digits.Length > i && digits[i] >= 0 ? preferredWidths[digits[i]] * 0.02f : 0f);
			}

			// Long numbers shrink: a raw width sum of 18 for "12" keeps scale 1.3, and 38 for
			// "100" drops it to 1. Starting at minus half the scaled total centres the digits, so
			// "12" spans 0.468 and its digits sit at -0.156 and 0.078.
			scaleMul = Mathf.Lerp(1.3f, 1f, Mathf.InverseLerp(20f, 30f, width * 50f));
			width *= -0.5f * scaleMul;

			for (int i = 0; i < textSprites.Length; i++) {
				float myWidth = (digits.Length > i && digits[i] >= 0 ? preferredWidths[digits[i]] * 0.02f : 0f);
				myWidth *= scaleMul;
				textSprites[i].transform.localPosition = new Vector3(width + myWidth * 0.5f, 0f, 0f);
				textSprites[i].transform.localScale = Vector3.one * scaleMul;
				width += myWidth;
			}
			overSprite.color = zoneColor;
		
		}
		overSprite.sprite = overSpriteModels[stars];
		backSprite.sprite = overSpriteModels[3 - stars];

		if (outlineWave.activeSelf != _active) outlineWave.SetActive(_active);
		
		lastLevelStars = stars;
		lastUnlocked = _unlocked;
		lastActive = _active;
	}

	public void Setup(IfcZone _izone, int _level) {
		ifcZone = _izone;
		level = Zone.ZoneIndex(ifcZone.zone.zoneIndex) + _level;
		levelLocal = _level;
		graphicTransform.localScale = Vector3.one * ifcZone.imSizes[_level];
		transform.localPosition = ifcZone.lPositions[_level];
	}

	public void Unload() {
		level = -1;
		transform.SetParent(transform.parent.parent);
		transform.position = new Vector3(20f, -22f, 0f);
	}
}
