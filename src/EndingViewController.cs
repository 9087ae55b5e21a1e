/*
 * Plays the ending. A logo and the staff-roll text scroll upward so that the roll reaches goalY
 * just as the playing audio clip ends. Meanwhile a left and a right sprite show every spirit and
 * dungeon monster in turn, each one rising across the screen. Awake places the roll below view and
 * finds the audio, Start works out the speed and schedule from the clip time left, and Update
 * moves the roll. A background click returns to the title scene, but on a first clear only once
 * the roll has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndingViewController : MonoBehaviour {

	public tk2dSprite logoSprite;
	public tk2dTextMesh staffrollTextMesh;
	public tk2dSprite characterSpriteLeft, characterSpriteRight;
    public tk2dSpriteCollection spiritSpriteCollection;
    public tk2dUIItem bgUIItem;

    private EndingParameter _endingParameter;
	private AudioSource _audioSource;

	private float scrollSpeed;
	/// <summary>
	/// Local y at which the staff roll stops scrolling.
	/// </summary>
	private float goalY;
    private float logoHeight;
    /// <summary>
    /// Captured before Awake clears the GameData flag, so OnBGClick still knows this ending
    /// followed the first clear.
    /// </summary>
    private bool wasFirstClear;
    /// <summary>
    /// Set once the roll has been snapped to goalY. On a first clear, clicks are ignored until
    /// then.
    /// </summary>
    private bool done = false;

    public float characterInitialOffset = 10f, characterOffset = 3f;
    private static readonly float logoPadding = 200f;

	void Awake() {
        characterSpriteLeft.gameObject.SetActive(false);
        characterSpriteRight.gameObject.SetActive(false);
        logoHeight = logoSprite.GetUntrimmedBounds().size.y;
        // The roll starts one logo height plus padding below its origin. Start adds this same
        // distance to the travel length, so the speed covers the whole path.
        UpdateStaffrollPositionY(-(logoHeight + logoPadding));

        // Reset because both the scroll and WaitForSeconds run on scaled time.
        Time.timeScale = 1;

        _endingParameter = FindObjectOfType(typeof(EndingParameter)) as EndingParameter;
        if (_endingParameter != null)
        {
            _audioSource = _endingParameter.audioSource;
        }
        else
        {
            Debug.LogError("EndingParameter Not Found");
            _audioSource = FindObjectOfType(typeof(AudioSource)) as AudioSource;
            _audioSource.Play();
        }

        bgUIItem.OnClick += OnBGClick;
        // Read before clearing, so the value for this scene survives the reset.
        wasFirstClear = GameData.Instance.isFirstClear;
        if (wasFirstClear)
        {
            GameData.Instance.isFirstClear = false;
        }
        done = false;
	}

    void OnDestroy()
    {
        bgUIItem.OnClick -= OnBGClick;
    }

    void Start()
    {
        // Seconds left in the clip, e.g. a 120 s clip already at 5 s leaves 115 s.
        var time = _audioSource.clip.length - _audioSource.time;
        var size = staffrollTextMesh.GetMeshDimensionsForString(staffrollTextMesh.FormattedText);
        var height = Mathf.Abs(size.y);
        goalY = height + MyApplication.GUI_SIZE.y / 2;
        // Speed is total travel divided by time left. Example: text height 2000 and GUI height 960
        // give goalY 2480. With logo 100 and padding 200, that is 2780 units over 115 s, about
        // 24.2 per second.
        scrollSpeed = (goalY + logoHeight + logoPadding) / time;

        var finalCharacterOffset =  3f;
        // Time for the character parade after the initial wait and a 3 s closing margin, e.g. 115
        // - 3 - 10 = 102 s.
        var appearTime = time - finalCharacterOffset - characterInitialOffset;
        StartCoroutine(DisplayCharacters(appearTime));
	}

	void Update() {
        // Only the roll's position is checked, and the logo moves by the same step alongside it.
        if (staffrollTextMesh.transform.localPosition.y < goalY)
        {
            var move = (Vector3.up * (scrollSpeed * Time.deltaTime));
            logoSprite.transform.Translate(move);
            staffrollTextMesh.transform.Translate(move);
        }
        else if (!done)
        {
            done = true;
            // Snaps to goalY to remove overshoot from the last frame's step. The logo is not
            // snapped.
            UpdateStaffrollPositionY(goalY);
        }
	}

    private void UpdateStaffrollPositionY(float v)
    {
        var pos = staffrollTextMesh.transform.localPosition;
        pos.y = v;
        staffrollTextMesh.transform.localPosition = pos;
    }

    /// <summary>
    /// Deals spirits, then monsters, alternately into the left and right lists with one shared
    /// counter, so the left list gets the even positions.
    /// </summary>
    private IEnumerator DisplayCharacters(float time)
    {
        yield return new WaitForSeconds(characterInitialOffset);
        var count = 0;
        var left = new List<object>();
        var right = new List<object>();
        foreach (var spirit in Spirit.Spirits)
        {
            if (count % 2 == 0)
            {
                left.Add(spirit);
            }
            else
            {
                right.Add(spirit);
            }
            count += 1;
        }
        foreach (var dungeon in Dungeon.Dungeons)
        {
            foreach(var monster in dungeon.monsters)
            {
                if (count % 2 == 0)
                {
                    left.Add(monster);
                }
                else
                {
                    right.Add(monster);
                }
                count += 1;
            }
        }
        var isEven = count % 2 == 0;
        float duration;
        if (isEven)
        {
            // Even count, e.g. 10 with time 102 and offset 3: (102 - 3) / 5 = 19.8 s each, so the
            // right side, starting 3 s later, ends with the left. Odd count 11 gives the left 6
            // entries: 102 / 6 = 17 s.
            duration = (time - characterOffset) / (count / 2);
        }
        else
        {
            duration = time / ((count / 2) + 1);
        }
        StartCoroutine(DisplayCharacters(left, characterSpriteLeft, duration));
        yield return new WaitForSeconds(characterOffset);
        StartCoroutine(DisplayCharacters(right, characterSpriteRight, duration));
    }

    /// <summary>
    /// Shows each character in turn on one sprite. The sprite starts half its own height below the
    /// origin and rises GUI height plus its height over the given duration.
    /// </summary>
    private IEnumerator DisplayCharacters(List<object> characters, tk2dSprite sprite, float duration)
    {
        foreach(var character in characters)
        {
            // Exact type comparison: anything that is not exactly Spirit is cast to Monster.
            if(character.GetType() == typeof(Spirit))
            {
                var spirit = (Spirit)character;
                sprite.SetSprite(spiritSpriteCollection.spriteCollection, spirit.spriteName);
            }
            else
            {
                var monster = (Monster)character;
                var dungeon = Dungeon.DungeonOfMonster(monster);
                sprite.SetSprite(dungeon.spriteCollectionData, monster.spriteName);
            }
            var height = sprite.GetUntrimmedBounds().size.y;
            var pos = sprite.transform.localPosition;
            pos.y = -height / 2;
            sprite.transform.localPosition = pos;
            sprite.gameObject.SetActive(true);
            var lastTime = Time.time;
            var endTime = lastTime + duration;
            float speed = (MyApplication.GUI_SIZE.y + height) / duration;
            while(Time.time < endTime)
            {
                // Moves by the time actually elapsed since the last frame, so the sprite's speed
                // holds steady when the frame rate varies.
                var deltaTime = Time.time - lastTime;
                var move = (Vector3.up * (speed * deltaTime));
                sprite.transform.Translate(move);
                lastTime = Time.time;
                yield return null;
            }
        }
    }

    private void OnBGClick()
    {
        if (!wasFirstClear || done)
        {
            LoadSceneManager.LoadTitleScene();
            if (_endingParameter != null)
            {
                Destroy(_endingParameter.gameObject);
            }
        }            
    }

}
