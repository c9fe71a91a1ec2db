/*
 * Shows a particle effect in place of a texture. initFromXmlNode instantiates the TargetSparkle
 * prefab as a child, blanks the widget's own texture and takes the widget's alpha from the shared
 * material's tint. Each frame, emission follows whether the widget is both active and visible, and
 * the widget's alpha is copied into the renderer's tint. trigger and untrigger set both flags
 * together.
 */
using UnityEngine;

public class Sparkle : GhostGameWidget
{
    GameObject particleObject;
    ParticleRenderer particleRenderer;
    ParticleEmitter myParticleEmitter;

    public Sparkle()
        : base()
    {
    }

    public override void initFromXmlNode(GCXmlNode node)
    {
        base.initFromXmlNode(node);
        alignment = Alignment.CENTER;
        particleObject = GameObject.Instantiate(myBundleManager.loadPrefabFromAssetBundle("TargetSparkle")) as GameObject;
        setTexture(TextureManager.loadTexture("blank"));
        if (particleObject != null)
        {
            particleObject.transform.parent = transform;
            particleObject.transform.position = transform.position;
            particleRenderer = particleObject.GetComponent<ParticleRenderer>();
            myParticleEmitter = (ParticleEmitter)particleObject.GetComponent("EllipsoidParticleEmitter");
            // Starting from the material's own alpha means the first frame finds no difference,
            // unless alpha is changed in between.
            alpha = particleRenderer.sharedMaterial.GetColor("_TintColor").a;
        }
    }

    public override void localUpdate(float deltaTime)
    {
        base.localUpdate(deltaTime);
        if (particleObject != null && particleRenderer != null && myParticleEmitter != null)
        {
            // Emission stops as soon as the widget is inactive or hidden.
            myParticleEmitter.emit = this.ActiveEnabled && visible;
            Color tint = particleRenderer.material.GetColor("_TintColor");
            if (tint.a != alpha)
            {
                // The renderer's own material takes the alpha; its tint keeps its colour.
                tint.a = alpha;
                particleRenderer.material.SetColor("_TintColor", tint);
            }
        }
    }

    public void trigger()
    {
        ActiveEnabled = true;
        visible = true;
    }

    public void untrigger()
    {
        ActiveEnabled = false;
        visible = false;
    }
}
