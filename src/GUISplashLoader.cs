/*
 * Shows a full-screen splash image at startup and blocks tk2d input, then on request fades the
 * splash out and tears it down. Awake builds the sprite from LLSplashManager data and renders the
 * GUI camera once. FadeSplash later waits, fades the alpha to zero, re-enables input, loads sounds
 * and deactivates the loader.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUISplashLoader : MonoBehaviour
{
    [SortingLayer]
    [SerializeField]
    private int sortingLayerID;
    [SerializeField]
    private float fadeTime;
    [SerializeField]
    private bool useLandscapeOrientation;
    [SerializeField]
    private tk2dSpriteFromTexture splashSprite;
    [SerializeField]
    private GUILayoutCell mainCell;
    [SerializeField]
    private Camera guiCamera;

    public const string formatNameLoader = "loader_{0}x{1}";

    private Transform cachedTransform;

    private Texture2D loadedTexture;

    [SerializeField]
    private float delayFade = 2f;

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = base.transform;
            }
            return cachedTransform;
        }
    }

    public tk2dBaseSprite SplashSprite
    {
        get
        {
            return splashSprite.Sprite;
        }
    }

    private void Awake()
    {
        var dt = LLSplashManager.GetSplashData(useLandscapeOrientation);
        splashSprite.texture = dt.texture;
        splashSprite.spriteCollectionSize.type = tk2dSpriteCollectionSize.Type.PixelsPerMeter;
        splashSprite.spriteCollectionSize.pixelsPerMeter = 1f;
        splashSprite.anchor = tk2dBaseSprite.Anchor.MiddleCenter;

        // A splash flagged needRotate is turned 90 degrees around z.
        if (dt.needRotate)
        {
            splashSprite.Sprite.CachedTransform.localRotation = Quaternion.Euler(0f, 0f, 90f);
        }

        // With the collection set to 1 pixel per meter, this scale divides out both the data's
        // pixelsPerMeter and the root's x scale. Example: pixelsPerMeter 2 and root x scale 0.5
        // give 1 / 2 / 0.5 = 1. Only the root's x scale is used, for all axes.
        splashSprite.transform.localScale = Vector3.one /
            dt.pixelsPerMeter /
            transform.root.localScale.x;
        splashSprite.ForceBuild();
        splashSprite.Sprite.CachedRenderer.sortingLayerID = sortingLayerID;
        tk2dUIManager.Instance.InputEnabled = false;

        // Renders the GUI camera once right away instead of waiting for the normal frame render.
        guiCamera.Render();
    }

    private void OnDestroy()
    {
        if (splashSprite != null)
        {
            splashSprite.Clear();
        }

        if (loadedTexture != null)
        {
            TextureHelper.Instance.UnloadTexture(loadedTexture);
            loadedTexture = null;
        }
    }

    public void FadeSplash(Action callback)
    {
        StartCoroutine(CoroutineFadeSplash(callback));
    }

    /// <summary>
    /// The delay runs on scaled time through WaitForSeconds, while the tween ignores time scale. If
    /// the sprite is gone after the delay, the coroutine ends without calling the callback and
    /// input stays disabled.
    /// </summary>
    private IEnumerator CoroutineFadeSplash(Action callback)
    {
        yield return new WaitForSeconds(delayFade);
        if (splashSprite && splashSprite.Sprite)
        {
            TweenColor t = TweenColor.SetColor(splashSprite.Sprite.gameObject, new Color(1f, 1f, 1f, 0f), fadeTime);
            t.ignoreTimeScale = true;
            t.SetOnFinishedDelegate((ITweener a) =>
            {
                // Input and sounds come first, and the callback runs while the loader is still
                // active; the sprite is destroyed and the loader deactivated only after that.
                tk2dUIManager.Instance.InputEnabled = true;
                SingletonMonoBehaviour<AudioManager>.Instance.LoadeSounds();

                splashSprite.gameObject.SetActive(false);
                if (callback != null) callback();

                Destroy(splashSprite.gameObject);
                splashSprite = null;

                mainCell.LayoutHandlerObjects.Clear();
                gameObject.SetActive(false);
            });
        }
    }
}
