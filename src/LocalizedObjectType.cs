/*
 * Kinds of localized object: string, game object, audio and texture, plus INVALID.
 */
using UnityEngine;

public enum LocalizedObjectType
{
    STRING,
    GAME_OBJECT,
    AUDIO,
    TEXTURE,
    INVALID
}
