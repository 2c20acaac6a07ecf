// The host's part for the Resources folder: the bullet mark a shot leaves on the UI, and the impact
// and explosion effects Game_Mgr.Awake loads, as blank placeholders (their art is not here) that
// clean themselves up as the real ones do.
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    public const string BulletPath = "Prefabs/Bullet";

    public static readonly string[] EffectPaths =
    {
        "WarFX/_Effects (Mobile)/Bullet Impacts/WFXMR_BImpact Dirt",
        "WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Concrete + Hole Unlit",
        "WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Wood + Hole Unlit",
        "WarFX/_Effects (Mobile)/Explosions/WFXMR_Explosion StarSmoke",
        "WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Metal + Hole Unlit_NoSmoke",
        "WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Cardboard + Hole Unlit",
        "WarFX/_Effects (Mobile)/Bullet Impacts/+ Bullet Hole/Unlit/WFXMR_BImpact Cardboard + Hole Unlit_NoSmoke",
        "WarFX/_Effects (Mobile)/Bullet Impacts/WFXMR_Explosion",
        "Sherbbs Particle Collection/Particles/Normal/BasicSpark 4",
    };

    public static void Register()
    {
        Host.RegisterAsset(BulletPath, Host.Prefab(Bullet));
        Host.RegisterAsset("Image/Bullet/Bullet", new Sprite { name = "Bullet" });
        foreach (string path in EffectPaths)
            Host.RegisterAsset(path, Host.Prefab(() => Effect(path.Substring(path.LastIndexOf('/') + 1))));
    }

    // The mark: an Image with three looks as children (CreateBullet shows the first,
    // BulletChange picks one, FadeOutCoroutine fades the first child's Image). It never catches
    // a shot.
    static GameObject Bullet()
    {
        var bullet = new GameObject("Bullet", typeof(RectTransform));
        ((RectTransform)bullet.transform).sizeDelta = new Vector2(60, 60);
        bullet.AddComponent<Image>().raycastTarget = false;
        foreach (string name in new[] { "BulletEffect", "BulletEffect2", "BulletEffect3" })
        {
            var look = new GameObject(name, typeof(RectTransform));
            look.transform.SetParent(bullet.transform, false);
            ((RectTransform)look.transform).sizeDelta = new Vector2(60, 60);
            look.AddComponent<Image>().raycastTarget = false;
            look.SetActive(false);
        }
        return bullet;
    }

    // A particle effect without its particles: alive for its ParticleSystem's duration, then
    // CFX_AutoDestructShuriken destroys it.
    static GameObject Effect(string name)
    {
        var effect = new GameObject(name);
        effect.AddComponent<CFX_AutoDestructShuriken>();    // brings its ParticleSystem
        return effect;
    }
}
