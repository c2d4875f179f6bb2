/*
 * Controls a pickup placed on the road. Init chooses which of two visuals is shown from its type
 * and can schedule a delayed reveal tween. Take hides the pickup and reports it to the controller,
 * also adding currency for a crystal. Three independent break effects exist: a physics scatter of
 * the part rigidbodies, a single scale tween, and a set of position and scale tweens.
 */
using UnityEngine;

public class SlimeRoad_Ring : MonoBehaviour
{
    public SlimeRoad_Ring_Type type;

    [Header("Center")]
    public Transform ringCenter;

    [Header("Parts")]
    public Rigidbody[] parts;

    [Header("Type Objects")]
    public GameObject takeObjects;
    public GameObject to_slime;
    public GameObject to_crystal;
    public TweenScale tweenScale_BreakRing2;
    public TweenScale reveal;

    [Header("BreakRing3 - After Take Crystal")]
    public TweenPosition[] tweensPos_breakRing3;
    public TweenScale[] tweensScale_breakRing3;

    [Header("Sounds")]
    public AudioClip crystalSound;

    [Header("Type")]
    public bool isRing = true;

    // function for init object
    public void Init(SlimeRoad_Ring_Type _type, float _revealTime)
    {
        type = _type;

        // Only the Slime and Crystal cases switch visuals. Any other type leaves both objects as
        // they are.
        switch (type)
        {
            case SlimeRoad_Ring_Type.Slime:
                to_slime.SetActive(true);
                to_crystal.SetActive(false);
                break;
            case SlimeRoad_Ring_Type.Crystal:
                to_slime.SetActive(false);
                to_crystal.SetActive(true);
                break;
        }

        // A reveal time of exactly 0 skips the reveal tween entirely.
        if(_revealTime != 0)
        {
            reveal.ResetToBeginning();

            reveal.delay = _revealTime;
            reveal.PlayForward();
        }
    }

    // function for change material
    public void ChangeMaterial(Material _mat)
    {
        for(int i = 0; i < parts.Length; i++)
        {
            // Each part needs a MeshRenderer on the same object as its Rigidbody.
            parts[i].GetComponent<MeshRenderer>().material = _mat;
        }
    }

    // function for take object
    public void Take()
    {     
        // hide element
        takeObjects.SetActive(false);

        // take
        switch (type)
        {
            case SlimeRoad_Ring_Type.Slime:
                // The second argument is true for a slime pickup and false for a crystal.
                SlimeRoad_Controller.Instance.RingTake(this, true);
                break;
            case SlimeRoad_Ring_Type.Crystal:
                SlimeRoad_Controller.Instance.RingTake(this, false);

                // Currency is added only when that singleton exists. The controller is told about
                // the crystal either way.
                if(Pet.CustomCurrencyData.Instance != null)
                    Pet.CustomCurrencyData.Instance.AddCustomCurrency_ButAnotherSound(crystalSound, 1, true);

                break;
        }
    }

    public void BreakRing(float _forceMultiplier = 1)
    {
        for (int i = 0; i < parts.Length; i++)
        {
            // Without gravity and no longer kinematic, the parts drift away from the explosion
            // rather than fall. The origin is 0.2 above the ring center and the radius is 1.
            parts[i].useGravity = false;
            parts[i].isKinematic = false;

            parts[i].AddExplosionForce(15f * _forceMultiplier, ringCenter.position + Vector3.up * 0.2f, 1f);

            // Reading .material gives each renderer its own material copy, so turning it red
            // leaves other users of the material unchanged.
            parts[i].GetComponent<MeshRenderer>().material.color = Color.red;
        }
    }

    public void BreakRing2(float _duration = 0.5f)
    {
        tweenScale_BreakRing2.duration = _duration;

        // Resetting before playing restarts the tween from its beginning even if it has already
        // run.
        tweenScale_BreakRing2.ResetToBeginning();
        tweenScale_BreakRing2.PlayForward();
    }

    public void BreakRing3()
    {
        for(int i = 0; i < tweensPos_breakRing3.Length; i++)
        {
            tweensPos_breakRing3[i].ResetToBeginning();
            tweensPos_breakRing3[i].PlayForward();
        }

        for(int i = 0; i < tweensScale_breakRing3.Length; i++)
        {
            tweensScale_breakRing3[i].ResetToBeginning();
            tweensScale_breakRing3[i].PlayForward();
        }
    }

    // custom tools
    [ContextMenu("BreakRing3 _ Change Tweens")]
    public void BreakRing3_ChangeTweens()
    {
        for (int i = 0; i < tweensPos_breakRing3.Length; i++)
        {
            // Editor tool that sets each position tween's end point to six times its start point.
            tweensPos_breakRing3[i].to = tweensPos_breakRing3[i].from * 6;
        }
    }
}
