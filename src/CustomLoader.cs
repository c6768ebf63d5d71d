/*
 * Replaces FairyGUI's external loading: a loader url is first looked up as a Texture2D in Unity
 * Resources and then through CacheUtils.AddImageTexture. Failure is reported only when both return
 * null. FreeExternal is empty, so this class releases no textures.
 */
using UnityEngine;
using FairyGUI;

public class CustomLoader : GLoader
{
    public CustomLoader()
    {
    }

    protected override void LoadExternal()
    {
        Texture2D resourceTexture = (Texture2D)Resources.Load(this.url, typeof(Texture2D));
        if (resourceTexture != null)
        {
            this.onExternalLoadSuccess(new NTexture(resourceTexture));
        }
        else
        {            
            Texture2D texture = SingletonData<CacheUtils>.Instance.AddImageTexture(this.url);
            if (texture != null)
                this.onExternalLoadSuccess(new NTexture(texture));
            else
                this.onExternalLoadFailed();
        }
    }


    protected override void FreeExternal(NTexture texture)
    {
    }
}
