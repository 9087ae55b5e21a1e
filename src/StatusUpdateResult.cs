/*
 * Summarizes one finished quest for display and rewards. The constructor snapshots the level and
 * best score from GameData, so it must be built before GameData applies the result. isLevelUp and
 * expToNext read GameData live, so they are meaningful only after the result is applied.
 */
using UnityEngine;

// クエスト終了後のゲーム結果を元に更新された、プレイヤーのステータスに関する値を格納するクラス
public class StatusUpdateResult
{
	private long _gold;
	private int _point;
	
	private HeroLevel _oldLevel;
	private int _oldBestScore;
	
	private Dungeon _dungeon;
	private bool _isClear;
	private bool _isFirstClear;
	
	private int _gemsForFirstClear;
	
	public StatusUpdateResult(QuestResult questResult)
	{
		_oldLevel = GameData.Instance.level;
		_oldBestScore = GameData.Instance.bestScore;
		
		_gold = questResult.gold;
		_point = questResult.point;
		
		_dungeon = Dungeon.DungeonById(questResult.dungeonId);
		_isClear = questResult.isClear;
		_isFirstClear = questResult.isFirstClear;
		
		// A first clear earns exactly one gem; otherwise none.
		_gemsForFirstClear = isFirstClear ? 1 : 0;
	}
	
	public long gold {
		get {
			return _gold;
		}
	}

	public int point {
		get {
			return _point;
		}
	}
	
	public int exp {
		get {
			// Integer division: a point total below GameManager.PointPerExp yields 0 exp.
			return point / GameManager.PointPerExp;
		}
	}
	
	public HeroLevel oldLevel {
		get {
			return _oldLevel;
		}
	}
	
	public bool isLevelUp {
		get {
			HeroLevel newLevel = GameData.Instance.level;
			return (oldLevel.level < newLevel.level);
		}
	}
	
	public int oldBestScore {
		get {
			return _oldBestScore;
		}
	}
	
	public int expToNext {
		get {
			HeroLevel newLevel = GameData.Instance.level;
			return GameData.Instance.RequiredEXPForNextLevel(newLevel);
		}
	}
	
	public Dungeon dungeon {
		get {
			return _dungeon;
		}
	}
	
	public bool isClear {
		get {
			return _isClear;
		}
	}
	
	public bool isFirstClear {
		get {
			return _isFirstClear;
		}
	}
	
	public int gemsForFirstClear {
		get {
			return _gemsForFirstClear;
		}
	}
}
