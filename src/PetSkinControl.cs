/*
 * Controls one pet model: it swaps the model's material by index, spins it around the Y axis while
 * Rotate is set, and clears pending animator triggers when the object is disabled.
 */
using UnityEngine;

public class PetSkinControl : MonoBehaviour
{
    public SkinnedMeshRenderer _MeshRenderer;
    public Material[] _SkinsMaterials;

    public int CurrentIndex;

    public bool Rotate;

    [SerializeField]
    private float speed;

    private bool sound;

    private void Start()
    {
        // Only instances placed under an object named PetSelectCustom spin and play their sound on
        // start; the sound flag keeps the sound to once per instance.
        if(transform.parent && transform.parent.name == "PetSelectCustom")
        {
            Rotate = true;

            if(!sound)
            {
                GetComponent<AudioSource>().Play();

                sound = true;
            }
        }
    }

    private void Update()
    {
        if(Rotate)
        {
            // speed is in degrees per second, because it is scaled by the frame time.
            transform.Rotate(new Vector3(0, speed * Time.deltaTime, 0));
        }
    }
    public void SetSkins(int Code)
    {
        _MeshRenderer.GetComponent<Renderer>().material = _SkinsMaterials[Code];
    }

    private void OnDisable()
    {
        // Every trigger parameter is reset, so a trigger set before disabling does not fire when
        // the object is enabled again.
        if (GetComponent<Animator>())
        {
            foreach (AnimatorControllerParameter param in GetComponent<Animator>().parameters)
            {
                if(param.type == AnimatorControllerParameterType.Trigger)
                {
                    GetComponent<Animator>().ResetTrigger(param.name);
                }
            }
        }
    }

    public void StartRotate() { Rotate = true; }
}
