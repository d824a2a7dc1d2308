/*
 * Downloads images from URLs in coroutines and applies them to a texture or sprite. The Instance
 * getter creates a host GameObject on first use, so none is needed in the scene. Each public
 * method returns at once, and the work completes over later frames.
 */
using System.Collections;
using UnityEngine;

public class PictureLoader : MonoBehaviour 
{
    static private PictureLoader instance = null;
    static public PictureLoader Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject pictureLoader = new GameObject("PictureLoader");
                instance = pictureLoader.AddComponent<PictureLoader>();
            }
            return instance;
        }
    }

    public void LoadTexture(string url, Texture texture)
    {
        StartCoroutine(Load(url, texture));
    }

    public void LoadTextureToSprite(string url, SimpleSprite sprite)
    {
        StartCoroutine(LoadToSprite(url, sprite));
    }

    public void LoadAvatarToSprite(string url, SimpleSprite sprite, Texture defaultAvatar)
    {
        StartCoroutine(LoadAvatar(url, sprite, defaultAvatar));
    }

    private IEnumerator Load(string url, Texture texture)
    {
        var www = new WWW(url);
        yield return www;
        www.LoadImageIntoTexture((Texture2D)texture);
    }

    private IEnumerator LoadToSprite(string url, SimpleSprite sprite)
    {
        // An empty url skips the download and leaves the sprite as it is.
        if (url != string.Empty)
        {
            var www = new WWW(url);
            yield return www;

            sprite.SetTexture(www.texture);
            // Keeps the sprite's current width and height but maps its UVs over the whole
            // downloaded texture.
            sprite.Setup(sprite.width, sprite.height, new Vector2(0, www.texture.height), new Vector2(www.texture.width, www.texture.height));
            sprite.InitUVs();
        }
        else
        {
            yield return null;
        }
    }

    private IEnumerator LoadAvatar(string url, SimpleSprite sprite, Texture defaultAvatar)
    {
        var www = new WWW(url);
        yield return www;
        // On success the sprite takes the image's own size. On a download error the default avatar
        // is used instead, at the sprite's current size.
        if (www.error == null)
        {
            sprite.SetTexture(www.texture);
            sprite.Setup(www.texture.width, www.texture.height, new Vector2(0, www.texture.height), new Vector2(www.texture.width, www.texture.height));
        }
        else
        {
            sprite.SetTexture((Texture2D)defaultAvatar);
            sprite.Setup(sprite.width, sprite.height, new Vector2(0, defaultAvatar.height), new Vector2(defaultAvatar.width, defaultAvatar.height));
        }

        sprite.InitUVs();
    }
}
