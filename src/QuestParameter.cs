/*
 * Carries the selected dungeon; LoadQuestScene refuses to proceed without it.
 */
using UnityEngine;

public class QuestParameter : LoadSceneParameter
{
	public Dungeon dungeon;
}
