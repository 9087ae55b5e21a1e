/*
 * A quest's outcome, carried across scene loads into GameData.UpdateStatusWithResult.
 */
using UnityEngine;

public class QuestResult : LoadSceneParameter
{
	public int point;
	public long gold;
	
	public string dungeonId;
	public bool isClear;
	public bool isFirstClear;
}
