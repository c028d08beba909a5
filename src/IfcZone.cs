/*
 * Builds and drives the level-select view for one zone: a row of pooled level buttons, the
 * connector sprites between them, an animated title and a stars-left marker. Show runs DoStart
 * once to register the instance and create its Zone, then Load fills buttons and connectors from
 * shared static pools and marks the zone loaded. Refresh, which does nothing until Load has run,
 * recolours everything from the current profile's progress. Hide gives pooled objects back, and
 * Update animates the title while loaded. All instances share the pools, two title texts and two
 * stars-left objects found under the common parent.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class IfcZone : MonoBehaviour {
	public int zoneIndex;
	public Zone zone;	
	public Sprite unionSprite, unionSpriteGlow;
	public float textHideY = 25;
	public Vector3[] lPositions;
	/// <summary>
	/// Counts down from transMaxTime to drive the title's entrance, and is reset on every Load.
	/// </summary>
	float transTime = transMaxTime;
	const float transMaxTime = 3;
	public float textY = 22.5f, textHideX, textX;
	public float[] imSizes;
	/// <summary>
	/// Pool shared by all zones. An entry whose active flag is false is free to reuse.
	/// </summary>
	static List<Union> unionObjects;
	static GameObject levelTemplate;
	static Text ttext1, ttext2;
	static ifcStarsLeft starsleft1, starsleft2;
	static bool ttextSwap, starsleftSwap;
	public Transform starsleftAnchor;
	public bool invertStarsleft;

	public class Union {
		public bool active;
		public int a,b;
		public GameObject go;
		public SpriteRenderer image;
		public Transform rect;
	}

	/// <summary>
	/// Only tested against null, as the marker that DoStart has already set this instance up.
	/// </summary>
	List<GameObject> localLevelObjects;
	public static IfcZone[] zoneInstances;
	ifcLevel[] buttons;
	Text ttext;
	ifcStarsLeft starsLeft;
	bool loaded;
	List<Union> unions;

	static List<ifcLevel> levelObjects = null;

	public void Show () {
		// Without Level.levels the Zone cannot be built, so Show does nothing until that data
		// exists.
		if(buttons == null){
			if(Level.levels != null){
				DoStart();
			}else{
				return;
			}
		}
		if(!loaded)
			Load();
	}

    /// <summary>
    /// Alternates between the two shared title texts, so consecutive Load calls from different
    /// zones get different Text objects.
    /// </summary>
    static Text GetTitleText()
    {
        ttextSwap = !ttextSwap;
        return ttextSwap ? ttext2 : ttext1;
    }

    static ifcStarsLeft GetStarsleft()
    {
        starsleftSwap = !starsleftSwap;
        return starsleftSwap ? starsleft2 : starsleft1;
    }

	public void CheckClick (Vector3 _screenPosition) {
		Vector3 sp = Interface.instance.mainCamera.ScreenToWorldPoint(_screenPosition);
		// Flattens the click onto the buttons' depth so that only the X and Y distance counts.
		sp.z = buttons[0].transform.position.z;
		int selected = -1;
		float dist = float.MaxValue;
		for (int i = 0; i < buttons.Length; i++) {
			if(buttons[i].interactable){
				float d = (sp - buttons[i].transform.position).sqrMagnitude;
				// Picks the nearest interactable button within squared distance 1.5, about 1.22
				// world units. A click farther from every button selects nothing.
				if(d < 1.5f && d < dist){
					dist = d;
					selected = i;
				}
			}
		}
		if(selected >= 0){
			buttons[selected].Click();
		}
	}

	public void Hide () {
		if(loaded){
			ttext.transform.position = new Vector3(-20,-20,ttext.transform.localPosition.z);
			
			for (int i = 0; i < zone.levelCount; i++) {
				buttons[i].Unload();
			}

			// Returns each connector to the pool by clearing active and moving it off-view under
			// the shared parent.
			for (int i = unions.Count - 1; i >= 0; i--) {
                unions[i].active = false;
				unions[i].go.transform.SetParent(transform.parent);
				unions[i].go.transform.position = new Vector3(20, -24, 0);
			}
			unions.Clear();
			loaded = false;
			ttext = null;
		}
	}

	// Use this for initialization
	void Start () {
		if(buttons == null){
			DoStart();
		}
	}

	void Load () {
		// Zones without image sizes never load, so Refresh and Update stay inactive for them.
		if(imSizes == null || imSizes.Length == 0) return;
		CheckInstances();

        ttext = GetTitleText();
		
		ttext.color = Interface.instance.contColors[zoneIndex];
		ttext.text = ConstellationName(zoneIndex);

        starsLeft = GetStarsleft();
		
		// All buttons must exist before DoUnions runs, because DoUnion reads the buttons at both
		// ends.
		for (int i = 0; i < zone.levelCount; i++) {
			DoLevelObject(i);
		}
		
		for (int i = 0; i < zone.levelCount; i++) {
			DoUnions(i);
		}
		
		loaded = true;
		transTime = transMaxTime;
		Refresh();
	}

	void CheckInstances(){
		if(zoneInstances == null){
			// Shared setup runs once. It relies on the parent's first five children being, in
			// order, the level template, two title texts and two stars-left objects. zoneIndex
			// must stay below 12.
			zoneInstances = new IfcZone[12];
			unionObjects = new List<Union>(50);
			levelObjects = new List<ifcLevel>(50);

			levelTemplate = transform.parent.GetChild(0).gameObject;
			ttext1 = transform.parent.GetChild(1).GetComponent<Text>();
			ttext2 = transform.parent.GetChild(2).GetComponent<Text>();
			starsleft1 = transform.parent.GetChild(3).GetComponent<ifcStarsLeft>();
			starsleft2 = transform.parent.GetChild(4).GetComponent<ifcStarsLeft>();

            // Subscribed only on first setup, so a merge triggers RefreshAll once.
            SaveCentral.onMerge += RefreshAll;
		}
	}

	void DoStart () {
		CheckInstances();

		if(localLevelObjects == null){
			localLevelObjects = new List<GameObject>();
			zoneInstances[zoneIndex] = this;
			zone = new Zone(zoneIndex);
			buttons = new ifcLevel[zone.levelCount];
			unions = new List<Union>(20);
		}

		// Returns at once here because loaded is still false. Progress colouring first takes
		// effect when Load runs.
		Refresh();
	}

	public static void RefreshAll(){
		if(zoneInstances != null){
			for (int i = 0; i < zoneInstances.Length; i++) {
				IfcZone z = zoneInstances[i];
				if(z != null){
					z.Refresh();
				}
			}
		}
	}

	static ifcLevel GetLevelButton () {
		ifcLevel l = null;
		for (int o = 0; o < levelObjects.Count && l == null; o++) {
			// A pooled button whose level is below zero is treated as free.
			if(levelObjects[o].level < 0){
				l = levelObjects[o];
			}
		}
		if(l == null){
			l = Instantiate(levelTemplate).GetComponent<ifcLevel>();
			levelObjects.Add(l);
			l.gameObject.SetActive(true);
		}
		return l;
	}
	
	void DoLevelObject (int _level) {
		ifcLevel lvl = GetLevelButton();
		lvl.transform.SetParent(transform, true);
		lvl.transform.localScale = 45 * Vector3.one;
		lvl.Setup(this, _level);
		buttons[_level] = lvl;
	}

	void DoUnions (int _level) {
		// Joins a level to the next one when its shape asks for it. The fake connections are
		// stored 1-based and are converted to zone-local indices here.
		if(Level.levelShapes[zone.levelIndex + _level].showConnection && _level < zone.levelCount - 1){
			DoUnion(_level, _level + 1);
		}
		if(Level.levelShapes[zone.levelIndex + _level].fakeConnected != null){
			for (int i = 0; i < Level.levelShapes[zone.levelIndex + _level].fakeConnected.Length; i++) {
				DoUnion(_level, Level.levelShapes[zone.levelIndex + _level].fakeConnected[i] -1);
			}
		}
	}

	void DoUnion (int _origin, int _destination) {
		Union union = null;
		
		// Reuses the first inactive pooled connector. A new one is created only when none is free.
		for (int i = 0; i < unionObjects.Count && union == null; i++) {
			if(!unionObjects[i].active){
				union = unionObjects[i];
				union.active = true;
			}
		}

		if(union == null){
			union = new Union(){
				go = new GameObject()
			};
			union.go.layer = 8;
			union.image = union.go.AddComponent<SpriteRenderer>();
			union.image.sortingOrder = -1;
			union.rect = union.go.GetComponent<Transform>();
			union.active = true;
			unionObjects.Add(union);
		}

		union.a = zone.levelIndex + _origin;
		union.b = zone.levelIndex + _destination - 1;
		
		union.go.transform.SetParent(transform);
		union.go.transform.SetAsFirstSibling();
		Transform lA = buttons[_origin].transform;
		Transform lB = buttons[_destination].transform;
		
		// Places the sprite at the midpoint and stretches it to 85% of the gap. For example,
		// buttons at (0,0) and (4,0) give position (2,0) and X scale 3.4.
		union.rect.localPosition = ((lB.localPosition - lA.localPosition) / 2 + lA.localPosition);
		union.rect.localScale = new Vector3((lB.localPosition - lA.localPosition).magnitude * .85f, 22.5f, 1);
		// Aims the sprite along the A-to-B direction, then turns it 90 degrees about Y so that its
		// length follows the line.
		union.rect.localRotation = Quaternion.LookRotation((lB.localPosition - lA.localPosition)) * Quaternion.Euler(0,90,0);
		unions.Add(union);
	}

	public void Refresh () {
		if(Profile.currentProfile == null || !loaded)return;
		bool zoneUnlocked = Zone.ZoneUnlocked(zoneIndex);
		if(!zoneUnlocked){
            starsLeft.Setup(zoneIndex, starsleftAnchor.position, invertStarsleft);
        }else{
            starsLeft.Hide();
        }
		bool superlocked;
		for (int i = 0; i < zone.levelCount; i++) {
			int lvl = zone.levelIndex + i + 1;
			superlocked = false;
			// A level opens when profile progress has reached its global index. The very first
			// level of the game is always open. Every button stays locked while the zone itself is
			// locked.
			bool unlockedByCore = Profile.currentProfile.level.content >= zone.levelIndex + i || superlocked || (zone.levelIndex == 0 && i == 0);
			buttons[i].Refresh(zoneUnlocked && (unlockedByCore || superlocked), false);
		}
		int currentLevel = Profile.currentProfile.level.content + 1;
		// Progress plus one is the next level to play. For example, with levelIndex 10, progress
		// 12 gives button 3, which is refreshed with the second flag set.
		if(currentLevel >= zone.levelIndex && currentLevel < zone.levelIndex + zone.levelCount){
			buttons[currentLevel - zone.levelIndex].Refresh(zoneUnlocked, zoneUnlocked);
		}
		
		//REFRESH UNIONS
		for (int i = 0; i < unions.Count; i++) {
			Union u = unions[i];
			// A connector gets the zone colour only when progress has reached both of its stored
			// endpoints, and is grey otherwise.
			bool cond = u.a <= Profile.currentProfile.level.content && !(u.b > Profile.currentProfile.level.content);
			u.image.color = cond ? Interface.instance.contColors[zoneIndex] : Color.grey;
			u.image.sprite = Interface.instance.union;
		}
	}

	public static string ConstellationName(int _index){
		return Localization.GetText("zodiac", _index, false).ToUpper();
	}

	static GameObject gameInterface;
	
	public void Update () {
		if(loaded){
			if(gameInterface == null){
				gameInterface = Interface.instance.menuT.gameObject;
			}
			if(transTime > 0){
				// The entrance only advances while the zone sits near the screen centre (|x| < 5).
				if(Mathf.Abs(transform.position.x) < 5){
					transTime -= Time.deltaTime;
				}
			}

			float titleProgress = Easing.Elastic3.Out(1 - (transTime / transMaxTime));
			
			// Vertical targets are converted by subtracting 16.3 and scaling by 45. For example,
			// textY 22.5 gives 279 and textHideY 25 gives 391.5.
			Vector3 beginV = new Vector3(transform.localPosition.x + textHideX, (textHideY - 16.3f) * 45);
			
			Vector3 endV = new Vector3(transform.localPosition.x + textX, (textY - 16.3f) * 45);
			
			ttext.transform.localPosition = Vector3.LerpUnclamped(beginV, endV, titleProgress);
			
			Color c = Interface.instance.contColors[zoneIndex];
			// The title fades in during the first half second. It is transparent at transTime 3
			// and fully opaque at transTime 2.5.
			c.a = 1 - ((transTime - 2.5f) / .5f);
			ttext.color = c;
		}else if(ttext != null){
			ttext.transform.localPosition = new Vector3(textX + transform.localPosition.x, textHideY, ttext.transform.localPosition.z);
		}
	}

	public void ClickZone (int _level, int _zone)
    {
		MelvovexAudio.WEvent("click_positive", 0, 1, 1f);
        // The level within the zone, turned into a global level index.
        StartLevel(Zone.ZoneIndex(_zone) + _level);
		if(_level == 0 && _zone == 0){
			Analytics.BajarCampanaButton(Analytics.CampanaButtons.Nivel1);
		}
	}
	
	public static void StartLevel (int _level) {
		Interface.instance.lastLevelClicked = _level;
		// Level setup waits for the veil callback, so the new level is built behind the
		// transition.
		Interface.instance.StartUberveil(1, 0f, ifcIngame.instance.pallete1[0], ()=>{
			Game2.instance.SetupLevel(Level.levels[_level]);
			Interface.instance.UpdateVisible();
		});
	}
}
