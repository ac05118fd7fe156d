/*
 * Blends a hair blend shape and electric particles between a normal and an angry look. TurnOnOrOff
 * sets TurnEvil; each Update moves currentLerp toward 1 or 0 at speedLerp per second and writes it
 * as a blend-shape weight from 0 to 100. The particles play while TurnEvil is set and stop
 * otherwise.
 */
using UnityEngine;

public class FurFlyConvert : MonoBehaviour
{
    public SkinnedMeshRenderer Hair_Corn;
    private Material[] FurMaterialSkinnedMeshRenderer;
    private Material[] FurMaterialMeshRenderer;
    public ParticleSystem ElectricParticles;
    public Color colorNormal;
    public Color colorAngry;
    private float currentLerp;
    public string nameBlendShape;
    private int index;
    public bool TurnEvil;

    // Start is called before the first frame update
    void Start()
    {
        // The index is looked up once by nameBlendShape, and Update reuses it.
        index = Hair_Corn.sharedMesh.GetBlendShapeIndex(nameBlendShape);
        Hair_Corn.SetBlendShapeWeight(index, currentLerp * 100);
        currentLerp = 0;
        // The materials property returns copies owned by this renderer, so changing them affects
        // only this object.
        FurMaterialSkinnedMeshRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>().materials;
    }

    /// <summary>
    /// Sets _Lerp on each material that has it and tints every material from colorNormal to
    /// colorAngry, e.g. value 0.5 gives their midpoint.
    /// </summary>
    void MaterialLerp(float value)
    {

        foreach (Material item in FurMaterialSkinnedMeshRenderer)
        {
            if (item.HasFloat("_Lerp"))
            {
                item.SetFloat("_Lerp", value);
            }
            item.color = Color.Lerp(colorNormal, colorAngry, value);
        }
        foreach (Material item in FurMaterialMeshRenderer)
        {
            if (item.HasFloat("_Lerp"))
            {
                item.SetFloat("_Lerp", value);
            }
            item.color = Color.Lerp(colorNormal, colorAngry, value);
        }

    }
    public void TurnOnOrOff(bool turn)
    {
        TurnEvil = turn;
    }
    void Update()
    {

        if (TurnEvil)
        {
            if (currentLerp < 1)
            {
                // With speedLerp 1 the full change takes about one second; with 2, about half a
                // second.
                currentLerp += Time.deltaTime * speedLerp;
            }
            else
            {
                currentLerp = 1;
            }
            ElectricParticles.Play();
        }
        else
        {
            if (currentLerp > 0)
            {
                currentLerp -= Time.deltaTime * speedLerp;
            }
            else
            {
                currentLerp = 0;
            }
            ElectricParticles.Stop();
        }
        Hair_Corn.SetBlendShapeWeight(index, currentLerp * 100);
    }
    public float speedLerp = 1;
}
