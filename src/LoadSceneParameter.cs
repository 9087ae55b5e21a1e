/*
 * Subclasses persist across scene loads; overriders of Awake must call base.
 */
using UnityEngine;

// スクリプト間でデータを渡す場合に利用する親クラス
public abstract class LoadSceneParameter : MonoBehaviour 
{
	protected virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
