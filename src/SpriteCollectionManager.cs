/*
 * A persistent singleton that holds tk2d sprite collections and looks them up by name. If none
 * exists yet, Instance instantiates one from resources, and Awake adopts the first object that
 * wakes when none is registered.
 */
using UnityEngine;

public class SpriteCollectionManager : MonoBehaviour
{
    private static SpriteCollectionManager _instance;
    public tk2dSpriteCollection[] collections;

    public static SpriteCollectionManager Instance
    {
        get {
            if (_instance == null) {
                _instance = Utils.InstantiateFromResource<SpriteCollectionManager>();
            }
            
            return _instance;
        }
    }
    
    /// <summary>
    /// A linear, case-sensitive search that returns the first match when names repeat. It logs a
    /// warning and returns null when none matches, and it needs collections to be assigned.
    /// </summary>
    public tk2dSpriteCollection CollectionByName(string name)
    {
        foreach (tk2dSpriteCollection collection in collections) {
            if (collection.name.Equals(name)) {
                return collection;
            }
        }

        Debug.LogWarning("Sprite Collection Not Found:" + name);
        return null;
    }

    /// <summary>
    /// An object that wakes after another instance is registered leaves _instance unchanged but is
    /// still kept across scene loads.
    /// </summary>
    void Awake()
    {
        if (_instance == null) {
            Debug.LogWarning("No SpriteCollectionManager Instance");
            _instance = this;
        }
        
        DontDestroyOnLoad(gameObject);
    }
}
