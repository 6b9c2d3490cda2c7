// Stand-in for 2D Toolkit (tk2d): sprites that pick a named sprite of their collection, with colour and flips; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of a collection (only its name matters here).</summary>
[Serializable]
public class tk2dSpriteDefinition
{
    public string name = "";
}

/// <summary>
/// A sprite collection: its sprite definitions in id order. In Unity it is a data prefab built by the editor; here a
/// prefab description gives it, e.g. {"type": "tk2dSpriteCollectionData", "fields": {"spriteDefinitions": [{"name": "Candy_1"}, ...]}}.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    [NonSerialized] Dictionary<string, int> lookup;
    [NonSerialized] tk2dSpriteDefinition[] lookupOf;

    internal int Count => spriteDefinitions?.Length ?? 0;

    /// <summary>The id of the named sprite, or defaultValue when the collection has none by that name.</summary>
    internal int GetSpriteIdByName(string name, int defaultValue = 0)
    {
        if (lookup == null || !ReferenceEquals(lookupOf, spriteDefinitions))
        {
            lookupOf = spriteDefinitions;
            lookup = new Dictionary<string, int>();
            for (int i = 0; i < Count; i++)
                if (spriteDefinitions[i] != null && spriteDefinitions[i].name != null && !lookup.ContainsKey(spriteDefinitions[i].name))
                    lookup[spriteDefinitions[i].name] = i;
        }
        return name != null && lookup.TryGetValue(name, out int id) ? id : defaultValue;
    }

    internal tk2dSpriteDefinition Definition(int id) => id >= 0 && id < Count ? spriteDefinitions[id] : null;
}

/// <summary>What every tk2d sprite has: its collection, the current sprite id, colour, scale and flips.</summary>
[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] protected int _spriteId;
    [SerializeField] protected Color _color = Color.white;
    [SerializeField] protected Vector3 _scale = Vector3.one;

    /// <summary>The collection the sprite draws from (none: an empty collection).</summary>
    public tk2dSpriteCollectionData Collection => collection;

    public int spriteId
    {
        get => _spriteId;
        set
        {
            if (collection != null && collection.Count > 0) value = Mathf.Clamp(value, 0, collection.Count - 1);
            _spriteId = value;
        }
    }

    /// <summary>The definition of the current sprite (null when the collection has no sprite with this id).</summary>
    public tk2dSpriteDefinition CurrentSprite => collection != null ? collection.Definition(_spriteId) : null;

    public Color color { get => _color; set => _color = value; }

    public bool FlipX
    {
        get => _scale.x < 0;
        set => _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x);
    }

    public bool FlipY
    {
        get => _scale.y < 0;
        set => _scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y);
    }

    public int GetSpriteIdByName(string name) => collection != null ? collection.GetSpriteIdByName(name) : 0;

    /// <summary>Switches to the named sprite of the collection; false (and an error) when it has none.</summary>
    public bool SetSprite(string spriteName)
    {
        int id = collection != null ? collection.GetSpriteIdByName(spriteName, -1) : -1;
        if (id != -1) spriteId = id;
        else Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
        return id != -1;
    }

    public void SetSprite(int newSpriteId) => spriteId = newSpriteId;

    public override string ToString() => name + " [" + (CurrentSprite?.name ?? "sprite " + _spriteId) + "]";
}

public class tk2dSprite : tk2dBaseSprite { }

/// <summary>A nine-sliced sprite stretched to its dimensions (in pixels).</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(50, 50);
    public Vector2 dimensions { get => _dimensions; set => _dimensions = value; }
}

/// <summary>A frame of a clip: the sprite it shows.</summary>
[Serializable]
public class tk2dSpriteAnimationFrame
{
    public int spriteId;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }
    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30;
    public int loopStart;
    public WrapMode wrapMode = WrapMode.Loop;
}

/// <summary>A library of clips (a data prefab in Unity, a prefab description here).</summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

/// <summary>Plays the clips of its library on the sprite beside it, frame by frame at the clip's rate.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimation library;
    [SerializeField] int defaultClipId;
    public bool playAutomatically;

    [NonSerialized] tk2dSpriteAnimationClip currentClip;
    [NonSerialized] float clipTime;
    [NonSerialized] bool playing;

    tk2dSpriteAnimationClip DefaultClip => library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length ? library.clips[defaultClipId] : null;
    void Start()
    {
        if (playAutomatically) Play();
    }

    /// <summary>Plays the current clip (the default clip when none was played yet) from its start.</summary>
    public void Play()
    {
        if (currentClip == null) currentClip = DefaultClip;
        if (currentClip == null) return;
        clipTime = 0;
        playing = true;
        ShowFrame(0);
    }

    void Update()
    {
        if (!playing || currentClip == null || currentClip.frames.Length == 0) return;
        clipTime += Time.deltaTime * currentClip.fps;
        int n = currentClip.frames.Length, frame = (int)clipTime;
        switch (currentClip.wrapMode)
        {
            case tk2dSpriteAnimationClip.WrapMode.Loop:
            case tk2dSpriteAnimationClip.WrapMode.RandomLoop:
                frame %= n; break;
            case tk2dSpriteAnimationClip.WrapMode.LoopSection:
                if (frame >= n) frame = currentClip.loopStart + (frame - currentClip.loopStart) % Math.Max(1, n - currentClip.loopStart);
                break;
            case tk2dSpriteAnimationClip.WrapMode.PingPong:
            {
                int period = Math.Max(1, 2 * n - 2);
                frame %= period;
                if (frame >= n) frame = period - frame;
                break;
            }
            default:
                if (frame >= n) { frame = n - 1; playing = false; }
                break;
        }
        ShowFrame(frame);
    }

    void ShowFrame(int frame)
    {
        var sprite = GetComponent<tk2dBaseSprite>();
        if (sprite != null && frame < currentClip.frames.Length && currentClip.frames[frame] != null) sprite.SetSprite(currentClip.frames[frame].spriteId);
    }
}

namespace tk2dRuntime.TileMap
{
    /// <summary>Per-tile data of a tk2d tile map (src/ imports the namespace; no tile map is used).</summary>
    [Serializable]
    public class TileInfo { }
}
