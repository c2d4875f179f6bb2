/*
 * Pulses the emission of a set of materials. Update moves one shared scalar between minValue and
 * maxValue at speed per unscaled second, reversing at each bound. It then writes each material's
 * stored base emission color multiplied by that scalar. startColor must hold one entry per
 * material, index for index, filled by SetColorsFromMaterials or updated per material by
 * ResetMaterial.
 */
using UnityEngine;

public class SlimeRoad_MaterialEmission : MonoBehaviour
{
    public static SlimeRoad_MaterialEmission Instance;

    public Material[] materials;
    public Color[] startColor;

    float value = 1;

    public float speed = 1;

    public float minValue = 0.5f;
    public float maxValue = 1;

    bool isUp;

    private void Awake()
    {
        Instance = this;

        // Starting at 1 and climbing means that with the default maxValue of 1 the first frame
        // clamps and turns downward.
        value = 1;
        isUp = true;
    }

    // set colors    
    [ContextMenu("SetColorsFromMaterials")]
    public void SetColorsFromMaterials()
    {
        startColor = new Color[materials.Length];

        for(int i = 0; i < materials.Length; i++)
        {
            startColor[i] = materials[i].GetColor("_EmissionColor");
        }
    }

    public void ResetMaterial(Material _mat)
    {
        for (int i = 0; i < materials.Length; i++)
        {
            if(materials[i] == _mat)
            {
                // Takes the material's emission as it stands now as its new base. A material that
                // is not in the array changes nothing.
                startColor[i] = materials[i].GetColor("_EmissionColor");
            }
        }
    }

    // Update is called once per frame
    void Update()
    { 
        if (isUp)
        {
            // Unscaled time keeps the pulse moving while Time.timeScale is slowed or zero.
            value += Time.unscaledDeltaTime * speed;
            if (value >= maxValue)
            {
                value = maxValue;
                isUp = false;
            }
        }
        else
        {
            value -= Time.unscaledDeltaTime * speed;
            if(value <= minValue)
            {
                value = minValue;
                isUp = true;
            }
        }

        // change
        for(int i = 0; i < materials.Length; i++)
        {
            if (materials[i].HasProperty("_EmissionColor"))
            {
                // Materials without an _EmissionColor property are skipped. For example, a base of
                // (1, 0.5, 0) at value 0.5 becomes (0.5, 0.25, 0).
                materials[i].SetColor("_EmissionColor", startColor[i] * value);
            }
        }
    }
}
