/*
 * Runs the first-time tutorial as coroutine scripts keyed on GameData.Instance.tutorialStep. Start
 * picks the script for the saved step when the main scene is loaded. Each script alternates king
 * dialogue (ShowLines), a Mask that darkens everything except one control and waits until that
 * control is clicked, and waits on view controllers' DidShow or DidHide events, writing the next
 * step at its end. The Mask overloads turn sprites and UI items into a top-down screen rect and
 * lay the four mask sprites and the highlight around it. The public Highlight coroutines and
 * IsFirstQuest and IsSecondQuest serve the in-quest part, and the last Highlight coroutine marks
 * the tutorial finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {

	private MainUIManager mainUIManager;
	/// <summary>
	/// Cached in Start and used as the speaker name by the one-argument ShowLines.
	/// </summary>
	private string kingName;

	public tk2dSlicedSprite maskTop;
	public tk2dSlicedSprite maskRight;
	public tk2dSlicedSprite maskBottom;
	public tk2dSlicedSprite maskLeft;
	/// <summary>
	/// Highlight drawn around the masked area; its active state is what the Mask(Rect) coroutine
	/// waits on.
	/// </summary>
	public tk2dSlicedSprite twincleSprite;

	public tk2dSlicedSprite mainViewPlayButton;
	public SelectDungeonViewController selectDungeonViewController;
	public SelectItemsViewController selectItemsViewController;
	public QuestResultViewController questResultViewController;

	public tk2dSlicedSprite mainViewShopButton;
	public ShopViewController shopViewController;

    public tk2dSlicedSprite upgradeWeaponButton;
    public tk2dSlicedSprite upgradeShieldButton;

    public tk2dSlicedSprite summonSpiritButton;
    public SummonSpiritViewController summonSpiritViewController;
	public tk2dSlicedSprite summonOkButton;

    public tk2dSprite firstSpiritSlotButton;
	public tk2dUIItem firstSpiritSlotUIItem;

    public SpiritCollectionViewController spiritCollectionViewController;
    public SpiritDetailAlertViewController spiritDetailAlertViewController;

	public tk2dSprite firstItemButton;

	public Transform panels;
	public tk2dSlicedSprite attackBar;
	public tk2dSlicedSprite firstItemButtonInQuest;
	public tk2dSlicedSprite firstSpiritButtonInQuest;

	/// <summary>
	/// Rects built here are in top-down screen units: rect.y counts down from guiSize.y, and
	/// Mask(Rect) converts back to y-up positions.
	/// </summary>
	private static readonly Vector2 guiSize = MyApplication.GUI_SIZE;
	private static readonly float maskZ = 2;
	/// <summary>
	/// Extra size added on each side of the highlight, so it is 4 units wider and taller than the
	/// rect.
	/// </summary>
	private static readonly float twinclePadding = 2;

	void Awake() {
		// Masks start hidden; they appear only while a Mask(Rect) is running.
		ToggleMaskVisibility(false);
	}

	void OnDestroy() {

	}

	private void ToggleMaskVisibility(bool visible) {
		twincleSprite.gameObject.SetActive(visible);
		maskTop.gameObject.SetActive(visible);
		maskRight.gameObject.SetActive(visible);
		maskBottom.gameObject.SetActive(visible);
		maskLeft.gameObject.SetActive(visible);
	}

	void Start() {
        int tutorialStep = GameData.Instance.tutorialStep;
        // A finished tutorial does nothing; otherwise the step is read once here, and the matching
        // script runs only when the main scene is loaded.
        if(tutorialStep == GameData.TutorialStepFinished) {
            return;
        }
        Debug.Log("Tutorial Step:" + tutorialStep);

        mainUIManager = MainUIManager.Instance();
        kingName = Utils.Translate("King");
        if(LoadSceneManager.IsMainSceneLoaded()) {
            StartCoroutine(StartTutorialInMain(tutorialStep));
        }
	}

	IEnumerator StartTutorialInMain(int step)
	{
        switch (step)
        {
        // Script for a new player: greet, guide to the item selection view, then wait for the play
        // tap; the step advances only after that tap.
        case GameData.TutorialStepStart:
            Debug.Log("Tutorial First Quest!");
            //First Quest
            yield return StartCoroutine(ShowLines("Tutorial.Start"));

            yield return StartCoroutine(MaskMainViewPlayButtonToPresentSelectItemsView());
			yield return StartCoroutine( Mask( selectItemsViewController.bottomButtonsController.playButton ) );

            GameData.Instance.tutorialStep = GameData.TutorialStepFirstQuest;
            break;

        case GameData.TutorialStepFirstQuest:
            Debug.Log("Tutorial Second Quest!");
            // Resumes after the first quest, starting once the quest result view has shown.
            yield return StartCoroutine( WaitToShowViewController(questResultViewController) );

            yield return StartCoroutine(ShowLines("Tutorial.SecondStart"));
            yield return StartCoroutine(ShowLines("Tutorial.NoEquip"));
            yield return StartCoroutine(ShowLines("Tutorial.GoToShop"));
            yield return StartCoroutine( Mask( questResultViewController.cancelButton ) );
            yield return StartCoroutine(WaitToHideViewController(questResultViewController));

            yield return StartCoroutine( Mask( mainViewShopButton ) );
            yield return StartCoroutine(WaitToShowViewController(shopViewController));

            yield return StartCoroutine(ShowLines("Tutorial.UpgradeEquip"));

            // The reads before and after the step write measure any gold the step change grants,
            // and the long difference is cast to int for the message.
            long gold = GameData.Instance.gold;
            GameData.Instance.tutorialStep = GameData.TutorialStepGotEquipGold;
            int goldDiff = (int)(GameData.Instance.gold - gold);
            yield return StartCoroutine(ShowMessage(string.Format(Utils.Translate("Format.GotGold"), goldDiff)));
            StartCoroutine( AudioManager.PlayClip("battleWin") );

            yield return StartCoroutine( Mask( upgradeWeaponButton ) );
            yield return StartCoroutine( Mask( upgradeShieldButton ) );

            yield return StartCoroutine(ShowLines("Tutorial.SummonSpirit"));

            // Same pattern for gems: any gem change across the step write is shown as the summon
            // reward.
            int gem = GameData.Instance.gem;
            GameData.Instance.tutorialStep = GameData.TutorialStepGotSummonGems;
            int gemDiff = GameData.Instance.gem - gem;
            yield return StartCoroutine(ShowMessage(string.Format(Utils.Translate("Format.LevelUpMessageMultipleGems"), gemDiff)));
            StartCoroutine( AudioManager.PlayClip("battleWin") );

            yield return StartCoroutine( Mask( summonSpiritButton ) );
            yield return StartCoroutine( WaitToShowViewController(summonSpiritViewController) );

            // Waits for the summon view to report a displayed spirit before pointing at its OK
            // button.
            bool summoned = false;
            summonSpiritViewController.DidDisplaySpirit += delegate {
                summoned = true;
            };
            while(!summoned) {
                yield return null;
            }

            yield return StartCoroutine( Mask( summonOkButton ) );

            yield return StartCoroutine(ShowLines("Tutorial.SetSpirit"));
            // The slot is a plain sprite, so its UI item is passed in rather than looked up with
            // FindUIItem.
            yield return StartCoroutine( Mask( firstSpiritSlotButton, firstSpiritSlotUIItem ) );

            yield return StartCoroutine( WaitToShowViewController( spiritCollectionViewController ) );
            // Points at the first entry of the collection, then follows the detail alert through
            // its set button until it closes.
            SpiritCollectionItem spiritItem = spiritCollectionViewController.SpiritCollectionItemAtIndex(0);
            yield return StartCoroutine( Mask( spiritItem.bgSprite ) );
            yield return StartCoroutine(WaitToShowAlertViewController(spiritDetailAlertViewController));
            yield return StartCoroutine( Mask( spiritDetailAlertViewController.setButtonItem ) );
            yield return StartCoroutine(WaitToDismissAlertViewController(spiritDetailAlertViewController));
            yield return StartCoroutine( Mask( spiritCollectionViewController.cancelButton ) );
            yield return StartCoroutine(WaitToHideViewController(spiritCollectionViewController));

            yield return StartCoroutine(ShowLines("Tutorial.ToItems"));

            yield return StartCoroutine( Mask( shopViewController.cancelButton ) );
            yield return StartCoroutine(WaitToHideViewController(shopViewController));
            
            yield return StartCoroutine( MaskMainViewPlayButtonToPresentSelectItemsView() );

            yield return StartCoroutine(ShowLines("Tutorial.BuyItem"));

            // Reuses the gold and goldDiff locals for the item-purchase reward.
            gold = GameData.Instance.gold;
            GameData.Instance.tutorialStep = GameData.TutorialStepBuyItem;
            goldDiff = (int)(GameData.Instance.gold - gold);
            yield return StartCoroutine(ShowMessage(string.Format(Utils.Translate("Format.GotGold"), goldDiff)));
            StartCoroutine( AudioManager.PlayClip("battleWin") );

            yield return StartCoroutine( Mask( firstItemButton ) );

            yield return StartCoroutine(ShowLines("Tutorial.ReQuest"));
            yield return StartCoroutine( Mask( selectItemsViewController.bottomButtonsController.playButton ) );

            // Set after the final play tap; IsSecondQuest then reports it during the quest.
            GameData.Instance.tutorialStep = GameData.TutorialStepReStart;
            break;
        case GameData.TutorialStepGotEquipGold:
        case GameData.TutorialStepGotSummonGems:
        case GameData.TutorialStepBuyItem:
            // Closed midway through the second tutorial: the rewards still owed are given, and the
            // tutorial goes on in the second quest.
            for (int next = step + 1; next <= GameData.TutorialStepReStart; next++) {
                GameData.Instance.tutorialStep = next;
            }
            break;
        default:
            Debug.Log("Unknown Tutorial Step:" + step);
            break;
        }

	}

    /// <summary>
    /// Shared route to the item selection view: play button, then the first dungeon row, waiting
    /// for each view to show.
    /// </summary>
    IEnumerator MaskMainViewPlayButtonToPresentSelectItemsView() {
        yield return StartCoroutine( Mask( mainViewPlayButton ) );
        yield return StartCoroutine( WaitToShowViewController( selectDungeonViewController ) );

        DungeonRow dungeonRow = selectDungeonViewController.DungeonRowAtIndex(0);
        yield return StartCoroutine( Mask( dungeonRow.bgSprite ) );
        yield return StartCoroutine( WaitToShowViewController(selectItemsViewController) );
    }

    IEnumerator ShowLines(string linesKey) {
        yield return StartCoroutine(ShowLines(kingName, linesKey));
    }
    IEnumerator ShowLines(string name, string linesKey) {
        yield return StartCoroutine(mainUIManager.ShowLinesAlertView(name, Utils.Translate(linesKey)));
    }
	IEnumerator ShowMessage(string message) {
		yield return StartCoroutine(mainUIManager.ShowLinesAlertView( message ));
	}
    /// <summary>
    /// Subscribes a flag-setting delegate and polls it each frame. BaseViewController clears
    /// DidShow after firing, so the delegate does not outlive this wait. It must be started before
    /// the view shows, or that show is missed and the loop keeps waiting.
    /// </summary>
    IEnumerator WaitToShowViewController(BaseViewController viewController) {
        bool didShow = false;
        viewController.DidShow += delegate {
            didShow = true;
        };
        while(!didShow) {
            yield return null; 
        }
    }
    IEnumerator WaitToHideViewController(BaseViewController viewController) {
        bool done = false;
        viewController.DidHide += delegate {
            done = true;
        };
        while(!done) {
            yield return null;
        }
    }
    
    /// <summary>
    /// Same polling wait for alert controllers, on their own DidShow and DidDismiss events.
    /// </summary>
    IEnumerator WaitToShowAlertViewController(BaseAlertViewController viewController) {
        bool didShow = false;
        viewController.DidShow += delegate {
            didShow = true;
        };
        while(!didShow) {
            yield return null; 
        }
    }
    IEnumerator WaitToDismissAlertViewController(BaseAlertViewController viewController) {
        bool done = false;
        viewController.DidDismiss += delegate {
            done = true;
        };
        while(!done) {
            yield return null;
        }
    }

	IEnumerator Mask(tk2dSlicedSprite sprite) {
		yield return StartCoroutine(Mask(sprite, null));
	}

	/// <summary>
	/// Requires a MiddleCenter anchor so the transform position is the sprite centre; other anchors
	/// log an error and end without showing the mask. The click handler is attached first, so the
	/// mask closes when that UI item is clicked.
	/// </summary>
	IEnumerator Mask(tk2dSlicedSprite sprite, tk2dUIItem uiItem) {
		if(sprite == null) {
			Debug.Log("Sprite Not Found");
			yield break;
		}
		
		Vector3 position = sprite.transform.position;
		Vector2 size = sprite.dimensions;
		
		if(uiItem == null) {
			uiItem = FindUIItem(sprite);
		}
		uiItem.OnClickUIItem += OnMaskedUIItemClick;
		
		switch(sprite.anchor) {
			case tk2dBaseSprite.Anchor.MiddleCenter:
				yield return StartCoroutine(Mask( new Rect(position.x - size.x/2, guiSize.y-position.y - size.y/2, size.x, size.y) ));
			break;
		default:
			Debug.LogError("Unknown Anchor:" + sprite.anchor);
			break;
		}
	}

	/// <summary>
	/// Looks on the object and its children first, then only on the direct parent; returns null
	/// after logging when neither has one.
	/// </summary>
	private tk2dUIItem FindUIItem(MonoBehaviour monoObject) {
		tk2dUIItem uiItem = monoObject.GetComponentInChildren<tk2dUIItem>();
		if(uiItem == null) {
			uiItem = monoObject.transform.parent.GetComponent<tk2dUIItem>();
		}
		if(uiItem == null) {
			Debug.LogError("UIItem Not Found:" + monoObject);
		}
		return uiItem;
	}

    /// <summary>
    /// Detaches itself so one click closes one mask; hiding the highlight ends the waiting loop in
    /// Mask(Rect).
    /// </summary>
    private void OnMaskedUIItemClick(tk2dUIItem uiItem) {
        uiItem.OnClickUIItem -= OnMaskedUIItemClick;
        ToggleMaskVisibility(false);
    }

    IEnumerator Mask(tk2dSprite sprite) {
		tk2dUIItem uiItem = FindUIItem(sprite);
        yield return StartCoroutine( Mask( sprite, uiItem ) );
    }
    IEnumerator Mask(tk2dSprite sprite, tk2dUIItem uiItem) {
		// Plain sprites have no dimensions, so the size comes from the sprite bounds and the
		// transform position is treated as the centre.
		Vector2 size = sprite.GetBounds().size;
        Vector3 position = sprite.transform.position;
        
        uiItem.OnClickUIItem += OnMaskedUIItemClick;
        
        yield return StartCoroutine( Mask( new Rect(position.x - size.x/2, guiSize.y-position.y - size.y/2, size.x, size.y) ));
    }

	/// <summary>
	/// Picks the rect source from the item's own GameObject, preferring a plain sprite over a
	/// sliced one.
	/// </summary>
	IEnumerator Mask(tk2dUIItem uiItem) {
		tk2dSprite sprite = uiItem.GetComponent<tk2dSprite>();
		tk2dSlicedSprite slicedSprite = uiItem.GetComponent<tk2dSlicedSprite>();
		if(sprite != null) {
			yield return StartCoroutine(Mask (sprite, uiItem));
		} else if (slicedSprite != null)
		{
			yield return StartCoroutine(Mask (slicedSprite, uiItem));
		} else
		{
			Debug.LogError("Unknown UIItem: "+ uiItem);
			yield break;
		}
	}

	/// <summary>
	/// Example: a sprite centred at y = 500 with height 60 gives rect.y = guiSize.y - 530. So
	/// maskTop goes back to y = 530, the sprite's top edge, and bottomY to 470, its bottom edge.
	/// The left and right masks span the rect's height, sit at its left and right edges, and are
	/// each guiSize.x wide.
	/// </summary>
	IEnumerator Mask(Rect rect) {
		maskTop.transform.localPosition = new Vector3(guiSize.x / 2, guiSize.y - rect.y, maskZ);
		float bottomY = guiSize.y - rect.y - rect.height;
		maskBottom.transform.localPosition = new Vector3(guiSize.x / 2, bottomY, maskZ);

		maskLeft.transform.localPosition = new Vector3(rect.x, bottomY, maskZ);
		maskLeft.dimensions = new Vector2(guiSize.x, rect.height);

		maskRight.transform.localPosition = new Vector3(rect.x + rect.width, bottomY, maskZ);
		maskRight.dimensions = new Vector2(guiSize.x, rect.height);

		// Centred on the rect at z = 1, one less than the masks.
		twincleSprite.transform.localPosition = new Vector3(rect.x + rect.width / 2, guiSize.y - rect.y - rect.height / 2, maskZ - 1);
		twincleSprite.dimensions = new Vector2(rect.width + twinclePadding * 2, rect.height + twinclePadding * 2);

		ToggleMaskVisibility(true);
		// Keeps running until the highlight is hidden, either by a click on the masked item or by
		// a direct ToggleMaskVisibility(false).
		while(twincleSprite.gameObject.activeSelf) {
			yield return null;
		}
	}

    public bool IsFirstQuest() {
        return GameData.Instance.tutorialStep == GameData.TutorialStepFirstQuest;
    }

    public bool IsSecondQuest() {
        return GameData.Instance.tutorialStep == GameData.TutorialStepReStart;
    }

    /// <summary>
    /// The masks here are not awaited: each message is awaited instead, and the
    /// ToggleMaskVisibility(false) after it ends the running Mask loop. The monster gauge runs
    /// alongside for one second.
    /// </summary>
    public IEnumerator HighlightPanelsAndAttackGauge() {
        StartCoroutine(AddMonsterGaugeLittle());
        StartCoroutine(Mask(RectOfPanels()));
        yield return StartCoroutine(GameManager.Instance().DisplayMessage(Utils.Translate("Tutorial.AboutPanels"), 400));
        ToggleMaskVisibility(false);

        StartCoroutine(Mask(RectOfAttackBar()));
        yield return StartCoroutine(GameManager.Instance().DisplayMessage(Utils.Translate("Tutorial.AboutAttackBar"), 0));
        ToggleMaskVisibility(false);
    }

    public IEnumerator HighlightItemAndSpirit() {
        StartCoroutine(Mask(RectOfFirstItemButton()));
        yield return StartCoroutine(GameManager.Instance().DisplayMessage(Utils.Translate("Tutorial.AboutItem"), 0));
        ToggleMaskVisibility(false);

        StartCoroutine(Mask(RectOfFirstSpiritButton()));
        yield return StartCoroutine(GameManager.Instance().DisplayMessage(Utils.Translate("Tutorial.AboutSpirit"), 0));
        ToggleMaskVisibility(false);

        // Writing TutorialStepFinished makes Start return early from then on.
        yield return StartCoroutine(GameManager.Instance().DisplayMessage(Utils.Translate("Tutorial.GoodLuck"), 0));
        GameData.Instance.tutorialStep = GameData.TutorialStepFinished;
    }

    IEnumerator AddMonsterGaugeLittle() {
        GameManager.Instance().ToggleMonsterAttackGauge(true);
        yield return new WaitForSeconds(1);
        GameManager.Instance().ToggleMonsterAttackGauge(false);
    }

    /// <summary>
    /// Panels are treated as centre-anchored squares whose side is the first child's sliced width.
    /// Example: two panels at x 100 and 200 with side 80 give minX 100, maxX 280 and width 180, so
    /// the rect runs from 60 to 240, the outer edges. The y calculation mirrors this to give the
    /// top edge measured from the top.
    /// </summary>
    private Rect RectOfPanels() {
        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;
        float panelSize = -1;
        foreach (Transform panel in panels) {
            Vector3 position = panel.position;
            if (panelSize == -1) {
                panelSize = panel.GetComponent<tk2dSlicedSprite>().dimensions.x;
            }
            minX = Mathf.Min(minX, position.x);
            minY = Mathf.Min(minY, position.y);
            maxX = Mathf.Max(maxX, position.x + panelSize);
            maxY = Mathf.Max(maxY, position.y + panelSize);
        }
        float width = maxX - minX;
        float height = maxY - minY;
        return new Rect(minX - panelSize / 2, guiSize.y - maxY + panelSize / 2, width, height);
    }

    /// <summary>
    /// Treats the bar's position as its bottom-left corner and assumes it is centred horizontally,
    /// so the width is the screen width less twice its x.
    /// </summary>
    private Rect RectOfAttackBar() {
        Vector3 position = attackBar.transform.position;
        float width = guiSize.x - position.x * 2;
        float height = attackBar.dimensions.y;
        return new Rect(position.x, guiSize.y - position.y - height, width, height);
    }

    /// <summary>
    /// Same centre-based conversion as Mask uses for a MiddleCenter sliced sprite.
    /// </summary>
    private Rect RectOfFirstItemButton() {
        Vector3 position = firstItemButtonInQuest.transform.position;
        Vector2 size = firstItemButtonInQuest.dimensions;
        return new Rect(position.x - size.x / 2, guiSize.y - position.y - size.y / 2, size.x, size.y);
    }

    private Rect RectOfFirstSpiritButton() {
        Vector3 position = firstSpiritButtonInQuest.transform.position;
        Vector2 size = firstSpiritButtonInQuest.dimensions;
        return new Rect(position.x - size.x / 2, guiSize.y - position.y - size.y / 2, size.x, size.y);
    }
}
